/*
 * Gives a portal an endless vertical scale wobble and kills the tween on destroy.
 */
using UnityEngine;
using DG.Tweening;

namespace DRATEREX.Town.Core
{
    public class PortalAnimation : MonoBehaviour
    {
        private Tweener activeTween;

        private void OnDestroy()
        {
            if (activeTween != null)
            {
                activeTween.Kill();
            }
        }

        public void PlayActiveAnimation()
        {
            // Shakes only y scale, by 0.1 over 2 s, looping back and forth forever. The random
            // delay of up to 0.2 s keeps several portals out of step.
            activeTween = transform.DOShakeScale(2f, new Vector3(0f, 0.1f, 0f), 1, 10f).SetLoops(-1, LoopType.Yoyo).SetDelay(Random.Range(0f, 0.2f));
        }
    }
}
