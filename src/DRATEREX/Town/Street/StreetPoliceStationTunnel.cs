/*
 * A scene door driven by an animator. It opens or closes only when both its carpet area and its
 * animal slot are empty, and it enables or disables the carpet area along with the door. An animal
 * placed in the slot has the items in both its hands redirected away.
 */
using DRATEREX.Town.Core;
using UnityEngine;
namespace DRATEREX.Town.Street
{
    public class StreetPoliceStationTunnel : SceneDoorByAnimator
    {
        [SerializeField] private ActionAreaAttach carpetArea;
        [SerializeField] private ActionAreaDoorPortal animalSlot;

        protected override void OnItemAttachedToOwnedArea(ActionAreaAttach area, ItemDraggable item)
        {
            base.OnItemAttachedToOwnedArea(area, item);
            if (area == animalSlot && item is Animal)
            {
                Animal animal = item as Animal;
                TryToReleaseHandItem(animal.LeftHandArea);
                TryToReleaseHandItem(animal.RightHandArea);
            }
        }

        protected override void ToggleDoor()
        {
            // If either area holds anything, the toggle request is ignored.
            if (carpetArea.PossessedObjects.Count <= 0
                && animalSlot.PossessedObjects.Count <= 0)
                base.ToggleDoor();
        }

        protected override void PlayDoorAnimation(bool open)
        {
            base.PlayDoorAnimation(open);
            carpetArea.ToggleArea(open ? ObjectState.ENABLE : ObjectState.DISABLE, true);
        }

        private void TryToReleaseHandItem(ActionAreaAnimalHandSlot handSlot)
        {
            // The loop ends only when RedirectCurrentItem removes the item from PossessedObjects.
            while (handSlot.PossessedObjects.Count > 0)
                handSlot.RedirectCurrentItem(handSlot.PossessedObjects[0] as ItemDraggable);
        }
    }
}
