/*
 * A slot whose ToggleArea and OnItemPositioned do nothing, so base-class state changes and
 * positioning callbacks have no effect on it.
 */
using UnityEngine;
using DRATEREX.Town.Core;

namespace DRATEREX.Town.Street
{
    public class StreetPoliceStationJailDoorLockArea : ActionAreaAttachSlot
    {
        public override void ToggleArea(ObjectState state, bool withChildren = true)
        {
        }

        protected override void OnItemPositioned(ItemDraggable itemDraggable)
        {
        }
    }
}
