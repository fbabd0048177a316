/*
 * Relays hover events from a separate area to a cash register, opening its drawer whenever the
 * register's CanItemTriggerHooverArea accepts the hovered item.
 */
using UnityEngine;
using DRATEREX.Town.Core;

namespace DRATEREX.Town.Street
{
    public class CashRegisterLink : ActionAreaLink
    {
        [SerializeField]
        private CashRegisterArea cashRegisterArea;

        public override void OnItemHovering(ItemDraggable item)
        {
            base.OnItemHovering(item);
            if (cashRegisterArea.CanItemTriggerHooverArea(item))
            {
                cashRegisterArea.Open();
            }
        }
    }
}
