/*
 * Restarts the sunflower animation on Play unless it is already playing, so repeated calls do not
 * cut it short.
 */
using DRATEREX.Town.Core;
using UnityEngine;
using SVGImporter;

namespace DRATEREX.Town.Street
{
    public class StreetHouse1Sunflower : MonoBehaviour
    {
        [SerializeField] private StreetSVGAnimator animator;

        public void Play()
        {
            if (!animator.isPlaying)
            {
                animator.Restart();
            }
        }
    }
}
