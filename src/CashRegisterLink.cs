/*
 * Forwards hovers over a linked area to the cash register, so listed items can open its drawer
 * from there.
 */
using UnityEngine;

public class CashRegisterLink : ActionAreaLink {
    [SerializeField] private CashRegisterArea cashRegisterArea;

    public override void OnItemHovering(ItemDraggable item) {
        base.OnItemHovering(item);
        cashRegisterArea.OpenByHoovering(item.ItemId);
    }
}
