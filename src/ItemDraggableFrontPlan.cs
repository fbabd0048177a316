/*
 * Keeps items that are being dragged drawn above the scene. Registered items call back on drag
 * start and end. A dragged item is moved under frontPlanTransform and put on the "FrontPlan"
 * sorting layer, at an order based on how many others are already in use. When one is released,
 * the remaining ones are renumbered from zero. Initialize sets the static instance, so GetInstance
 * returns null until it runs.
 */
using DPSort;
using System.Collections.Generic;
using UnityEngine;

public class ItemDraggableFrontPlan : MonoBehaviour, IInitializeable
{
    private static ItemDraggableFrontPlan instance;

    [SerializeField]
    private Transform frontPlanTransform;

    private List<ItemDraggable> itemDraggables = new List<ItemDraggable>();
    private List<ItemDraggable> itemDraggablesInUse = new List<ItemDraggable>();

    private int frontPlanLayerValue;
    /// <summary>
    /// Each drag level is two steps apart, capped at 22 steps, and each step is 1400 sorting
    /// orders.
    /// </summary>
    private const int frontPlanNonOverlappingLevelDistance = 2;
    private const int frontPlanAvailableSortingOrderLevelCount = 22;


    public static ItemDraggableFrontPlan GetInstance()
    {
        return instance;
    }

    public void Initialize()
    {
        frontPlanLayerValue = SortingLayer.GetLayerValueFromName("FrontPlan");
        instance = this;
    }

    public void RegisterItemDraggable(ItemDraggable itemDraggable)
    {
        // Removing before adding keeps one subscription per item even when it is registered more
        // than once.
        itemDraggable.OnItemDragStart -= HandleOnItemDragStart;
        itemDraggable.OnItemDragStart += HandleOnItemDragStart;

        itemDraggable.OnItemDragEnd -= HandleOnItemDragEnd;
        itemDraggable.OnItemDragEnd += HandleOnItemDragEnd;

        if (!itemDraggables.Contains(itemDraggable))
        {
            itemDraggables.Add(itemDraggable);
        }
    }

    public void DeregisterItemDraggable(ItemDraggable itemDraggable)
    {
        itemDraggable.OnItemDragStart -= HandleOnItemDragStart;
        itemDraggable.OnItemDragEnd -= HandleOnItemDragEnd;

        if (itemDraggables.Contains(itemDraggable))
        {
            itemDraggables.Remove(itemDraggable);
        }
    }

    public void ReleaseAllDraggedItemDraggables()
    {
        // The loop ends only as items leave itemDraggablesInUse, which HandleOnItemDragEnd does
        // when the released item raises its drag end.
        while (itemDraggablesInUse.Count > 0)
        {
            itemDraggablesInUse[0].ReleaseImmidiately();
        }
    }

    private void HandleOnItemDragStart(ItemDraggable itemDraggable)
    {
        SetProperSortingAndLayer(itemDraggable, itemDraggablesInUse.Count);

        AttachToFrontPlan(itemDraggable);

        itemDraggablesInUse.Add(itemDraggable);
    }

    private void HandleOnItemDragEnd(ItemDraggable itemDraggable)
    {
        // Also drops destroyed items, which compare equal to null.
        itemDraggablesInUse.RemoveAll(remove => remove == itemDraggable || remove == null);

        if (itemDraggablesInUse.Count > 0)
        {
            RefreshSortingOrder();
        }
    }

    private void RefreshSortingOrder()
    {
        int relativeOrderLevel = 0;

        for (int i = 0; i < itemDraggablesInUse.Count; ++i)
        {
            SetProperSortingAndLayer(itemDraggablesInUse[i], relativeOrderLevel);
            relativeOrderLevel++;
        }
    }

    private int GetNonOverlappingOrderLevel(int relativeOrderLevel)
    {
        return Mathf.Clamp(relativeOrderLevel * frontPlanNonOverlappingLevelDistance, 0, frontPlanAvailableSortingOrderLevelCount);
    }

    private void SetProperSortingAndLayer(ItemDraggable itemDraggable, int relativeOrderLevel)
    {
        // Level 3 gives 3 × 2 = 6, so order 8400; level 12 gives 24, clamped to 22, so 30800, and
        // every level from 11 up shares that order.
        int relativeSortingOrder = (GetNonOverlappingOrderLevel(relativeOrderLevel)) * 1400;
        itemDraggable.SetSortingLayerValueAndOrder(frontPlanLayerValue, relativeSortingOrder);
    }

    private void AttachToFrontPlan(ItemDraggable itemDraggable)
    {
        // Reparenting through the property keeps the item's world position.
        itemDraggable.transform.parent = frontPlanTransform;
    }
}
