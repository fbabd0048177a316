/*
 * Stores one renderer's base sorting order, optionally shifted by whole levels of 1400. The field
 * always holds the unshifted value: the setter subtracts the shift and the getter adds it back.
 * With 2 levels, setting 100 stores -2700 and reading returns 100. Enabling the shift later on a
 * stored 100 makes reads return 2900.
 */
using EasyEditor;
using UnityEngine;

public class SortedRendererData : MonoBehaviour
{
    [SerializeField] [Message(id = "isSortingShiftingEnabled", value = true, messageType = MessageType.Warning, text = "Be careful! This option allows you to add multiple sorting levels to baseSortingOrder. It might result with a broken rendering order of your item. It should be used only if other solutions were unsuccessful.")]
    public bool isSortingShiftingEnabled;

    [Visibility("isSortingShiftingEnabled", true)]
    public int sortingOrderLevelsToShift;

    [Visibility("isSortingShiftingEnabled", true)]
    [SerializeField, ReadOnly]
    private int shiftedBaseSortingOrder;

    [SerializeField]
    private int baseSortingOrder = int.MinValue;

    public int BaseSortingOrder
    {
        get
        {
            int baseSortingOrderToReturn = baseSortingOrder;

            if (isSortingShiftingEnabled)
            {
                baseSortingOrderToReturn += sortingOrderLevelsToShift * SortedRendererStaticValues.SortingOrderDistancePerLevel;
            }

            return baseSortingOrderToReturn;
        }
        set
        {
            baseSortingOrder = value;

            if (isSortingShiftingEnabled)
            {
                baseSortingOrder -= sortingOrderLevelsToShift * SortedRendererStaticValues.SortingOrderDistancePerLevel;
            }
        }
    }

    /// <summary>
    /// Mirrors the shifted value into a read-only field, for display only, while shifting is
    /// enabled.
    /// </summary>
    private void OnValidate()
    {
        if (isSortingShiftingEnabled)
        {
            shiftedBaseSortingOrder = BaseSortingOrder;
        }
    }
}
