using System.Collections.Generic;
using UnityEngine;

namespace DRATEREX.Town.Street
{
    /// <summary>
    /// The till at the end of the conveyor belt: each item the belt brings is scanned and its
    /// price added to the drawer's total; taken off again, the item's price is taken back.
    /// </summary>
    public class TownCashRegister : MonoBehaviour
    {
        [SerializeField]
        private CashRegisterArea cashRegisterArea;

        private readonly List<ItemDraggable> scannedItems = new List<ItemDraggable>();

        public void TriggerScanFuncion(ItemDraggable item)
        {
            if (!scannedItems.Contains(item))
            {
                scannedItems.Add(item);
                item.OnItemDragStart += HandleOnScannedItemTaken;
            }
            cashRegisterArea.AddItemPrice(item, true);
        }

        private void HandleOnScannedItemTaken(ItemDraggable item)
        {
            item.OnItemDragStart -= HandleOnScannedItemTaken;
            scannedItems.Remove(item);
            cashRegisterArea.RemoveItemPrice(item);
        }
    }
}
