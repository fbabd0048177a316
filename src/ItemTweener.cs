/*
 * Builds DOTween sequences that animate an item draggable and returns them, with an optional
 * callback attached to the end of the sequence. Durations come from distance: move and scale times
 * are the square root of distance over a fixed speed, so longer changes take longer but the time
 * grows slowly. PlaceItemDraggable does a short hop, and MoveItemDraggable glides to a local
 * position with an optional bounce-and-roll landing. The scale helpers animate to 1.16 or to 1.
 * Each move plays a drop sound when its main tween completes, preferring the item's own drag-end
 * sound.
 */
using UnityEngine;
using DG.Tweening;


/// <summary> A utility class responsible for executing all of the animations which involve an item draggable. </summary>
/// <seealso cref="ItemDraggable" />
public class ItemTweener {
    // Private methods --------------------------------------------------------

    private const float MoveSpeed = 30.0f;
    private const float ScaleSpeed = 7.0f;
    private const float scaleUpValue = 1.16f;
    private const float JumpDistance = 0.8f;
    private const float BounceFactor = 0.35f;
    private const float BounceDistance = 1.2f;

    // Public methods ---------------------------------------------------------

    public static Sequence PlaceItemDraggable(ItemDraggable itemDraggable, ItemTweenerCallback callback = null) {
        var script = DOTween.Sequence();
        var trans = itemDraggable.transform;
        // The start y is captured so the hop returns exactly to where it began: up 0.8 in 0.15s,
        // then back down in 0.1s.
        var upMoveVal = trans.localPosition.y;
        var upMove = trans.DOLocalMoveY(upMoveVal + JumpDistance, 0.15f)
            .SetEase(Ease.OutCubic);
        if (itemDraggable.OnDragEndSound != null) {
            // The sound fires at the top of the hop, when the up move completes, not at landing.
            upMove.OnComplete(
                () => ItemSoundManager.Instance.PlayCustomItemSound(itemDraggable.OnDragEndSound.name, itemDraggable.transform));
        }
        else {
            upMove.OnComplete(() => ItemSoundManager.Instance.PlayGeneralDrop(itemDraggable.transform));
        }
        var downMove = trans.DOLocalMoveY(upMoveVal, 0.1f)
            .SetEase(Ease.OutBack);
        script.Append(upMove);
        script.Append(downMove);
        if (callback != null) {
            script.OnComplete(() => { callback(itemDraggable); });
        }
        return script;
    }

    public static Sequence MoveItemDraggable(ItemDraggable itemDraggable, Vector2 targetLocalPosition, 
        bool moveSmoothly = false, ItemTweenerCallback callback = null) {
        var script = DOTween.Sequence();
        var trans = itemDraggable.transform;

        var moveTime = GetMoveTime(trans.localPosition, targetLocalPosition);
        var move = trans.DOLocalMove(targetLocalPosition, moveTime)
            .SetEase(!moveSmoothly ? Ease.InCubic : Ease.InOutSine);

        if (itemDraggable.OnDragEndSound != null) {
            move.OnComplete(
                () => ItemSoundManager.Instance.PlayCustomItemSound(itemDraggable.OnDragEndSound.name, 
                    itemDraggable.transform));
        }
        else if (moveSmoothly == true) {
            move.OnComplete(() => ItemSoundManager.Instance.PlayGeneralDrop(itemDraggable.transform));
        }
        else {
            move.OnComplete(() => ItemSoundManager.Instance.PlayGeneralDropBounce(itemDraggable.transform));
        }

        script.Append(move);
        if (!moveSmoothly) {
            // Bounce height and time scale with the fall time. A strength of 1 rises 1.2 units in
            // 0.3s and rolls back in 0.7s.
            var bounceStrength = GetBounceStrength(moveTime);
            var bounceMove = trans.DOLocalMove(targetLocalPosition + Vector2.up * BounceDistance * bounceStrength, 
                0.3f * bounceStrength).SetEase(Ease.OutCubic);

            var rollMove = trans.DOLocalMove(targetLocalPosition, 
                0.7f * bounceStrength).SetEase(Ease.OutBounce);
            script.Append(bounceMove);
            script.Append(rollMove);
        }

        if (callback != null) {
            script.OnComplete(() => callback(itemDraggable));
        }

        return script;
    }

    public static Sequence ScaleDraggable(ItemDraggable itemDraggable, Vector3 targetScale, 
        ItemTweenerCallback callback = null) {
        var script = DOTween.Sequence();
        var trans = itemDraggable.transform;
        var scaleTime = GetScaleTime(trans.transform.localScale, targetScale);
        // Only the x component decides the ease: growing overshoots with OutBack, shrinking
        // settles with OutSine.
        var desiredScaleEase = trans.localScale.x < targetScale.x ? Ease.OutBack : Ease.OutSine;
        var scaleMove = trans.DOScale(targetScale, scaleTime)
            .SetEase(desiredScaleEase);
        script.Append(scaleMove);

        if (callback != null) {
            script.OnComplete(() => callback(itemDraggable));
        }

        return script;
    }

    public static Sequence ScaleUpItemDraggable(ItemDraggable itemDraggable, ItemTweenerCallback callback = null){
        return ScaleDraggable(itemDraggable, scaleUpValue * Vector3.one, callback);
    }

    public static Sequence ScaleDownItemDraggable(ItemDraggable itemDraggable, ItemTweenerCallback callback = null){
        return ScaleDraggable(itemDraggable, Vector3.one, callback);
    }

    // Private methods --------------------------------------------------------

    public static float GetMoveTime(Vector2 fromPosition, Vector2 toPosition){
        // A distance of 30 gives sqrt(1) = 1s, a distance of 7.5 gives 0.5s, and zero distance
        // gives zero.
        var result = Mathf.Sqrt(Vector2.Distance(fromPosition, toPosition)/MoveSpeed);
        return result;
    }

    private static float GetBounceStrength(float fallTime) {
        // A fall time of 0.5 gives 1.43, clamped down to 1; a fall time of 0.07 gives 0.2, raised
        // to the 0.35 floor.
        float result = Mathf.Clamp(fallTime / BounceFactor, BounceFactor, 1.0f);
        return result;
    }

    private static float GetScaleTime(Vector2 fromScale, Vector2 toScale){
        // The Vector3 scales convert to Vector2 here, so z is ignored. Scaling from 1 to 1.16 is
        // about 0.226 apart, which gives about 0.18s.
        var result = Mathf.Sqrt(Vector2.Distance(fromScale, toScale)/ScaleSpeed);
        return result;
    }
}
