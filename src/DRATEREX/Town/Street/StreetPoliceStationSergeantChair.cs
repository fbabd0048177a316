/*
 * A seat slot that gives an Animal placed on it a fall-on-floor Y of -0.5 and resets that value
 * when the animal's action is interrupted. Other items get only the base behavior.
 */
using UnityEngine;
using DRATEREX.Town.Core;

namespace DRATEREX.Town.Street
{
    public class StreetPoliceStationSergeantChair : ActionAreaAttachSlot
    {
        protected override void OnActionTriggered(ItemDraggable itemDraggable)
        {
            base.OnActionTriggered(itemDraggable);
            if (itemDraggable is Animal)
            {
                (itemDraggable as Animal).SetFallOnFloorPositionY(-0.5f);
            }
        }

        protected override void OnActionInterrupted(ItemDraggable itemDraggable)
        {
            base.OnActionInterrupted(itemDraggable);
            if (itemDraggable is Animal)
            {
                (itemDraggable as Animal).ResetFallOnFloorPosition();
            }
        }
    }
}
