using DRATEREX.Town.Core;
using UnityEngine;

namespace DRATEREX.Town.Street
{
  /// <summary>
  /// Car area that snaps items in without tweening, moves them onto dpPlane and takes them off the
  /// front plan. RemovePossessedObject is overridden as empty, which skips the base removal.
  /// </summary>
  public class StreetStreet1CarArea : ActionAreaAttach
  {
    [SerializeField]
    private DPPlane dpPlane;

    protected override void PositionItem(ItemDraggable itemDraggable, bool useTween, Vector2? desiredPosition)
    {
      // Forcing the snap means any tween requested by the caller is ignored.
      useTween = false;
      base.PositionItem(itemDraggable, useTween, desiredPosition);
    }

    protected override void OnItemPositioned(ItemDraggable itemDraggable)
    {
      base.OnItemPositioned(itemDraggable);
      itemDraggable.SetDragPlane(dpPlane);
      ItemDraggableFrontPlan.GetInstance().DeregisterItemDraggable(itemDraggable);
    }

    protected override void RemovePossessedObject(ItemDraggable itemDraggable)
    {
    }
  }
}
