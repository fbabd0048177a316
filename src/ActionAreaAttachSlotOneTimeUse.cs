/*
 * Slot area whose collider is switched off once initialization finishes.
 */
using DG.Tweening;
using UnityEngine;

public class ActionAreaAttachSlotOneTimeUse: ActionAreaAttachSlot
{
    public override void Initialize()
    {
        base.Initialize();

        areaCollider.enabled = false;
    }
}
