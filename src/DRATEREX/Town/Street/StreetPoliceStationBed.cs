/*
 * Toggles a police-station bed between its folding animation and a usable bed. ToggleBed flips the
 * state and plays the bed animator forward or backward with a sound. Closing hides the real bed
 * art and disables the bed slot immediately. Opening does that work only when OnBedRotateCompleted
 * is called with the animator's direction still true: it shows the real bed and enables the slot.
 */
using DG.Tweening;
using UnityEngine;
using DRATEREX.Town.Core;
using SVGImporter;

namespace DRATEREX.Town.Street
{
    public class StreetPoliceStationBed : SaveableObjectStatic
    {
        [SerializeField] private StreetSVGAnimator bedAnimator;
        [SerializeField] private ActionAreaAttachSlot bedSlot;
        [SerializeField] private GameObject baseFrame;
        [SerializeField] private GameObject quilt;
        [SerializeField] private BoxCollider2D tapCollider;
        [SerializeField] private string soundName;
        /// <summary>
        /// The bed starts open.
        /// </summary>
        private bool isOpened = true;

        public void OnTouch()
        {
            // Folding is refused while anything lies in the bed slot or the animation is still
            // running.
            if (bedSlot.PossessedObjects.Count <= 0 && !bedAnimator.isPlaying)
            {
                ToggleBed(!isOpened);
            }
        }

        protected override void OnItemAttachedToOwnedArea(ActionAreaAttach area, ItemDraggable item)
        {
            base.OnItemAttachedToOwnedArea(area, item);
            // Taps are ignored while an item sits in an owned area, matching the empty-slot rule
            // in OnTouch.
            tapCollider.enabled = false;
        }

        protected override void OnItemDetachedFromOwnedArea(ActionAreaAttach area, ItemDraggable item)
        {
            base.OnItemDetachedFromOwnedArea(area, item);
            tapCollider.enabled = true;
        }

        private void ToggleBed(bool isOpen)
        {
            isOpened = isOpen;
            if (!isOpen)
            {
                ToggleRealBedSVG(false);
                bedSlot.ToggleArea(ObjectState.InActive, true);
            }

            bedAnimator.direction = isOpen;
            bedAnimator.Restart();
            LocalSceneManager.Instance.SoundPlayer.Play(soundName);
        }

        public void OnBedRotateCompleted()
        {
            // Only the opening direction needs work here, because closing already swapped the
            // visuals in ToggleBed.
            if (bedAnimator.direction)
            {
                ToggleRealBedSVG(true);
                bedSlot.ToggleArea(ObjectState.Active, true);
            }
        }

        private void ToggleRealBedSVG(bool isShow)
        {
            baseFrame.SetActive(isShow);
            quilt.SetActive(isShow);
            // The animator object and the real bed art are never shown together.
            bedAnimator.gameObject.SetActive(!isShow);
        }
    }
}
