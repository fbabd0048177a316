/*
 * Consumable food item whose collider resizing is overridden to do nothing.
 */
using UnityEngine;
using SVGImporter;
using PuzzleGame.Data;
using KitchenLogic;
using KitchenData;

public class IcecreamCone : ItemConsumable
{
    protected override void UpdateColliders(Vector2 svgSize)
    {
        

    }
}
