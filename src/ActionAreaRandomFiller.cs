/*
 * Acts as a hidden pool that deals its possessed items at random into other attach areas once the
 * scene has finished initializing. Initialize subscribes to the scene-initialized event and then
 * deactivates this object. The handler fills each entry of areasToFill in order, placing each item
 * at the target transform that matches the area's current item count. It stops when the area holds
 * its amount or when this pool is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

public class ActionAreaRandomFiller : ActionAreaAttach
{
    // inspector fields ----------------------------------------------------------
    [SerializeField]
    private FillAreaData[] areasToFill;


    // public methods ------------------------------------------------------------
    public override void Initialize()
    {
        base.Initialize();
        LocalSceneManager.Instance.OnSceneInitialized += OnSceneInitialized;

        //disable this filler area
        gameObject.SetActive(false);
    }


    // private methods -----------------------------------------------------------

    private void OnSceneInitialized()
    {
        if (Application.isPlaying && areasToFill != null)
        {
            TryFillAreas();
        }
    }

    private void TryFillAreas()
    {
        foreach (var areaToFill in areasToFill)
        {
            // Items the area refuses are kept aside and come back to this filler afterwards.
            var refusedItems = new List<ItemDraggable>();
            // targetPositions needs at least amount entries, because the index is the area's item
            // count before each placement.
            while (possessedObjects.Count > 0 && areaToFill.area.PossessedObjects.Count < areaToFill.amount)
            {
                var item = GetRandomItem();
                if (item != null)
                {
                    var pos = (Vector2)areaToFill.targetPositions[areaToFill.area.PossessedObjects.Count].position;
                    if (!areaToFill.area.ForceTriggerAction(item, pos))
                    {
                        refusedItems.Add(item);
                    }
                }
            }
            refusedItems.ForEach(item => ForceTriggerAction(item));
        }
    }

    private ItemDraggable GetRandomItem()
    {
        if (possessedObjects.Count == 0)
        {
            return null;
        }
        // The int overload of Range excludes its upper bound, so the index runs from 0 to Count-1.
        var rndIndex = Random.Range(0, possessedObjects.Count);
        var result = possessedObjects[rndIndex] as ItemDraggable;

        // The chosen item is released from this pool before it is offered to the target area.
        InterruptAction(result);

        return result;
    }


    // structure ------------------------------------------------------------------
    [Serializable]
    public struct FillAreaData
    {
        public ActionAreaAttach area;
        public int amount;
        public Transform[] targetPositions;
    }
}
