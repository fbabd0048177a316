/*
 * Attach area whose forced triggers ignore the requested position and place the item at a random
 * point inside the collider's bounding box.
 */
using System;
using DG.Tweening;
using Stores;
using UnityEngine;

public class ActionAreaAttachPortalReceiver: ActionAreaAttach
{
    public override bool ForceTriggerAction(ItemDraggable item, Vector2? desiredPosition)
    {
        return base.ForceTriggerAction(item, GetDesiredPositionToInsideRandom());
    }

    protected Vector2 GetDesiredPositionToInsideRandom()
    {
        Vector2 areaMinimum = areaCollider.bounds.min;
        Vector2 areaMaximum = areaCollider.bounds.max;

        return new Vector2(UnityEngine.Random.Range(areaMinimum.x, areaMaximum.x), UnityEngine.Random.Range(areaMinimum.y, areaMaximum.y));
    }
}
