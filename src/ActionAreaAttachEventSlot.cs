/*
 * Slot area that invokes serialized ItemDraggableEvent callbacks after the base slot places an
 * item, finishes positioning it, or interrupts it, so each slot's behaviour can be wired up in the
 * scene.
 */
using UnityEngine;
using DG.Tweening;

public class ActionAreaAttachEventSlot: ActionAreaAttachSlot
{
    [SerializeField] protected ItemDraggableEvent PositionItemPlay;
    [SerializeField] protected ItemDraggableEvent OnItemPositionedPlay;

    [SerializeField] protected ItemDraggableEvent OnActionInterruptedPlay;

    [SerializeField] private bool invokeWhenUseTween;

    protected override void PositionItem(ItemDraggable itemDraggable, bool useTween, Vector2? desiredPosition)
    {
        base.PositionItem(itemDraggable, useTween, desiredPosition);

        // With invokeWhenUseTween set, the placement event fires only for tweened placements.
        if(invokeWhenUseTween && !useTween)
        {
            return;
        }

        PositionItemPlay.Invoke(itemDraggable);
    }

    protected override void OnItemPositioned(ItemDraggable itemDraggable)
    {
        base.OnItemPositioned(itemDraggable);

        OnItemPositionedPlay.Invoke(itemDraggable);
    }

    protected override void OnActionInterrupted(ItemDraggable itemDraggable)
    {
        base.OnActionInterrupted(itemDraggable);

        OnActionInterruptedPlay.Invoke(itemDraggable);
    }
}
