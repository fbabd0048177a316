/*
 * Moves items dropped on a conveyor belt toward a target point and then hands them on to scanning.
 * listItemDraggable and listTweener are parallel lists, so entry i of one always belongs to entry
 * i of the other. The belt animation starts when the first moving item begins and stops only when
 * no tween is left. Items that need no movement go straight to AttachToScanArea.
 */
using DG.Tweening;
using DRATEREX.Town.Core;
using System;
using System.Collections.Generic;
using UnityEngine;
using SVGImporter;

namespace DRATEREX.Town.Street
{
  public class ActionAreaConveyorBelt : ActionAreaAttach
  {
    [SerializeField]
    private Transform moveTarget;

    [SerializeField]
    private float duration = 1;

    /// <summary>
    /// Minimum distance from moveTarget below which an item is treated as already in place and is
    /// not tweened.
    /// </summary>
    [SerializeField]
    private float closeIgnore;

    [SerializeField]
    private StreetSVGAnimator svgLegacyAnimator;

    [SerializeField]
    private TownCashRegister cashRegister;

    private List<ItemDraggable> listItemDraggable;
    private List<Tweener> listTweener;

    protected override void OnDestroy()
    {
      base.OnDestroy();
      foreach (Tweener tweener in listTweener)
      {
        tweener.Kill();
      }
    }

    public override void Initialize()
    {
      base.Initialize();
      listItemDraggable = new List<ItemDraggable>();
      listTweener = new List<Tweener>();
    }

    protected override void OnActionInterrupted(ItemDraggable itemDraggable)
    {
      base.OnActionInterrupted(itemDraggable);
      // Both lists share indices, so the item's index also finds its tween; an item that is not
      // moving gives -1 and is skipped.
      int index = listItemDraggable.IndexOf(itemDraggable);
      if (index >= 0)
      {
        listTweener[index].Kill();
        listTweener.RemoveAt(index);
        listItemDraggable.RemoveAt(index);
        StopSvgAnimator();
      }
    }

    protected override void PositionItem(ItemDraggable itemDraggable, bool useTween, Vector2? desiredPosition)
    {
      base.PositionItem(itemDraggable, useTween, desiredPosition);
      if (!useTween)
      {
        // Without a tween the item is snapped onto the target, so the distance checked in
        // OnItemPositioned is zero and it goes straight to scanning.
        itemDraggable.transform.position = moveTarget.position;
      }
    }

    protected override void OnItemPositioned(ItemDraggable itemDraggable)
    {
      base.OnItemPositioned(itemDraggable);
      Vector3 subtraction = itemDraggable.transform.position - moveTarget.position;
      if (subtraction.magnitude >= closeIgnore)
      {
        Vector3 knotPosition = itemDraggable.transform.position;
        // Only items to the right of the target ride the belt, for example target at x 2 and item
        // at x 5; items on the left attach immediately.
        if (knotPosition.x > moveTarget.position.x)
        {
          if (!svgLegacyAnimator.isPlaying)
          {
            svgLegacyAnimator.Play();
          }

          Tweener tweener = itemDraggable.transform.DOMove(moveTarget.position, duration).SetEase(Ease.Linear);
          listTweener.Add(tweener);
          listItemDraggable.Add(itemDraggable);
          tweener.OnComplete(() =>
          {
            tweener.Kill();
            // Removing by reference keeps both lists aligned, whichever order the tweens finish
            // in.
            listTweener.Remove(tweener);
            listItemDraggable.Remove(itemDraggable);
            StopSvgAnimator();
            AttachToScanArea(itemDraggable, true);
          }
          );
        }
        else
        {
          AttachToScanArea(itemDraggable, false);
        }
      }
      else
      {
        AttachToScanArea(itemDraggable, false);
      }
    }

    private void AttachToScanArea(ItemDraggable item, bool withTween)
    {
      if (cashRegister != null)
      {
        // With a cash register assigned, scanning is delegated to it; otherwise the item is
        // released and re-attached elsewhere.
        cashRegister.TriggerScanFuncion(item);
      }

      else
      {
        InterruptAction(item);
        // The list passed here holds this class's own type.
        item.TryToAttach(new List<Type> { typeof(ActionAreaConveyorBelt) });
      }
    }

    private void StopSvgAnimator()
    {
      // Stops the belt animation only after the last moving item has finished or been interrupted.
      if (listTweener.Count <= 0)
      {
        svgLegacyAnimator.Stop();
      }
    }
  }
}
