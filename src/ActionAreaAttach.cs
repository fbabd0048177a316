/*
 * Keeps dropped items as possessed objects after the action completes and raises events when an
 * item is attached, positioned, detached or hovering. New items are limited by count and by
 * stacking depth. Placing an item pushes this area's depth limit, minus one, onto the attach areas
 * the item carries, so nested areas take shallower stacks; detaching clears that override.
 * Initialize collects child objects as possessed ones, whether they were placed in the editor or
 * restored. When reordering is enabled, a scene-initialized handler builds a list ordered from top
 * to bottom on screen, and each tweened placement inserts into it and reassigns sorting layers and
 * orders so that lower items draw in front.
 */
using UnityEngine;
using EasyEditor;
using DG.Tweening;
using System;
using System.Linq;
using System.Collections.Generic;
using ZenvoRix;
using Stores;
using DRATEREX.Town.Core;
/// <summary>
/// Action area that keeps its acquired objects in a internal attach point after performing action.
/// </summary>
public class ActionAreaAttach : ActionArea
{
    /// <summary>
    /// Each event passes this area and the item: attached after the action triggers, in position
    /// when placement ends, detached on interrupt, and hovering while an item is dragged over the
    /// area.
    /// </summary>
    public Action<ActionAreaAttach, ItemDraggable> OnItemAttached;
    public Action<ActionAreaAttach, ItemDraggable> OnItemInPosition;
    public Action<ActionAreaAttach, ItemDraggable> OnItemDetached;
    public Action<ActionAreaAttach, ItemDraggable> OnItemIsHovering;

    [SerializeField] protected bool enableReOrderDraggableItem;
    /// <summary>
    /// -1 means unlimited, for both maxItems and maxStackingDepth.
    /// </summary>
    [SerializeField] protected int maxItems = -1;
    [SerializeField] protected int maxStackingDepth = -1;
    [SerializeField, ReadOnly, Inspector(group = "General Settings")] protected List<SaveableObject> possessedObjects = new List<SaveableObject>();
    /// <summary>
    /// Reused buffer that PossessedObjects returns.
    /// </summary>
    private List<SaveableObject> possessedObjectsCopy = new List<SaveableObject>();
    /// <summary>
    /// Stays null until SortItemsOnSceneInitialize runs, and every reorder step is skipped while it
    /// is null.
    /// </summary>
    protected List<SaveableObject> listReOrdered;
    /// <summary>
    /// -1 means no override; a parent area sets it when an item that carries this area is placed
    /// there.
    /// </summary>
    protected int overrideMaxStackingDepth = -1;

    public virtual List<SaveableObject> PossessedObjects 
    {
        get
        {
            // Returns a snapshot held in a shared buffer, so callers may change the area while
            // they iterate, but the contents are replaced on the next access.
            possessedObjectsCopy.Clear();
            possessedObjectsCopy.AddRange(possessedObjects);

            return possessedObjectsCopy;
        }
    }

    protected int MaxStackingDepth
    {
        get
        {
            // Example: maxStackingDepth 3 with an override of 1 gives 1; with the override at -1
            // it gives 3.
            return overrideMaxStackingDepth != -1 ? overrideMaxStackingDepth : maxStackingDepth;
        }
    }

    public int OverrideMaxStackingDepth
    {
        get
        {
            return overrideMaxStackingDepth;
        }
        set
        {
            overrideMaxStackingDepth = value;
        }
    }

    protected virtual void OnDestroy()
    {
        // Walks backwards because interrupting an item can remove it from possessedObjects; each
        // index reads a fresh snapshot.
        int countItems = PossessedObjects.Count;

        for (int i = countItems - 1; i >= 0; i--)
        {
            SaveableObject objItems = PossessedObjects[i];
            if (objItems != null)
            {
                // Tweens on the item's transform are killed first, so none keep running on a
                // released item.
                objItems.transform.DOKill();
                ItemDraggable currItemDrag = objItems.GetComponent<ItemDraggable>();

                if (currItemDrag != null)
                {
                    //Clear and interrupt objects
                    InterruptAction(currItemDrag);
                }
            }
        }
    }

    public override void Initialize()
    {
        base.Initialize();

        //Retrieve possessed objects whether they are placed by the player or restored by the save system.
        InitializeAreaObjects(transform);

        // The handler is subscribed only when reordering is enabled; otherwise listReOrdered stays
        // null.
        if (enableReOrderDraggableItem)
        {
            LocalSceneManager.Instance.OnSceneInitialized -= OnSceneInitialize;
            LocalSceneManager.Instance.OnSceneInitialized += OnSceneInitialize;
        }
    }

    protected virtual void OnSceneInitialize()
    {
        SortItemsOnSceneInitialize();
    }

    /// <summary>
    /// Checks if the dragged item can trigger the action. It is accepted if the area is not full, the item's stacking depth is accepted and the item is accepted by this kind of area.
    /// </summary>
    public override bool CanItemTriggerArea(ItemDraggable item, bool ignoreActiveStatus = false)
    {
        return !IsAreaFull() && IsItemDepthAccepted(item) && base.CanItemTriggerArea(item, ignoreActiveStatus);
    }
    /// <summary>
    /// Is this area full with objects.
    /// </summary>
    protected bool IsAreaFull()
    {
        // Example: with maxItems 2 and two possessed objects the area is full.
        return maxItems != -1 && possessedObjects.Count >= maxItems;
    }

    protected bool IsItemDepthAccepted(ItemDraggable item)
    {
        // Example: a MaxStackingDepth of 1 accepts items of depth 0 or 1 and refuses depth 2.
        return MaxStackingDepth == -1 || item.GetStackingDepth() <= MaxStackingDepth;
    }

    /// <summary>
    /// Enables/disables all the possessed objects.
    /// </summary>
    public override void ToggleArea(bool enabled)
    {
        base.ToggleArea(enabled);

        possessedObjects.ForEach(obj => obj.ToggleObject(enabled));
    }

    /// <summary>
    /// With withChildren the possessed objects take the state too: a hiding state hides them and
    /// leaving one shows them again.
    /// </summary>
    public override void ToggleArea(ObjectState state, bool withChildren = true)
    {
        // Read before the base call so the state being left is still known.
        bool wasHiding = IsHidingState(currentState);
        base.ToggleArea(state, withChildren);

        if (withChildren)
        {
            foreach (SaveableObject obj in possessedObjects)
            {
                // Active flags change only when entering or leaving a hiding state; a move between
                // two visible states leaves them alone.
                if (wasHiding || IsHidingState(state))
                {
                    obj.gameObject.SetActive(!IsHidingState(state));
                }
                obj.ToggleObject(state, true);
            }
        }
    }

    /// <summary>
    /// Adds the item to the possessed objects of this area.
    /// </summary>
    protected override void OnActionTriggered(ItemDraggable itemDraggable)
    {
        base.OnActionTriggered(itemDraggable);

        // The guard keeps a re-triggered item from being listed twice.
        if (!possessedObjects.Contains(itemDraggable))
        {
            possessedObjects.Add(itemDraggable);
        }

        if (OnItemAttached != null)
        {
            OnItemAttached(this, itemDraggable);
        }

        itemDraggable.OnAttachedToArea(this);
    }

    /// <summary>
    /// Removes the item from the possessed objects of this area.
    /// </summary>
    protected override void OnActionInterrupted(ItemDraggable itemDraggable)
    {
        base.OnActionInterrupted(itemDraggable);

        // Removal happens before the detach event, so handlers already see the area without the
        // item.
        RemovePossessedObject(itemDraggable);

        //resetting stacking depth overide
        OverrideChildAreaStackingDepth(itemDraggable, -1);
        
        if (OnItemDetached != null)
        {
            OnItemDetached(this, itemDraggable);
        }

        itemDraggable.OnDetachedFromArea(this);

        RemoveItemFromReOrderList(itemDraggable);
    }

    protected virtual void RemovePossessedObject(ItemDraggable itemDraggable)
    {
        possessedObjects.Remove(itemDraggable);
    }

    protected override void OnItemPositioned(ItemDraggable itemDraggable)
    {
        base.OnItemPositioned(itemDraggable);

        //override any other area's stacking depth
        OverrideChildAreaStackingDepth(itemDraggable, MaxStackingDepth);

        if (OnItemInPosition != null)
        {
            OnItemInPosition(this, itemDraggable);
        }
    }

    public override void OnItemHovering(ItemDraggable itemDraggable)
    {
        base.OnItemHovering(itemDraggable);

        if(OnItemIsHovering != null)
        {
            OnItemIsHovering(this, itemDraggable);
        }
    }

    private void OverrideChildAreaStackingDepth(ItemDraggable item, int maxDepth)
    {
        // The child limit is one less than this area's, so depth 3 here lets areas on the placed
        // item accept depth 2; -1 passes through unchanged, which also clears an override.
        if (maxDepth != -1)
        {
            maxDepth--;
        }

        foreach (ActionAreaAttach area in item.GetSaveableAreas())
        {
            area.OverrideMaxStackingDepth = maxDepth;
        }
    }

    /// <summary>
    /// Sets the values previously placed to each slot (used when using an item gizmo area placed in the scene editor)
    /// </summary>
    protected void InitializeAreaObjects(Transform parent)
    {
        // Rebuilt from scratch, so objects that are no longer children are dropped.
        possessedObjects.Clear();

        int countItems = parent.childCount;
        SaveableObject tempItem = null;
        ObjectBase tempObject = null;

        for (int i = 0; i <= countItems - 1; i++)
        {
            // A SaveableObject child is always possessed but is sorted only if it has a sorting
            // proxy; a child with only an ObjectBase is initialized and sorted but never
            // possessed.
            tempItem = parent.GetChild(i).GetComponent<SaveableObject>();
            tempObject = parent.GetChild(i).GetComponent<ObjectBase>();

            if(tempItem != null)
            {
                possessedObjects.Add(tempItem);
                tempItem.Initialize();

                ISortingProxy sortingProxy = tempItem.GetComponent<ISortingProxy>();
                if (sortingProxy != null)
                {
                    SortInArea(sortingProxy, tempItem.transform.position);
                }
            }
            else if(tempObject != null)
            {
                tempObject.Initialize();

                SortInArea(tempObject, tempObject.transform.position);
            }
        }
    }

    /// <summary>
    /// Gives back a possesed objects based on the passed id
    /// </summary>
    public SaveableObject GetPossessedObjectWithID(string id)
    {
        // Returns null when no object has the id; with duplicate ids the first match wins.
        return possessedObjects.Find((SaveableObject obj) => { return obj.UniqueDataID == id; });
    }

    public virtual void UpdateAreaSorting()
    {
        // With absolute sorting nothing is re-sorted here.
        if (!IsItemsSortingAbsolute())
        {
            // Only dynamic saveable objects are re-sorted, using their current positions.
            List<SaveableObject> dynamicObjectList = possessedObjects.FindAll((SaveableObject obj) => { return obj is SaveableObjectDynamic; });

            for (int i = 0; i < dynamicObjectList.Count; i++)
            {
                SaveableObjectDynamic saveableObject = (SaveableObjectDynamic)dynamicObjectList[i];

                SortInArea(saveableObject, saveableObject.transform.position);
            }

            RefreshReOrderedList();
        }
    }

    protected override void PositionItem(ItemDraggable itemDraggable, bool useTween, Vector2? desiredPosition = null)
    {
        base.PositionItem(itemDraggable, useTween, desiredPosition);

        // Only tweened placements are inserted into the reorder list; instant placements rely on
        // the ordering built at scene initialization.
        if (useTween)
        {
            ReOrderItemDraggable(itemDraggable);
        }
    }

    void RefreshReOrderedList()
    {
        // Requires reordering to be enabled, the list to be built and non-empty, and a sorting
        // renderer to be set.
        if (!enableReOrderDraggableItem || listReOrdered == null || listReOrdered.Count < 1 || itemsSortingRendererSettings.sortingRenderer == null)
        {
            return;
        }

        // Every item takes the first item's layer, and orders chain from one item to the next:
        // with a base order of 10, if the first item's MaxSortingOrder becomes 12, the second item
        // starts at 13.
        int baseSortingLayerValue = listReOrdered[0].GetSortingLayerValue();
        int baseOrderInLayer = itemsSortingRendererSettings.sortingRenderer.sortingOrder + itemsSortingRendererSettings.sortingOrderOffset;

        for (int i = 0; i < listReOrdered.Count; i++)
        {
            int order = i != 0 ? (listReOrdered[i - 1].MaxSortingOrder + 1) : baseOrderInLayer;
            listReOrdered[i].SetSortingLayerValueAndOrder(baseSortingLayerValue, order);
        }
    }

    protected void RemoveItemFromReOrderList(ItemDraggable itemDraggable)
    {
        if(listReOrdered != null)
        {
            listReOrdered.Remove(itemDraggable);
        }
    }

    /// <summary>
    /// For to be re-ordered itemdraggables. This Method will place the itemdraggable in the correct position of the list based on this logic: 
    /// Sorting layer instead of 'order in layer' if the candidate is on a higher layer.
    /// Sorting layer instead of 'order in layer' if the comparedCandidate is on a higher layer.
    /// </summary>
    protected void ReOrderItemDraggable(ItemDraggable itemDraggable)
    {
        if (!enableReOrderDraggableItem)
        {
            return;
        }

        // The list is null until scene initialization builds it.
        if(listReOrdered == null)
        {
            return;
        }

        // The first item has nothing to be compared against.
        if (listReOrdered.Count < 1)
        {
            listReOrdered.Add(itemDraggable);
            return;
        }

        if (itemsSortingMode == ActionAreaSortingMode.SortingRenderer)
        {
            SortRendererOnAddItem(itemDraggable);
        }
        else
        {
            SortAbsoluteOnAddItem(itemDraggable);
        }
    }

    private int SortByPosition(SaveableObject a, SaveableObject b)
    {
        if(a == null || b == null)
        {
            return 0;
        }

        // Higher y sorts first, giving descending order, so items lower on screen come later in
        // the list and receive higher orders.
        if (a.transform.position.y < b.transform.position.y)
        {
            return 1;
        }
        else if(a.transform.position.y == b.transform.position.y)
        {
            return 0;
        }
        
        return -1;
    }

    protected void SortItemsOnSceneInitialize()
    {
        if(!enableReOrderDraggableItem)
        {
            return;
        }

        listReOrdered = new List<SaveableObject>();

        if (possessedObjects.Count < 1)
        {
            listReOrdered = new List<SaveableObject>();
            return;
        }

        foreach (SaveableObject item in possessedObjects)
        {
            if(item is ItemDraggable)
            {
                listReOrdered.Add(item);
            }
        }

        listReOrdered.Sort(SortByPosition);

        // Starting at int.MinValue means the first item normally takes the else-if branch and sets
        // the running layer and order.
        int lastOrderInLayer = int.MinValue;
        int baseSortingLayerValue = int.MinValue;

        //Layer ordering
        for (int i = 0, length = listReOrdered.Count; i < length; i++)
        {
            int itemBaseSortingLayerValue = listReOrdered[i].GetSortingLayerValue();
            int itemOrderInLayerValue = listReOrdered[i].GetOrderInLayer();
            int itemMaxSortingOrder = listReOrdered[i].MaxSortingOrder;

            // An item on a lower layer, or on the same layer at or below the running order, is
            // lifted onto the running layer one above it; for example, with running layer 2 and
            // order 5, an item on layer 2 with order 3 becomes layer 2, order 6.
            if (itemBaseSortingLayerValue < baseSortingLayerValue || (itemBaseSortingLayerValue == baseSortingLayerValue && itemOrderInLayerValue <= lastOrderInLayer))
            {
                ++lastOrderInLayer;
                listReOrdered[i].SetSortingLayerValueAndOrder(baseSortingLayerValue, lastOrderInLayer);
            }
            else if (itemBaseSortingLayerValue > baseSortingLayerValue)
            {
                baseSortingLayerValue = itemBaseSortingLayerValue;
                lastOrderInLayer = itemMaxSortingOrder;
            }

            // The running order becomes this item's top order, and the next item is compared
            // against it.
            lastOrderInLayer = listReOrdered[i].MaxSortingOrder;
        }
    }

    private void SortRendererOnAddItem(ItemDraggable item)
    {
        bool addedItem = false;
        int itemsCount = listReOrdered.Count;
        // The inserted item's layer is applied to every item in the list.
        int baseSortingLayerValue = item.GetSortingLayerValue();
        int baseOrderInLayer = itemsSortingRendererSettings.sortingRenderer.sortingOrder + itemsSortingRendererSettings.sortingOrderOffset;

        for (int i = 0; i < itemsCount; i++)
        {
            if (!addedItem)
            {
                // The item goes in front of the first item that sits lower on screen; if there is
                // none, it is appended at the end.
                if (listReOrdered[i].transform.position.y < item.transform.position.y)
                {
                    listReOrdered.Insert(i, item);
                    // The count grows so the loop also visits the item that was pushed or appended
                    // past the old end.
                    ++itemsCount;
                    addedItem = true;
                }
                else if (i == itemsCount - 1)
                {
                    listReOrdered.Add(item);
                    ++itemsCount;
                    addedItem = true;
                }
            }

            // Orders are rewritten for every item and chained as in RefreshReOrderedList.
            int order = i != 0 ? (listReOrdered[i - 1].MaxSortingOrder + 1) : baseOrderInLayer;
            listReOrdered[i].SetSortingLayerValueAndOrder(baseSortingLayerValue, order);
        }
    }

    private void SortAbsoluteOnAddItem(ItemDraggable item)
    {
        bool addedItem = false;

        // Unlike renderer mode, existing layers are kept, and an item is only lifted when it would
        // draw behind the item before it.
        for (int i = 0, itemsCount = listReOrdered.Count; i < itemsCount; i++)
        {
            if (!addedItem)
            {
                if (listReOrdered[i].transform.position.y < item.transform.position.y)
                {
                    listReOrdered.Insert(i, item);
                    ++itemsCount;
                    addedItem = true;
                }
                else if (i == itemsCount - 1)
                {
                    listReOrdered.Add(item);
                    ++itemsCount;
                    addedItem = true;
                    // Skips the comparison at this index; the next pass reaches the appended item.
                    continue;
                }
            }

            if (addedItem && i != 0)
            {
                int listSortingLayer = listReOrdered[i].GetSortingLayerValue();
                int listOrderInLayer = listReOrdered[i].GetOrderInLayer();
                int preItemSortingLayer = listReOrdered[i - 1].GetSortingLayerValue();
                int preItemSortingLayerOrderInLayer = listReOrdered[i - 1].MaxSortingOrder;

                // An item that needs lifting takes the higher of the two layers and the order just
                // above its predecessor's MaxSortingOrder.
                if (listSortingLayer < preItemSortingLayer || (listSortingLayer == preItemSortingLayer && listOrderInLayer <= preItemSortingLayerOrderInLayer))
                {
                    //Sort by layer name
                    int newSortingLayer = listSortingLayer >= preItemSortingLayer ? listSortingLayer : preItemSortingLayer;
                    //Sort by order in layer
                    int newOrderInLayer = preItemSortingLayerOrderInLayer + 1;

                    listReOrdered[i].SetSortingLayerValueAndOrder(newSortingLayer, newOrderInLayer);
                }
                else if (listReOrdered[i] != item)
                {
                    // Once any item after the inserted one already draws above its predecessor,
                    // the items after it are left as they are.
                    break;
                }
            }
        }
    }
}
