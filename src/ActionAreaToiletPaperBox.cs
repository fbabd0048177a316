/*
 * Dispenser box: linkedPaper is shown while the box holds an item and hidden once the box is
 * empty. Touching the box hands the first held item over to the touch point.
 */
using UnityEngine;

public class ActionAreaToiletPaperBox : ActionAreaAttach {
  // INSPECTOR PROPERTIES ------------------------------------
  [SerializeField]
  private GameObject linkedPaper;

  // Unity methods -------------------------------------------
  public override void Initialize(){
    base.Initialize();
    linkedPaper.SetActive(false);
  }

  protected override void OnItemPositioned(ItemDraggable itemDraggable){
    base.OnItemPositioned(itemDraggable);
    if (linkedPaper.activeSelf == false){
        linkedPaper.SetActive(true);
    }
  }

  protected override void OnActionInterrupted(ItemDraggable itemDraggable){
    base.OnActionInterrupted(itemDraggable);
    // The paper stays visible until the last held item is removed.
    if (possessedObjects.Count <= 0){
        linkedPaper.SetActive (false);
    }
  }

  // Private methods -----------------------------------------
  private ItemDraggable GetPaper() {
    if (possessedObjects.Count > 0) {
      return possessedObjects[0] as ItemDraggable;
    }
    return null;
  }

  // Public methods ------------------------------------------
  public void OnTouch(ZenvoRix.DPRaycastHit hit) {
      var paper = GetPaper();
      if (paper != null)
      {
        paper.transform.parent = this.transform.parent;
        paper.transform.position = hit.worldPosition;
        // The item has already been moved to the box's parent and placed under the touch point
        // before the touch is forwarded to its first raycast receiver.
        paper.Drag.Settings.raycastReceivers[0].OnReceiverTouch(hit);
        }
    }
}
