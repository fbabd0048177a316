/*
 * A toilet with an automatic door and two slots. Hovering an item over the check area opens the
 * door, and attaching disables the check area. Detaching splashes, flushes after a delay and
 * finally closes the door if it was opened by hovering and both slots are empty. Timed steps use
 * Invoke and CancelInvoke by method name, so each step is rescheduled rather than stacked.
 */
using DRATEREX.Town.Core;
using UnityEngine;

namespace DRATEREX.Town.Street
{
    public class StreetHouse1Toilet : SaveableObjectStatic
    {
        [SerializeField] private DoorMechanism doorMechanism;
        [SerializeField] private SimpleParticlePlayer particle;
        [SerializeField] private BoxCollider2D toiletTapCollider;

        private ActionAreaAttach checkArea;
        private ActionAreaAttachSlot animalSlot;
        private ActionAreaAttachSlot itemSlot;

        private bool isAutoOpen;

        public override void Initialize()
        {
            base.Initialize();
            // ownedAreas must hold the check area, the animal slot and the item slot at indices 0,
            // 1 and 2 in that order, or the casts fail.
            checkArea = (ActionAreaAttach)ownedAreas[0];
            animalSlot = (ActionAreaAttachSlot)ownedAreas[1];
            itemSlot = (ActionAreaAttachSlot)ownedAreas[2];
        }

        protected override void OnItemAttachedToOwnedArea(ActionAreaAttach area, ItemDraggable item)
        {
            // The door is opened before the base handler runs. The check area is then disabled and
            // any pending auto close cancelled, so the door stays open while an item sits inside.
            if (!doorMechanism.IsOpen)
            {
                doorMechanism.ToggleDoor(true);
            }
            
            base.OnItemAttachedToOwnedArea(area, item);

            checkArea.ToggleArea(ObjectState.InActive);
            CancelInvoke(nameof(CloseTheDoor));

            toiletTapCollider.enabled = false;
        }

        protected override void OnItemHoveringInOwnedArea(ActionAreaAttach area, ItemDraggable item)
        {
            base.OnItemHoveringInOwnedArea(area, item);
            if (area == checkArea)
            {
                // While hovering, the door opens once if it is closed and idle. Each hover call
                // pushes the auto close 0.2 seconds ahead, so the door closes shortly after the
                // item stops hovering.
                if (!doorMechanism.IsOpen && !doorMechanism.IsAnimating)
                {
                    doorMechanism.ToggleDoor();
                    isAutoOpen = true;
                }

                if (doorMechanism.IsOpen && isAutoOpen)
                {
                    CancelInvoke(nameof(CloseTheDoor));
                    Invoke(nameof(CloseTheDoor), 0.2f);
                }
            }
        }

        protected override void OnItemDetachedFromOwnedArea(ActionAreaAttach area, ItemDraggable item)
        {
            base.OnItemDetachedFromOwnedArea(area, item);

            // Leaving the animal slot skips the splash. Flushing happens for any area, with
            // pending flushes restarted, so the Toilet sound plays 0.5 seconds after the last
            // detach.
            if (area != animalSlot)
            {
                particle.Play();
                
                LocalSceneManager.Instance.SoundPlayer.Play("WaterSplash", transform);
            }

            CancelInvoke(nameof(FlushedOver));
            CancelInvoke(nameof(FlushTheToilet));
            Invoke(nameof(FlushTheToilet), 0.5f);

            checkArea.ToggleArea(ObjectState.Active);

            toiletTapCollider.enabled = true;
        }

        private void FlushTheToilet()
        {
            LocalSceneManager.Instance.SoundPlayer.Play("Toilet", transform);

            CancelInvoke(nameof(FlushedOver));
            Invoke(nameof(FlushedOver), 1.0f);
        }

        public void FlushedOver()
        {
            // Closes only a door that was opened by hovering, and only once no object remains in
            // either slot.
            if (isAutoOpen && animalSlot.PossessedObjects.Count <= 0 && itemSlot.PossessedObjects.Count <= 0)
            {
                CloseTheDoor();

                isAutoOpen = false;
            }
        }

        private void CloseTheDoor()
        {
            if (doorMechanism.IsOpen)
            {
                doorMechanism.ToggleDoor();
            }
        }
    }
}
