/*
 * Disposes of any item placed in the slot: hides it, releases it and reports it to the scene
 * manager as orphaned.
 */
using UnityEngine;

public class ActionAreaToilet : ActionAreaAttachSlot
{
  protected override void OnItemPositioned(ItemDraggable itemDraggable)
  {
    base.OnItemPositioned(itemDraggable);
    itemDraggable.gameObject.SetActive(false);
    InterruptAction(itemDraggable);
    LocalSceneManager.Instance.NotifyOrphanItem(itemDraggable, false);
  }
}
