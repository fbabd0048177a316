/*
 * Extends the saved item state with whether the drink is empty and its liquid colour.
 */
using UnityEngine;

public class DrinkableSaveData : ItemSaveData
{
    public bool isEmpty;
    public Color liquidColor;

    public DrinkableSaveData(ItemSaveData baseData) : base(baseData)
    {
    }
}
