/*
 * A sofa that folds and unfolds when toggled, and saves whether it is open. A toggle is refused
 * while any blocking area holds an item or the sofa animation is still playing. Otherwise the
 * toggle moves items from the listed source areas onto the left or right target area, flips the
 * state, and plays the animation in the matching direction. It then enables the folded or unfolded
 * area set and resizes the collider. Loading a save toggles only when the saved state differs, so
 * it runs through the same checks and effects as a tap.
 */
using System;
using SVGImporter;
using UnityEngine;

public class StreetHouse1Sofa : SaveableObjectStatic
{
    /// <summary>
    /// Save payload that adds the open flag to the base record. The constructor copies only
    /// UniqueId from the base data.
    /// </summary>
    public class StreetHouse1SofaSaveData : SaveData
    {
        public bool isOpen;

        public StreetHouse1SofaSaveData(SaveData baseData)
        {
            UniqueId = baseData.UniqueId;
        }
    }

    [SerializeField]
    private StreetSVGAnimator animation;
    [SerializeField]
    private ActionAreaAttach moveItemsToWhenUnfoldCouchLeft;
    [SerializeField]
    private ActionAreaAttach moveItemsToWhenUnfoldCouchRight;
    [SerializeField]
    private ActionAreaAttach[] moveItemsFromWhenUnfoldCouchLeft;
    [SerializeField]
    private ActionAreaAttach[] moveItemsFromWhenUnfoldCouchRight;
    [SerializeField]
    private ActionArea[] enabledAreasWhenFolded;
    [SerializeField]
    private ActionArea[] enabledAreasWhenUnfolded;
    [SerializeField]
    private ActionAreaAttach[] blockToggleWhenItemsAttachedTo;
    [SerializeField]
    private BoxCollider2D sofaAnimationCollider;

    private bool isOpen;

    public override void ApplySaveData(SaveData data)
    {
        // The as-cast yields null for any other SaveData type, so reading the field would then
        // throw.
        bool saveIsOpen = (data as StreetHouse1SofaSaveData).isOpen;
        if (isOpen != saveIsOpen)
        {
            ToggleSofa();
        }
    }

    public override SaveData GetSaveData()
    {
        var saveData = new StreetHouse1SofaSaveData(base.GetSaveData());
        saveData.isOpen = isOpen;
        return saveData;
    }

    public void ToggleSofa()
    {
        if (CanTriggerSofa())
        {
            // Items are moved while isOpen still holds the old value, and the move runs on both
            // folding and unfolding.
            MoveItemsToUnfoldArea();
            isOpen = !isOpen;
            // The direction is set from the new state before playing, so one animator serves both
            // opening and closing.
            animation.direction = isOpen;
            animation.Play();
            ToggleAreas();
            UpdateSofaAnimationCollider();
            LocalSceneManager.Instance.SoundPlayer.Play("Couch", transform);
        }
    }

    private bool CanTriggerSofa()
    {
        // A single item attached to any blocking area refuses the toggle. An empty array blocks
        // nothing.
        foreach (var blockToggleWhenItemsAttachedToArea in blockToggleWhenItemsAttachedTo)
        {
            if (blockToggleWhenItemsAttachedToArea.PossessedObjects.Count > 0)
            {
                return false;
            }
        }

        // Also refuses while the animation runs, so repeated taps cannot flip the state partway
        // through it.
        if (animation.isPlaying)
        {
            return false;
        }

        return true;
    }

    private void ToggleAreas()
    {
        // The two sets are switched in opposite ways: folded areas are enabled while closed, and
        // unfolded areas while open.
        foreach (var enabledArea in enabledAreasWhenFolded)
        {
            enabledArea.ToggleArea(!isOpen);
        }

        foreach (var enabledArea in enabledAreasWhenUnfolded)
        {
            enabledArea.ToggleArea(isOpen);
        }
    }

    private void UpdateSofaAnimationCollider()
    {
        // Open uses height 7 with a y offset of -2, so the collider spans local y from -5.5 to
        // 1.5. Closed uses height 5 with zero offset, spanning -2.5 to 2.5. Width and x offset are
        // kept in both cases.
        if (isOpen)
        {
            sofaAnimationCollider.size = new Vector2(sofaAnimationCollider.size.x, 7);
            sofaAnimationCollider.offset = new Vector2(sofaAnimationCollider.offset.x, -2f);
        }
        else
        {
            sofaAnimationCollider.size = new Vector2(sofaAnimationCollider.size.x, 5);
            sofaAnimationCollider.offset = Vector2.zero;
        }
    }

    private void MoveItemsToUnfoldArea()
    {
        // Each moved item gets its own random point inside the target area's collider bounds. The
        // point computed before the loop is always overwritten before it is used.
        var min = (Vector2)moveItemsToWhenUnfoldCouchLeft.AreaCollider.bounds.min;
        var max = (Vector2)moveItemsToWhenUnfoldCouchLeft.AreaCollider.bounds.max;
        var desiredPosition = new Vector2(UnityEngine.Random.Range(min.x, max.x), UnityEngine.Random.Range(min.y, max.y));
        foreach (var actionArea in moveItemsFromWhenUnfoldCouchLeft)
        {
            foreach (var item in actionArea.PossessedObjects)
            {
                var draggableItem = item.GetComponent<ItemDraggable>();
                if (draggableItem != null)
                {
                    // The item's action in its source area is interrupted before the target area's
                    // TriggerAction runs with tweening on and the random point.
                    actionArea.InterruptAction(draggableItem);
                    desiredPosition = new Vector2(UnityEngine.Random.Range(min.x, max.x), UnityEngine.Random.Range(min.y, max.y));
                    moveItemsToWhenUnfoldCouchLeft.TriggerAction(draggableItem, true, desiredPosition);
                }
            }
        }

        // The same procedure for the right side, with its own bounds and source areas.
        min = (Vector2)moveItemsToWhenUnfoldCouchRight.AreaCollider.bounds.min;
        max = (Vector2)moveItemsToWhenUnfoldCouchRight.AreaCollider.bounds.max;
        desiredPosition = new Vector2(UnityEngine.Random.Range(min.x, max.x), UnityEngine.Random.Range(min.y, max.y));
        foreach (var actionArea in moveItemsFromWhenUnfoldCouchRight)
        {
            foreach (var item in actionArea.PossessedObjects)
            {
                var draggableItem = item.GetComponent<ItemDraggable>();
                if (draggableItem != null)
                {
                    actionArea.InterruptAction(draggableItem);
                    desiredPosition = new Vector2(UnityEngine.Random.Range(min.x, max.x), UnityEngine.Random.Range(min.y, max.y));
                    moveItemsToWhenUnfoldCouchRight.TriggerAction(draggableItem, true, desiredPosition);
                }
            }
        }
    }
}
