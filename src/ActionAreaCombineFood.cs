using System;
using UnityEngine;

/// <summary>
/// The slot of a food item that takes another food when the two combine (FoodManager). The added
/// food is hidden once in place, and the owner draws the combined dish; OnItemCombined tells the
/// owner, with forced set when the food was put back from a save.
/// </summary>
public class ActionAreaCombineFood : ActionAreaAttachSlot
{
    public Action<ItemConsumable, bool> OnItemCombined;

    private bool isForcing;

    public override bool CanItemTriggerArea(ItemDraggable item, bool ignoreActiveStatus = false)
    {
        ItemConsumable food = item as ItemConsumable;
        ItemConsumable owner = Owner as ItemConsumable;

        return food != null && owner != null && food != owner
            && FoodManager.IsFoodCombination(owner.FoodType, food.FoodType)
            && base.CanItemTriggerArea(item, ignoreActiveStatus);
    }

    public override bool ForceTriggerAction(ItemDraggable item, Vector2? desiredPosition = null)
    {
        isForcing = true;
        bool triggered = base.ForceTriggerAction(item, desiredPosition);
        isForcing = false;
        return triggered;
    }

    protected override void OnItemPositioned(ItemDraggable itemDraggable)
    {
        base.OnItemPositioned(itemDraggable);
        itemDraggable.gameObject.SetActive(false);

        if (OnItemCombined != null)
        {
            OnItemCombined((ItemConsumable)itemDraggable, isForcing);
        }
    }
}
