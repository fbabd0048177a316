/*
 * A draggable toothbrush. While dragged it turns to 90 degrees and shows frame 1; on release it
 * returns to zero rotation and frame 0. Hovering over an animal mouth area turns on that area's
 * brush effect. It also plays a brushing sound, which a 0.1 s timer stops unless another hover
 * restarts the timer.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using SVGImporter;

public class StreetHouse1ToothBursh : ItemDraggable
{
    [SerializeField]
    SVGFrameAnimator frame;

    Tween tween;
    int soundID = -1;
    Vector3 rotateEulerAngles = new Vector3(0, 0, 90);

    protected override void OnHoveringOverArea(ActionArea area)
    {
        base.OnHoveringOverArea(area);
        if (area is ActionAreaAnimalMouth)
        {
            (area as ActionAreaAnimalMouth).ToggleToothBrushEffect(true);
            // A soundID of -1 means no brushing sound is playing, so continuous hovering starts
            // the sound only once.
            if (soundID == -1)
            {
                soundID = ItemSoundManager.Instance.PlayCustomItemSound("ToothbrushBrush", transform, false);
            }
            CancelInvoke(nameof(StopBrushSound));
            Invoke(nameof(StopBrushSound), 0.1f);
        }
    }

    protected override void HandleOnDragStartSpecificActions() {
        base.HandleOnDragStartSpecificActions();
        frame.frameIndex = 1;
        // Skips the rotation when the brush is already at the angle, or while an earlier tween is
        // still playing.
        if (transform.localEulerAngles != rotateEulerAngles)
        {
            if (tween == null || !tween.IsPlaying())
            {
                tween = transform.DOLocalRotate(rotateEulerAngles, 0.1f);
            }
        }
    }

    protected override void HandleOnDragEndSpecificActions() {
        frame.frameIndex = 0;
        TryKillTweener();
        // The base drag-end handling is deferred until the return rotation completes.
        tween = transform.DOLocalRotate(Vector3.zero, 0.1f).OnComplete(base.HandleOnDragEndSpecificActions);
        CancelInvoke(nameof(StopBrushSound));
        StopBrushSound();
    }

    private void StopBrushSound()
    {
        if (soundID != -1)
        {
            ItemSoundManager.Instance.StopCustomItemSound(soundID);
            soundID = -1;
        }
    }

    /// <summary>
    /// Killing the tween here keeps it from running on the transform after this object is
    /// destroyed.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        TryKillTweener();
    }

    private void TryKillTweener ()
    {
        if (tween != null && tween.IsActive ())
        {
            tween.Kill();
        }
    }
}
