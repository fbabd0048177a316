/*
 * Attach area holding a single item: it refuses new items once anything is possessed, and items it
 * cannot take are handed to a fallback area. Items are reparented to itemParent or to the area
 * itself, then moved to the attach point plus an animal-specific offset. The move is either a
 * tracked tween that also rotates the item and plays the attach sound, or an instant placement. A
 * detach sound plays on interruption, and a chair sound plays on positioning when the area's pose
 * is Sit.
 */
using DG.Tweening;
using ZenvoRix;
using EasyEditor;
using Stores;
using UnityEngine;

public class ActionAreaAttachSlot: ActionAreaAttach
{
    [SerializeField, Inspector(group = "General Settings")] protected Transform slotAttachPoint;
    [SerializeField] protected Transform itemParent;
    [SerializeField] private string attachSound;
    [SerializeField] private string dettachSound;

    public override void Initialize()
    {
        base.Initialize();

        if (slotAttachPoint == null)
        {
            slotAttachPoint = transform;
        }
    }

    public virtual bool IsSlotTaken()
    {
        return possessedObjects.Count > 0;
    }

    public override bool TriggerAction(ItemDraggable item, bool useTween = false, Vector2? desiredPosition = null)
    {
        // This base check skips IsSlotTaken, so an occupied slot still accepts through its own
        // TriggerAction; only items that fail the base rules go to the fallback.
        if (base.CanItemTriggerArea(item))
        {
            return base.TriggerAction(item, useTween, desiredPosition);
        }

        // Without a fallback area the item is refused.
        return fallbackArea != null && fallbackArea.TriggerAction(item, useTween, desiredPosition);
    }

    public override bool CanItemTriggerArea(ItemDraggable item, bool ignoreActiveStatus = false)
    {
        return base.CanItemTriggerArea(item, ignoreActiveStatus) && !IsSlotTaken();
    }

    protected override void PositionItem(ItemDraggable itemDraggable, bool useTween, Vector2? desiredPosition = null)
    {
        Transform itemTransform = itemDraggable.transform;
        itemTransform.parent = itemParent == null ? transform : itemParent;
        // Zeroing local z keeps the item on the parent's depth plane.
        itemTransform.localPosition = itemTransform.localPosition.CopyChangeZ(0);

        Vector2 targetPosition = slotAttachPoint.position;
        targetPosition += GetAnimalTargetPositionOffset(itemDraggable);

        if (useTween)
        {
            StartPositionItemSequence(itemDraggable, targetPosition);
        }
        else
        {
            itemTransform.position = targetPosition;
            // The world target carries no depth, so local z is zeroed again after the world
            // position is set.
            itemTransform.localPosition = new Vector3(itemTransform.localPosition.x, itemTransform.localPosition.y, 0);
            itemTransform.localEulerAngles = itemDraggable.GetRotationByType(itemRotationType);
            itemTransform.localScale = Vector3.one;

            OnItemPositioned(itemDraggable);
        }

        SortInArea(itemDraggable, targetPosition);
    }

    protected override void StartPositionItemSequence(ItemDraggable itemDraggable, Vector2 targetPosition)
    {
        // The tween runs in local space, so the world target is converted using the new parent.
        Vector2 localPosition = itemDraggable.transform.parent.InverseTransformPoint(targetPosition);

        Sequence positionSequence = ItemTweener.MoveItemDraggable(itemDraggable, localPosition, isItemTransitionSmooth, OnItemPositioned);
        positionSequence.Join(itemDraggable.transform.DOLocalRotate(itemDraggable.GetRotationByType(itemRotationType), 0.5f));

        // Registered so the item's placement sequence is tracked by the area.
        itemDraggableSequences.Add(itemDraggable, positionSequence);

        // An empty attachSound plays nothing.
        if (attachSound.Length > 0)
        {
            LocalSceneManager.Instance.SoundPlayer.Play(attachSound, transform);
        }
    }

    protected override void OnActionInterrupted(ItemDraggable itemDraggable)
    {
        base.OnActionInterrupted(itemDraggable);

        if (!string.IsNullOrEmpty(dettachSound))
        {
            LocalSceneManager.Instance.SoundPlayer.Play(dettachSound, transform);
        }
    }

    protected override void OnItemPositioned(ItemDraggable itemDraggable)
    {
        base.OnItemPositioned(itemDraggable);

        if (animalPose == AnimalLimpManager.AnimalPose.Sit)
        {
            ItemSoundManager.Instance.PlayCustomItemSound("ChairSound2", transform);
        }
    }
}
