using DRATEREX.Town.Core;
using SVGImporter;
using UnityEngine;

namespace DRATEREX.Town.Street
{
    /// <summary>
    /// Capsule from the toy machine. A tap opens it (clicked) and shows the toy inside; put back
    /// into the machine it closes again.
    /// </summary>
    public class ItemToyBall : ItemDraggable
    {
        private const int FrameClosed = 0;
        private const int FrameOpened = 1;

        [SerializeField]
        private SVGFrameAnimator ballAnimator;

        private bool isClicked;

        public void OnClick()
        {
            if (isClicked)
            {
                return;
            }

            isClicked = true;
            ballAnimator.frameIndex = FrameOpened;
            LocalSceneManager.Instance.SoundPlayer.Play("ToyBallOpen", transform);
        }

        public void SetToUnClicked()
        {
            isClicked = false;
            ballAnimator.frameIndex = FrameClosed;
        }
    }
}
