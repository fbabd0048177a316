/*
 * Slot that picks its attach point by item size: the first settings entry whose size flags cover
 * the item's size wins, and otherwise the slot's default attach point is used. Placement otherwise
 * mirrors the single slot, except that instant placement resets neither local z nor scale.
 */
using System;
using System.Collections.Generic;
using ZenvoRix;
using EasyEditor;
using UnityEngine;

public class ActionAreaAttachSlotMultiPoint : ActionAreaAttachSlot
{
    [Serializable]
    private class ActionAreaAttachSlotMultiPointSettings
    {
        [SerializeField, EnumFlag] protected ItemDraggableSize acceptedItemSizes;
        [SerializeField] protected Transform slotAttachPoint;

        public Transform SlotAttachPoint
        { 
            get
            {
                return slotAttachPoint;
            }
        }

        public bool IsItemSizeAccepted(ItemDraggableSize itemSize)
        {
            // Every flag in itemSize must be accepted: accepted flags A|B take an item of size A
            // but not one of size A|C.
            return (acceptedItemSizes & itemSize) == itemSize;
        }
    }

    [SerializeField, Inspector(group = "General Settings")] private List<ActionAreaAttachSlotMultiPointSettings> attachPointSettings = new List<ActionAreaAttachSlotMultiPointSettings>();

    protected virtual Transform GetSlotAttachPoint(ItemDraggable item)
    {
        Transform trans = null;
        foreach(var setting in attachPointSettings)
        {
            if(setting.IsItemSizeAccepted(item.Size))
            {
                trans = setting.SlotAttachPoint;
                break;
            }
        }

        // A matching entry with no transform assigned also falls back to the default attach point.
        trans =  trans == null ? slotAttachPoint : trans;
        return trans;
    }

    protected override void PositionItem(ItemDraggable itemDraggable, bool useTween, Vector2? desiredPosition = null)
    {
        Transform itemTransform = itemDraggable.transform;
        itemTransform.parent = itemParent == null ? transform : itemParent;
        itemTransform.localPosition = itemTransform.localPosition.CopyChangeZ(0);

        Vector2 targetPosition = GetSlotAttachPoint(itemDraggable).position;
        targetPosition += GetAnimalTargetPositionOffset(itemDraggable);

        if (useTween)
        {
            StartPositionItemSequence(itemDraggable, targetPosition);
        }
        else
        {
            itemTransform.position = targetPosition;
            itemTransform.localEulerAngles = itemDraggable.GetRotationByType(itemRotationType);

            OnItemPositioned(itemDraggable);   
        }

        SortInArea(itemDraggable, targetPosition);
    }
}
