/*
 * Destroy area for a trash bin that also plays its animation and sound when tapped. Accepted items
 * are hidden and recorded as destroyed at once. With tweening, an item jumps to the attach point
 * and the base destroy runs when the jump completes; without it, the base runs immediately. Items
 * being positioned also shrink to 0.3 scale over 0.5 s.
 */
using SVGImporter;
using UnityEngine;
using DG.Tweening;
using ZenvoRix;

public class StreetHouse1TrashBinArea : ActionAreaDestroy
{
    [SerializeField]
    private StreetSVGAnimator animation;
    [SerializeField]
    private DPRaycastReceiver receiver;

    private Sequence jumpSequence;

    #region Initialize
    public override void Initialize()
    {
        base.Initialize();
        // The touch handler is registered only in play mode and only when a receiver is assigned.
        if (Application.isPlaying && receiver != null)
        {
            receiver.OnTouch += HandleOnTouch;
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        TryKillTween();
    }
    #endregion

    private void HandleOnTouch(DPRaycastHit touch)
    {
        PlayAnimation();
    }

    public override bool TriggerAction(ItemDraggable item, bool useTween = false, Vector2? desiredPosition = null)
    {
        // Any position the caller supplies is discarded. The target is always the attach point, or
        // the area's own position when none is set.
        desiredPosition = new Vector2(slotAttachPoint == null ? transform.position.x : slotAttachPoint.position.x, slotAttachPoint == null ? transform.position.y : slotAttachPoint.position.y);
        if (CanItemTriggerArea(item, false))
        {
            item.ToggleObject(false);
            RecordDestroyingObject(item);
            if (useTween)
            {
                // Jump power 1, one jump, lasting 1 s. The base destroy and the bin animation run
                // in the completion callback.
                jumpSequence = item.transform.DOJump(desiredPosition.Value, 1, 1, 1).OnComplete(()=> OnItemOnDestroyPoint(item, desiredPosition));
                return true;
            }
            else
            {
                return base.TriggerAction(item, useTween, desiredPosition);
            }
        }
        else
        {
            return false;
        }
    }

    protected override void OnActionInterrupted(ItemDraggable itemDraggable)
    {
        base.OnActionInterrupted(itemDraggable);
        // Stops a jump still in flight, so its completion callback does not run for an interrupted
        // item.
        TryKillTween();
    }

    private void OnItemOnDestroyPoint(ItemDraggable item, Vector2? desiredPosition = null)
    {
        base.TriggerAction(item, true, desiredPosition);
        jumpSequence = null;
        PlayAnimation();
    }

    private void PlayAnimation()
    {
        animation.Restart();
        LocalSceneManager.Instance.SoundPlayer.Play("Trashcan", transform);
    }

    protected override void StartPositionItemSequence(ItemDraggable itemDraggable, Vector2 targetPosition)
    {
        base.StartPositionItemSequence(itemDraggable, targetPosition);
        // Adds the shrink to the sequence that the base call has just created for this item.
        itemDraggableSequences[itemDraggable].Join(itemDraggable.transform.DOScale(0.3f, 0.5f));
    }

    private void TryKillTween()
    {
        if (jumpSequence != null && jumpSequence.IsPlaying())
        {
            jumpSequence.Kill();
        }
    }
}
