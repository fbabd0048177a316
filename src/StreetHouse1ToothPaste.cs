/*
 * Dump item whose base drag-end handling waits for the tween started by RotateToDefault to
 * complete. It also turns on the brush effect of any animal mouth area it hovers over.
 */
using UnityEngine;
using DG.Tweening;

public class StreetHouse1ToothPaste : StreetHouse1DumpItem
{
    protected override void HandleOnDragEndSpecificActions()
    {
        RotateToDefault();
        tween.OnComplete(base.HandleOnDragEndSpecificActions);
    }

    protected override void OnHoveringOverArea(ActionArea area)
    {
        base.OnHoveringOverArea(area);
        if (area is ActionAreaAnimalMouth)
        {
            (area as ActionAreaAnimalMouth).ToggleToothBrushEffect(true);
        }
    }
}
