/*
 * Slides a prison door between two points and ties it to a lock item. Attaching a lock to an owned
 * area locks it, disables tapping and waits for the lock's unlock-finished event.
 * OnUnlockAnimationComplete then moves the lock from the lock slot to the floor area and allows
 * taps again. The lock slot disappears as soon as the door starts opening and returns only after
 * the door has fully closed.
 */
using UnityEngine;
using DG.Tweening;
using DRATEREX.Town.Core;

namespace DRATEREX.Town.Street
{
    public class StreetPoliceStationPrisonDoor : SaveableObjectStatic
    {
		[SerializeField] private Transform closePoint;
		[SerializeField] private Transform openPoint;
        [SerializeField] private Transform door;
        [SerializeField] private BoxCollider2D tapCollider;
        [SerializeField] private StreetPoliceStationJailDoorLockArea lockSlot;
        [SerializeField] private ActionAreaAttach floorArea;
        private bool isOpen;
        private Tweener currentTweener;
        private ItemPrisonLock itemPrisonLock;
        /// <summary>
        /// Starts unlocked, so the door can be toggled until a lock is attached.
        /// </summary>
        private bool isUnlocked = true;
        private float duration = 1f;

        protected override void OnItemAttachedToOwnedArea(ActionAreaAttach area, ItemDraggable item)
        {
            base.OnItemAttachedToOwnedArea(area, item);
            // The attached item is handled as an ItemPrisonLock and kept here until its unlock
            // finishes.
            itemPrisonLock = item as ItemPrisonLock;
            itemPrisonLock.Lock();
            itemPrisonLock.onUnlockFinished.AddListener(OnUnlockAnimationComplete);
            isUnlocked = false;
            tapCollider.enabled = false;
            // The lock stays inactive while locked and is reactivated after the unlock.
            itemPrisonLock.ToggleObject(ObjectState.InActive, true);
        }

        protected override void OnItemInPositionInOwnedArea(ActionAreaAttach area, ItemDraggable item)
        {
            base.OnItemInPositionInOwnedArea(area, item);
        }

        public void OnTouch()
        {
            if (isUnlocked)
            {
                ToggleDoor();
            }
        }

        public void OnUnlockAnimationComplete()
        {
            itemPrisonLock.onUnlockFinished.RemoveListener(OnUnlockAnimationComplete);
            // Releases the lock from the slot first, then hands it to the floor area, before the
            // reference is cleared.
            lockSlot.InterruptAction(itemPrisonLock);
            floorArea.TriggerAction(itemPrisonLock);
            itemPrisonLock.ToggleObject(ObjectState.Active, true);
            itemPrisonLock = null;
            isUnlocked = true;
            tapCollider.enabled = true;
        }

        private void ToggleDoor()
        {
            // A running door tween blocks new toggles.
            if (currentTweener != null && currentTweener.IsActive())
            {
                return;
            }

            isOpen = !isOpen;
            if (isOpen)
            {
                lockSlot.gameObject.SetActive(false);
            }

            currentTweener = door.DOMove(!isOpen ? closePoint.position : openPoint.position, duration);
            currentTweener.OnComplete(OnDoorMoveComplete);
            LocalSceneManager.Instance.SoundPlayer.Play(!isOpen ? "SFX_Prison_Door_Slide_Close" : "SFX_Prison_Door_Slide_Open");
        }

        private void OnDoorMoveComplete()
        {
            if (!isOpen)
            {
                lockSlot.gameObject.SetActive(true);
            }
        }
    }
}
