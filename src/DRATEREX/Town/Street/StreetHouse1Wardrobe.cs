/*
 * A wardrobe whose first two owned areas and hanger collider are enabled while either door is open
 * and disabled when both doors are closed. The areas start disabled, and an attached item takes
 * the state of the area it joins.
 */
using DRATEREX.Town.Core;
using UnityEngine;

namespace DRATEREX.Town.Street
{
    public class StreetHouse1Wardrobe : SaveableObjectStatic
    {
        [SerializeField] private DoorMechanism leftDoor;
        [SerializeField] private DoorMechanism rightDoor;

        [SerializeField] private Collider2D hangerCollider;

        public override void Initialize()
        {
            base.Initialize();
            
            ToggleAreas(false);
        }
        
        protected override void OnItemAttachedToOwnedArea(ActionAreaAttach area, ItemDraggable item)
        {
            base.OnItemAttachedToOwnedArea(area, item);

            // The item copies its area's current state, so an item attached while the areas are
            // InActive becomes InActive too.
            item.ToggleObject(area.CurrentState);
        }

        public void OnDoorAnimationFinished()
        {
            if (leftDoor.IsOpen || rightDoor.IsOpen)
            {
                ToggleAreas(true);
                hangerCollider.enabled = true;
            }
            else
            {
                ToggleAreas(false);
                hangerCollider.enabled = false;
            }
        }

        private void ToggleAreas(bool isEnable)
        {
            ObjectState state = isEnable ? ObjectState.Active : ObjectState.InActive;
            // Only ownedAreas 0 and 1 are toggled, so the list needs at least two entries.
            for (int i = 0; i < 2; ++i)
            {
                ownedAreas[i].ToggleArea(state);
            }
        }
    }
}
