/*
 * Maps the base door calls onto the animator: its direction picks opening or closing, and
 * IsAnimating reads its playing flag, so the base ignores taps mid-animation.
 */
using SVGImporter;
using UnityEngine;

namespace DRATEREX.Town.Core
{
    /// <summary>
    /// Scene door drawn by an SVG frame animation: forwards opens, backwards closes.
    /// </summary>
    public class SceneDoorByAnimator : SceneDoorBase
    {
        [SerializeField]
        private StreetSVGAnimator doorAnimator;

        public override bool IsAnimating
        {
            get { return doorAnimator.isPlaying; }
        }

        protected override void PlayDoorAnimation(bool open)
        {
            doorAnimator.direction = open;
            doorAnimator.Play();
        }

        protected override void ShowDoorImmediately(bool open)
        {
            doorAnimator.Stop();
            doorAnimator.direction = open;
            // Progress at duration shows the open end frame and 0 the closed one; UpdateMesh
            // redraws that frame without playing.
            doorAnimator.progress = open ? doorAnimator.duration : 0f;
            doorAnimator.UpdateMesh();
        }
    }
}
