using UnityEngine;

namespace DRATEREX.Town.Street
{
    /// <summary>
    /// The till at the end of the conveyor belt: each item the belt brings is scanned and its
    /// price added to the drawer's total.
    /// </summary>
    public class TownCashRegister : MonoBehaviour
    {
        [SerializeField]
        private CashRegisterArea cashRegisterArea;

        public void TriggerScanFuncion(ItemDraggable item)
        {
            cashRegisterArea.AddItemPrice(item, true);
        }
    }
}
