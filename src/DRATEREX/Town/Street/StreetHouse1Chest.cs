/*
 * A chest that stays locked until an item is dropped into its unlock area, then opens and closes
 * its lid on tap. It shows or hides the items stored in its inside area as the lid moves.
 * UnLockPlayedOver marks it unlocked and opens the lid through Toggle. Each lid change starts both
 * cover animators in PlayCoverAnimation, and CoverAnimationPlayedOver then applies the end state
 * of the change. isOpen and isUnlocked are shared by all these steps.
 */
using DG.Tweening;
using DRATEREX.Town.Core;
using UnityEngine;
using SVGImporter;

namespace DRATEREX.Town.Street
{
    public class StreetHouse1Chest : SaveableObjectStatic
    {
        [SerializeField] private Animation lockShakingAnimation;
        [SerializeField] private Collider2D tapColliderCover;

        [SerializeField] private ActionAreaLink linkArea;

        [SerializeField] private ActionAreaAttach unLockArea;

        [SerializeField] private ActionAreaAttach chestArea;

        [SerializeField] private StreetSVGAnimator coverBack;
        [SerializeField] private StreetSVGAnimator coverFront;
        [SerializeField] private StreetSVGAnimator unlockAnimation;

        [SerializeField] private GameObject coverFrontOpened;
        [SerializeField] private SVGImporter.SVGRenderer coverFrontSvg;

        private bool isOpen;

        private bool isUnlocked;

        /// <summary>
        /// The chest starts closed, so its inside area, link area and tap cover collider stay
        /// hidden until a lid opening completes.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            ToggleAreaAndCollider(false);
        }

        protected override void OnItemInPositionInOwnedArea(ActionAreaAttach area, ItemDraggable item)
        {
            base.OnItemInPositionInOwnedArea(area, item);

            // Only the unlock area unlocks. The item used is deactivated, reported to
            // LocalSceneManager as orphaned and its pending action in the area interrupted, so it
            // does not stay in the area.
            if (area == unLockArea)
            {
                // The unlock area is deactivated first so a second item cannot repeat the unlock.
                unLockArea.ToggleArea(ObjectState.InActive);
                item.gameObject.SetActive(false);
                LocalSceneManager.Instance.NotifyOrphanItem(item);
                area.InterruptAction(item);
                // A lock shake still running is stopped so it does not overlap the unlock
                // animation.
                if (lockShakingAnimation.isPlaying)
                {
                    lockShakingAnimation.Stop();
                }

                LocalSceneManager.Instance.SoundPlayer.Play("LockedChest", transform);

                unlockAnimation.Play();

                isUnlocked = true;
            }
        }

        public void OnClick()
        {
            // An unlocked chest ignores taps until both cover animators are idle, so a toggle
            // never interrupts a half-played lid. A locked chest only shakes its lock, and a shake
            // already in progress is not restarted.
            if (isUnlocked)
            {
                if (coverFront.isPlaying || coverBack.isPlaying)
                {
                    return;
                }

                Toggle();
            }
            else
            {
                if (!lockShakingAnimation.isPlaying)
                {
                    lockShakingAnimation.Play();
                }
            }
        }

        /// <summary>
        /// PlayCoverAnimation flips isOpen first, so the sound choice below reads the new state: a
        /// closing lid plays LockedChest, an opening one OpenChest. Both sounds are stopped before
        /// playing so quick toggles do not stack them.
        /// </summary>
        public void Toggle()
        {
            PlayCoverAnimation(!isOpen);
            LocalSceneManager.Instance.SoundPlayer.Stop("LockedChest");
            LocalSceneManager.Instance.SoundPlayer.Stop("OpenChest");
            LocalSceneManager.Instance.SoundPlayer.Play(!isOpen ? "LockedChest" : "OpenChest", transform);
        }

        public void UnLockPlayedOver()
        {
            isUnlocked = true;
            Toggle();
        }

        /// <summary>
        /// Opening shows the stored items at the start so they are visible as the lid lifts.
        /// Closing restores the closed front sprite at once. The other half of each change runs in
        /// CoverAnimationPlayedOver.
        /// </summary>
        private void PlayCoverAnimation(bool _isOpen)
        {
            isOpen = _isOpen;
            coverFront.direction = isOpen;
            coverBack.direction = isOpen;
            coverFront.Play();
            coverBack.Play();
            if (isOpen)
            {
                ToggleItemsEnable(true);
            }
            else
            {
                coverFrontSvg.enabled = true;
                coverFrontOpened.SetActive(false);
            }
        }

        /// <summary>
        /// The areas and the collider follow the final isOpen. On close, the items are hidden only
        /// now, after the lid has covered them. On open, the front renderer is swapped for the
        /// opened-front object.
        /// </summary>
        public void CoverAnimationPlayedOver()
        {
            ToggleAreaAndCollider(isOpen);
            if (!isOpen)
            {
                ToggleItemsEnable(false);
            }
            else
            {
                coverFrontSvg.enabled = false;
                coverFrontOpened.SetActive(true);
            }
        }

        private void ToggleAreaAndCollider(bool isEnable)
        {
            ObjectState state = isEnable ? ObjectState.Active : ObjectState.Hidden;
            chestArea.ToggleArea(state);
            linkArea.ToggleArea(state);
            tapColliderCover.enabled = isEnable;
        }

        /// <summary>
        /// Each possessed item gets its GameObject activation and its Active or Hidden state set
        /// together, so the two stay matched.
        /// </summary>
        private void ToggleItemsEnable(bool isEnable)
        {
            foreach (SaveableObject item in chestArea.PossessedObjects)
            {
                item.gameObject.SetActive(isEnable);
                ObjectState state = isEnable ? ObjectState.Active : ObjectState.Hidden;
                item.ToggleObject(state);
            }
        }
    }
}
