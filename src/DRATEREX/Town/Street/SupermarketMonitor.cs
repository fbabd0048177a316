/*
 * Plays a two-part monitor animation as one chain. The first animator runs forward and then back,
 * then the second animator does the same. Each step is started by a one-shot OnComplete listener.
 * isPlaying stops Play from restarting the chain until the second animator's return pass finishes.
 */
using UnityEngine;
using DRATEREX.Town.Core;
using SVGImporter;

namespace DRATEREX.Town.Street
{
    public class SupermarketMonitor : MonoBehaviour
    {
        [SerializeField]
        private StreetSVGAnimator svgLegacyAnimator1;

        [SerializeField]
        private StreetSVGAnimator svgLegacyAnimator2;

        private bool isPlaying = false;

        public void Play()
        {
            if (isPlaying)
            {
                return;
            }
            isPlaying = true;
            svgLegacyAnimator1.Play();
            svgLegacyAnimator1.OnComplete.AddListener(OnAnimatorComplete);
        }

        /// <summary>
        /// Each call unsubscribes first, so exactly one listener is live per step. A direction of
        /// true means a forward pass just ended, so the same animator is replayed in reverse. A
        /// direction of false resets it to true and moves the chain on.
        /// </summary>
        private void OnAnimatorComplete(StreetSVGAnimator svgAnimator)
        {
            svgAnimator.OnComplete.RemoveListener(OnAnimatorComplete);
            if (svgAnimator == svgLegacyAnimator2)
            {
                if (svgAnimator.direction == true)
                {
                    svgAnimator.direction = false;
                    svgAnimator.Play();
                    svgAnimator.OnComplete.AddListener(OnAnimatorComplete);
                }
                else
                {
                    svgAnimator.direction = true;
                    isPlaying = false;
                }
                return;
            }
            else
            {
                if (svgAnimator.direction == true)
                {
                    svgAnimator.direction = false;
                    svgAnimator.Play();
                    svgAnimator.OnComplete.AddListener(OnAnimatorComplete);
                }
                else
                {
                    svgAnimator.direction = true;
                    svgLegacyAnimator2.Play();
                    svgLegacyAnimator2.OnComplete.AddListener(OnAnimatorComplete);
                }
            }
        }
    }
}
