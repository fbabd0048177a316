/*
 * Area that reacts to hovering items but never accepts one: both the size and type filters must
 * pass, unless the id filter matches, which is enough by itself.
 */
using DG.Tweening;
using EasyEditor;
using UnityEngine;

public class ActionAreaAttachHover: ActionAreaAttach
{
    public override bool CanItemTriggerHooverArea(ItemDraggable item)
    {
        bool acceptedBySize = !IsFilteredBySize() || IsItemSizeAccepted(item.Size);
        bool acceptedByType = !IsFilteredByItemType() || IsItemTypeAccepted(item);
        bool acceptedById = IsFilteredByItemId() && IsItemIdAccepted(item);

        return (acceptedBySize && acceptedByType) || acceptedById;
    }

    public override bool CanItemTriggerArea(ItemDraggable item, bool ignoreActiveStatus = false)
    {
        return false;
    }
}
