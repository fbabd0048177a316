using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Slot that holds one item; dropping a new one ejects the previous item by shrinking it and moving
/// it to a free hand slot or down below the animal.
/// </summary>
public class ActionAreaSwap : ActionAreaAttachSlot
{
    [SerializeField]
    protected Animal animal;
    [SerializeField]
    protected ActionAreaAnimalHandSlot[] handSlots;
    [SerializeField]
    protected float fallDownDuration = 0.75f;

    private List<string> listPreviousItem;
    private Sequence scaleDownSequence = null;
    private bool isAnimation;
    private bool isPositioning;

    private IEnumerator loopToggleItemDraggable;

    #region setup

    public override bool IsSlotTaken()
    {
        // Reports the slot as taken only while a new item is being positioned, not while it holds
        // an item, which is what lets a drop swap out the current item.
        return isPositioning;
    }

    /// <summary>
    /// Overrides Initialize method - needed to wire up all the neccessary events.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        listPreviousItem = new List<string>();
        // Removing before adding keeps the handler from being registered twice when Initialize
        // runs more than once.
        LocalSceneManager.Instance.OnScenePreparingSave -= OnSceneSaving;
        LocalSceneManager.Instance.OnScenePreparingSave += OnSceneSaving;
    }

    #endregion

    #region setdown

    /// <summary> Manages cleaning up certain resources when the scene is preparing to save. </summary>
    private void OnSceneSaving()
    {
        LocalSceneManager.Instance.OnScenePreparingSave -= OnSceneSaving;
        if (scaleDownSequence != null)
        {
            // Kill(true) completes the sequence, so OnPreviousItemMoved runs and the ejected item
            // is saved visible and detached instead of halfway through the animation.
            scaleDownSequence.Kill(true);
        }
    }

    /// <summary> Clean up all resources.</summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (scaleDownSequence != null)
        {
            scaleDownSequence.Kill();
        }
    }

    #endregion
    #region utilities

    public override bool CanItemTriggerArea(ItemDraggable item, bool ignoreActiveStatus = false)
    {
        // because area is in animation we can't take the item
        if (isPositioning)
        {
            return false;
        }

        //if animal is in animation we can't take the item
        if (isAnimation)
        {
            return false;
        }

        //if same object that previously fall down we will not re added to swap area
        if (listPreviousItem.Contains(item.UniqueDataID))
        {
            return false;
        }

        return base.CanItemTriggerArea(item, ignoreActiveStatus);
    }

    protected override void OnActionTriggered(ItemDraggable itemDraggable)
    {
        if (possessedObjects.Count > 0)
        {
            ItemDraggable previousItem = possessedObjects[0] as ItemDraggable;
            // Must be added before InterruptAction, so that the item cannot be reattached here
            // while it is falling.
            listPreviousItem.Add(previousItem.UniqueDataID);
            isAnimation = true;
            InterruptAction(previousItem);
            
            previousItem.ToggleObject(false);
            // The ejected item is unparented so that it moves in world space and is not dragged
            // along with the slot or the animal.
            previousItem.transform.parent = null;
            scaleDownSequence = DOTween.Sequence();
            //this will scale it down, as if it gets into the new item
            scaleDownSequence.Join(ItemTweener.ScaleDownItemDraggable(previousItem));
            //this will move previous item down
            scaleDownSequence.Join(GetFallDownTween(previousItem));
            scaleDownSequence.OnComplete(() => {
                OnPreviousItemMoved(previousItem);
            });
        }

        isPositioning = true;
        itemDraggable.ToggleObject(false);
        this.StopIEnumerator(loopToggleItemDraggable);
        loopToggleItemDraggable = ToggleItemDraggable(itemDraggable);
        StartCoroutine(loopToggleItemDraggable);

        // Runs last so that possessedObjects[0] above is still the previous item and not the new
        // one.
        base.OnActionTriggered(itemDraggable);
    }

    protected override void OnItemPositioned(ItemDraggable itemDraggable)
    {
        base.OnItemPositioned(itemDraggable);

        // Stops the coroutine that kept the item hidden; after this, visibility follows whether
        // the area is enabled.
        this.StopIEnumerator(loopToggleItemDraggable);
        isPositioning = false;
        itemDraggable.ToggleObject(IsAreaEnabled());
    }

    private IEnumerator ToggleItemDraggable(ItemDraggable itemDraggable)
    {
        // This is a bit of a "hack". itemDraggable.ToggleObject is being triggered by three different objects
        // {AssetsController, parent, this}, It is very hard to maintain.
        // To deal with this problem, this loop is started when the action is triggered and it keeps the item hidden
        // every frame until the item is positioned in the slot.
        // The duration of the loop is the duration of item hide+unhide (move to slot and scale)
        while (true)
        {
            itemDraggable.ToggleObject(false);
            yield return new WaitForEndOfFrame();
        }
    }

    protected virtual Tweener GetFallDownTween(ItemDraggable previousItemDraggable)
    {
        foreach (var handSlot in handSlots)
        {
            if (handSlot.PossessedObjects.Count < 1)
            {
                return previousItemDraggable.transform.DOMove(handSlot.transform.position, fallDownDuration)
                    .SetEase(Ease.InBack);
            }
        }
        // Used when every hand slot is occupied, so the item drops to just below the animal's
        // pivot.
        return previousItemDraggable.transform.DOMoveY(animal.transform.position.y + animal.FallOnFloorPositionY, fallDownDuration).SetEase(Ease.InBack);
    }

    /// <summary>
    /// This method is setting the loosed draggable in start position for easier pickup.
    /// </summary>
    protected virtual void OnPreviousItemMoved(ItemDraggable item)
    {
        item.ToggleObject(true);
        isAnimation = false;
        // It may reattach to an area under its new position before its scale is reset and it is
        // removed from this slot's list.
        item.TryToAttach(true);
        item.transform.localScale = Vector3.one;
        listPreviousItem.Remove(item.UniqueDataID);
        possessedObjects.Remove(item);
        scaleDownSequence = null;
    }

    #endregion
}
