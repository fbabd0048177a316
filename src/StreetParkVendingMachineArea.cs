/*
 * Holds items inside a vending machine: accepted items are hidden and placed on the position
 * points by list index. DropItem tweens the first held item to the exit point and hands it to a
 * target area. Capacity equals the number of position points.
 */
using DG.Tweening;
using UnityEngine;

public class StreetParkVendingMachineArea : ActionAreaAttach
{
	[SerializeField]
	private float duration;
	[SerializeField]
	private ActionAreaAttach targetActionArea;
	[SerializeField]
	private Transform exitPoint;
	[SerializeField]
	private Transform[] positionPoints;
	[SerializeField]
	private EffectController cloudEffect;

	private bool isTweening;

	public override void Initialize()
	{
		base.Initialize();
		// Items already held when the scene finishes setting up are moved to their points at that
		// moment.
		LocalSceneManager.Instance.OnSceneInitialized += ArrangItems;
	}

	// 設定位置
	private void ArrangItems()
	{
		for (int i = 0; i < possessedObjects.Count; i++)
		{
			ItemDraggable possessedObject = possessedObjects[i] as ItemDraggable;
			possessedObject.transform.position = positionPoints[i].position;
		}
	}

	// 掉落到 target area
	public void DropItem()
	{
		if (isTweening || PossessedObjects.Count < 1)
		{
			return;
		}

		LocalSceneManager.Instance.SoundPlayer.Play("VendingMachine", transform);

		if (cloudEffect != null)
		{
			// The cloud ends 0.2 s before the drop does; for example, a 1 s duration plays it for
			// 0.8 s.
			cloudEffect.Play(duration - 0.2f);
		}
		
		isTweening = true;
		ItemDraggable item = possessedObjects[0] as ItemDraggable;
		item.transform.DOMove(exitPoint.position, duration).OnComplete(delegate () {
			
			// Tweening 結束
			isTweening = false;
			item.ToggleObject(true);
			
			// If the target refuses the item, it stays held here and visible at the exit point.
			if (targetActionArea.CanItemTriggerArea(item, false))
			{
				InterruptAction(item);
				targetActionArea.TriggerAction(item, true);
			}
		});
	}

	public override bool TriggerAction(ItemDraggable item, bool useTween = true, Vector2? desiredPosition = null)
	{
		if (possessedObjects.Count >= positionPoints.Length)
		{
			return false;
		}
		return base.TriggerAction(item, useTween, desiredPosition);
	}

	protected override void OnItemPositioned(ItemDraggable itemDraggable)
	{
		base.OnItemPositioned(itemDraggable);
		ArrangItems();
		itemDraggable.ToggleObject(false);
	}
}
