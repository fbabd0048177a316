using DG.Tweening;
using UnityEngine;

/// <summary>
/// An item that tips over to pour or squeeze while it is dragged, and turns upright again with
/// RotateToDefault.
/// </summary>
public class StreetHouse1DumpItem : ItemDraggable
{
    [SerializeField]
    protected Vector3 dumpRotation = new Vector3(0f, 0f, 145f);

    [SerializeField]
    protected float rotateDuration = 0.3f;

    protected Tween tween;

    protected override void HandleOnDragStartSpecificActions()
    {
        base.HandleOnDragStartSpecificActions();
        TryKillTween();
        tween = transform.DOLocalRotate(dumpRotation, rotateDuration);
    }

    protected void RotateToDefault()
    {
        TryKillTween();
        tween = transform.DOLocalRotate(Vector3.zero, rotateDuration);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        TryKillTween();
    }

    private void TryKillTween()
    {
        if (tween != null && tween.IsActive())
        {
            tween.Kill();
        }
    }
}
