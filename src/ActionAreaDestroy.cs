using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A slot that disposes of what it receives: once placed, an item is hidden, detached and
/// reported as orphaned, so it goes back home on the next load. While an item recorded as on its
/// way in has not arrived, the slot keeps itself for that item.
/// </summary>
public class ActionAreaDestroy : ActionAreaAttachSlot
{
    protected List<ItemDraggable> destroyingObjects = new List<ItemDraggable>();

    public override bool CanItemTriggerArea(ItemDraggable item, bool ignoreActiveStatus = false)
    {
        return (destroyingObjects.Count == 0 || destroyingObjects.Contains(item)) && base.CanItemTriggerArea(item, ignoreActiveStatus);
    }

    protected void RecordDestroyingObject(ItemDraggable item)
    {
        if (!destroyingObjects.Contains(item))
        {
            destroyingObjects.Add(item);
        }
    }

    protected override void OnActionTriggered(ItemDraggable itemDraggable)
    {
        base.OnActionTriggered(itemDraggable);
        destroyingObjects.Remove(itemDraggable);
    }

    protected override void OnItemPositioned(ItemDraggable itemDraggable)
    {
        base.OnItemPositioned(itemDraggable);
        itemDraggable.gameObject.SetActive(false);
        InterruptAction(itemDraggable);
        LocalSceneManager.Instance.NotifyOrphanItem(itemDraggable, false);
    }
}
