/*
 * Forwards a dropped item to another action area instead of keeping it, after working out where
 * the item should land relative to this area's own collider. TriggerAction picks the receiver:
 * either the single linkedArea, or, in multi-linking mode, the first category whose size flags
 * cover the item and whose area accepts it. If nothing accepts the item, fallbackArea gets it.
 * GetLinkTargetPosition turns a reposition mode into a point: projected onto a bounds edge, the
 * nearest point inside the collider, or a random point in the bounds. ActionAreaLinkCategory holds
 * one size filter, its area and optional settings of its own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EasyEditor;

public class ActionAreaLink : ActionArea {

  [Inspector(group = "Reposition Settings")]
  [SerializeField]
  protected ActionAreaLinkRepositionMode repositionMode;
  [SerializeField]
  [Visibility("IsRepositionToEdge")]
  protected ActionAreaLinkRepositionAlignment repositionAlignment;
  /// <summary>
  /// Not serialized itself; OnValidate fills it from the two inspector fields above, and
  /// TriggerAction reads this copy rather than those fields.
  /// </summary>
  protected ActionAreaLinkRepositionSettings repositionSettings;

  [Inspector(group = "LinkingSettings")]
  [Message(text = "In multi linking reposition alignment is supported only in \"ToEdge\" mode.", messageType = MessageType.Info, id = "isMultiLinking", value = true)]
  [SerializeField]
  protected bool isMultiLinking;
  [Visibility("isMultiLinking", false)]
  [SerializeField]
  protected ActionArea linkedArea;
  [Visibility("isMultiLinking", true)]
  [SerializeField]
  protected List<ActionAreaLinkCategory> linkedAreaCategories;

  protected override void OnValidate() {
    base.OnValidate();
    visibleAcceptedItems = false;
    // repositionSettings
    repositionSettings.repositionMode = repositionMode;
    repositionSettings.repositionAlignment = repositionAlignment;
  }

  protected bool IsRepositionToEdge() {
    return repositionMode == ActionAreaLinkRepositionMode.ToEdge;
  }

  public override bool TriggerAction(ItemDraggable item, bool useTween = false, Vector2? desiredPosition = null) {
    bool isTriggered = false;
    // Computed once from the area-level settings. It is used for the single link, for the
    // fallback, and for any category without settings of its own.
    Vector2? targetPosition = GetLinkTargetPosition(item.transform.position, repositionSettings);
    // multi
    if (isMultiLinking) {
      // loop through all of the linked areas
      ActionAreaLinkCategory linkedAreaCategory = null;
      Vector2? linkTargetPosition = null;
      for (int i = 0; i < linkedAreaCategories.Count; ++i) {
        linkedAreaCategory = linkedAreaCategories[i];
        // if item size is in the category of the linked area
        if (linkedAreaCategory.IsItemSizeInCategory(item.Size)) {
          // A category with its own settings recomputes the point, still measured against this
          // area's areaCollider.
          linkTargetPosition = linkedAreaCategory.UseRepositionSettings ? 
            GetLinkTargetPosition(item.transform.position, linkedAreaCategory.RepositionSettings) :
            targetPosition;
          isTriggered = TriggerActionOnArea(linkedAreaCategory.LinkedArea, item, useTween, linkTargetPosition);
          if (isTriggered) {
            break;
          }
        }
      }
      // single
    } else {
      isTriggered = TriggerActionOnArea(linkedArea, item, useTween, targetPosition);
    }
    // fallback
    if (isTriggered == false && fallbackArea != null) {
      // The fallback receives the area-level position even when a category computed a different
      // one.
      isTriggered = fallbackArea.TriggerAction(item, useTween, targetPosition);
    }
    return isTriggered;
  }

  protected virtual bool TriggerActionOnArea(ActionArea area, ItemDraggable item, bool useTween = false, Vector2? desiredPosition = null) {
    // A null area counts as not triggered, because the && short-circuits before the call.
    return area != null && area.TriggerAction(item, useTween, desiredPosition);
  }

  protected virtual Vector2? GetLinkTargetPosition(Vector2 itemDraggablePosition, ActionAreaLinkRepositionSettings repositionSettings) {
    Vector2? link = null;
    // Modes not listed here leave the result null, so the receiving area gets no desired position.
    switch (repositionSettings.repositionMode) {
      case ActionAreaLinkRepositionMode.ToEdge: {
        link = GetDesiredPositionToEdge(itemDraggablePosition, repositionSettings.repositionAlignment);
        break;
      }
      case ActionAreaLinkRepositionMode.ToInside: {
        link = GetDesiredPositionToInside(itemDraggablePosition);
        break;
      }
      case ActionAreaLinkRepositionMode.ToInsideRandom: {
        link = GetDesiredPositionToInsideRandom();
        break;
      }
    }
    return link;
  }

  protected Vector2 GetDesiredPositionToEdge(Vector2 itemDraggablePosition, ActionAreaLinkRepositionAlignment repositionAlignment) {
    Vector2 desiredPosition = itemDraggablePosition;
    Bounds bounds = areaCollider.bounds;
    // Only one axis moves. With bounds min y of 2 and the item at (5, 7), Bottom gives (5, 2);
    // Left and Right keep y and replace x. Any other alignment returns the item position
    // unchanged.
    switch (repositionAlignment) {
      case ActionAreaLinkRepositionAlignment.Bottom: {
        desiredPosition.Set(desiredPosition.x, bounds.min.y);
        break;
      }
      case ActionAreaLinkRepositionAlignment.Top: {
        desiredPosition.Set(desiredPosition.x, bounds.max.y);
        break;
      }
      case ActionAreaLinkRepositionAlignment.Left: {
        desiredPosition.Set(bounds.min.x, desiredPosition.y);
        break;
      }
      case ActionAreaLinkRepositionAlignment.Right: {
        desiredPosition.Set(bounds.max.x, desiredPosition.y);
        break;
      }
    }
    return desiredPosition;
  }

  protected Vector2 GetDesiredPositionToInside(Vector2 itemDraggablePosition) {
    if (areaCollider is PolygonCollider2D) {
      return StreetUtils.FindClosestToPolygonCollider2d(areaCollider as PolygonCollider2D, itemDraggablePosition);
    } else if (areaCollider is EdgeCollider2D) {
      return StreetUtils.FindClosestToEdgeCollider2d(areaCollider as EdgeCollider2D, itemDraggablePosition);
    }
    // Other collider types fall back to the bounds box, so the result is the nearest point of that
    // box, not of the collider's shape.
    return areaCollider.bounds.ClosestPoint(itemDraggablePosition);
  }

  protected Vector2 GetDesiredPositionToInsideRandom() {
    Vector2 min = areaCollider.bounds.min;
    Vector2 max = areaCollider.bounds.max;
    // Uniform over the bounds box rather than the collider shape; the float overload of Range
    // includes both ends.
    return new Vector2(UnityEngine.Random.Range(min.x, max.x), UnityEngine.Random.Range(min.y, max.y));
  }
}

[Serializable]
public class ActionAreaLinkCategory {

  [SerializeField]
  [EnumFlag]
  private ItemDraggableSize itemCategory;

  [SerializeField]
  private ActionArea linkedArea;

  [SerializeField]
  private bool useRepositionSettings;

  [SerializeField]
  private ActionAreaLinkRepositionSettings repositionSettings;

  // --------------------- PROPERITES ----------------------

  public ItemDraggableSize ItemCategory { get { return this.itemCategory; } }
  public ActionArea LinkedArea { get { return this.linkedArea; } }
  public bool UseRepositionSettings { get { return this.useRepositionSettings; } }
  public ActionAreaLinkRepositionSettings RepositionSettings { get { return this.repositionSettings; } }

  // --------------------- PUBLIC ----------------------

  public bool IsItemSizeInCategory(ItemDraggableSize itemSize) {
    // Subset test on flags. With category A|B, an item of size B passes because (A|B)&B equals B,
    // while A|C fails. A size of zero always passes.
    return ((this.itemCategory & itemSize) == itemSize);
  }
}
