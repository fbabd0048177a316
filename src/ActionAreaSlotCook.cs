/*
 * Attach slot that cooks whatever it holds while canCook is set. Placing an item starts its
 * cooking effect if canCook is on, and removing an item stops its cooking. ToggleCanCook changes
 * the flag for every held item and, recursively, for items held in those items' own saveable
 * areas. It also starts or stops the cooking sound.
 */
using System;
using UnityEngine;

/// <summary> The purpose of this class is to provide cooking functionality. 
/// Object of this class can take items and cook them. </summary>
public class ActionAreaSlotCook : ActionAreaAttachSlot {
  // INSPECTOR PROPERTIES -------------------------------------
  [SerializeField]
  private bool canCook;

  // private properties ---------------------------------------
  [SerializeField]
  private string cookingSound;
  /// <summary>
  /// -1 means no cooking sound is being tracked; it is set when the sound starts and reset after it
  /// stops.
  /// </summary>
  private int cookingSoundID = -1;

  // Unity methods --------------------------------------------
  protected override void OnActionInterrupted(ItemDraggable itemDraggable) {
    base.OnActionInterrupted(itemDraggable);
    ToggleCookingOnItem(itemDraggable, false);
  }

    protected override void OnItemPositioned(ItemDraggable itemDraggable){
      base.OnItemPositioned(itemDraggable);
      ToggleCookingOnItem(itemDraggable, canCook);
  }

  // Public methods --------------------------------------------
  public void ToggleCanCook(bool canCook) {
    this.canCook = canCook;
    ToggleCookingAttachedItems(this.canCook);

    if (canCook)
    {
        cookingSoundID = LocalSceneManager.Instance.SoundPlayer.Play(cookingSound, transform);
    }
    else if (cookingSoundID != -1)
    {
        LocalSceneManager.Instance.SoundPlayer.Stop(cookingSoundID);
        cookingSoundID = -1;
    }
  }

  // Private methods -------------------------------------------
  private void ToggleCookingAttachedItems(bool canCook) {
    foreach (SaveableObject saveableObject in possessedObjects) {
      ToggleCookingOnItem(saveableObject as ItemDraggable, canCook, true);
    }
  }

  private void ToggleCookingOnItem(ItemDraggable item, bool canCook, bool showSteamAfterCook = false) {
    if (item != null) {
      if (item.EffectManager != null) {
        if (canCook) {
          item.EffectManager.StartCookingEffect();
        } else {
          item.EffectManager.StopCookingEffect();
          // Only directly held items get 3 seconds of steam when ToggleCanCook switches cooking
          // off. Nested items and removed items are called with the default false.
          if (showSteamAfterCook == true) {
            item.EffectManager.StartSteamingEffect(3.0f);
          }
        }
      }
      ToggleCookingAttachedItemChildren(item, canCook);
    }
  }

  private void ToggleCookingAttachedItemChildren(ItemDraggable item, bool canCook) {
    // This recurses through ToggleCookingOnItem, so items nested at any depth follow the same
    // cooking state.
    foreach (ActionAreaAttach area in item.GetSaveableAreas()) {
      foreach (SaveableObject saveable in area.PossessedObjects) {
        ToggleCookingOnItem(saveable as ItemDraggable, canCook);
      }
    }
  }
}
