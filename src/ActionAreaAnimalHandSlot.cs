/*
 * Turns an attach slot into an animal's hand that always accepts a new item. The item already
 * held, the first entry of possessedObjects, is interrupted, shrunk and told to attach elsewhere,
 * and the new item is placed at its own attach offset for this hand side.
 */
using UnityEngine;
using DG.Tweening;

public class ActionAreaAnimalHandSlot : ActionAreaAttachSlot
{
	#region Inspector
	[SerializeField]
	private AnimalHandSide	handSide;
	#endregion

	public AnimalHandSide HandSide
	{
		get { return handSide; }
	}

	/// <summary>
	/// Lets go of the held item: it shrinks and looks for another place, not another hand.
	/// </summary>
	public void RedirectCurrentItem(ItemDraggable item)
	{
		InterruptAction(item);
		ItemTweener.ScaleDownItemDraggable(item, null);
		item.TryToAttach(false);
	}

	/// <summary>
	/// Reporting the slot as never taken keeps an occupied hand open to the next item.
	/// </summary>
	public override bool IsSlotTaken()
	{
		return false;
	}

	protected override void OnActionTriggered(ItemDraggable itemDraggable)
	{
		if (possessedObjects.Count > 0)
		{
			ItemDraggable	existingItemDraggable = possessedObjects[0] as ItemDraggable;

			InterruptAction(existingItemDraggable);
			ItemTweener.ScaleDownItemDraggable(existingItemDraggable, null);
			existingItemDraggable.TryToAttach(false);
		}
		base.OnActionTriggered(itemDraggable);
	}

	protected override void PositionItem(ItemDraggable itemDraggable, bool useTween, Vector2? desiredPosition = null)
	{
		Transform	itemTransform = itemDraggable.transform;
        if (itemParent == null)
        {
            itemTransform.parent = transform;
        }
        else
        {
            itemTransform.parent = itemParent;
        }
        // Stops tweens whose target is the item, without completing them, before its transform is
        // changed.
        itemDraggable.DOKill(false);
		itemTransform.localPosition = itemTransform.localPosition.CopyChangeZ(0f);      // 0.2913 reset Z position
		// The attach offset is read while the item has its target rotation; the tween path then
		// restores the old rotation so the rotate tween in StartPositionItemSequence starts from
		// there.
		Vector3	localRotation = itemTransform.localEulerAngles;
		itemTransform.localEulerAngles = itemDraggable.GetRotationByType(itemRotationType);
		Vector3	targetPosition = itemDraggable.GetAnimalAttachOffset(handSide);

		if (useTween)
		{
			itemTransform.localEulerAngles = localRotation;
			StartPositionItemSequence(itemDraggable, targetPosition);
		}
		else
		{
			itemTransform.position = targetPosition;
			itemTransform.localPosition = itemTransform.localPosition.CopyChangeZ(0f);  // 0.2913 reset Z position
			itemTransform.localScale = Vector3.one;
			OnItemPositioned(itemDraggable);
		}
		SortInArea(itemDraggable, targetPosition);
	}
}
