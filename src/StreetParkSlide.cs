/*
 * Runs a slide ride over two owned areas: index 0 is the slot an item sits in at the top, and
 * index 1 is the link area it lands in afterwards. When an item settles in the slot, a tween
 * sequence tilts it and slides it down. A jump tween then lands it at a random point inside the
 * link's collider bounds, after which the item is released from the slot and handed to the link.
 * slideSequence holds whichever of the two tweens is current, so detach and destroy can kill it.
 */
using DG.Tweening;
using ZenvoRix;
using UnityEngine;
using DRATEREX.Town.Street;

public class StreetParkSlide : StreetParkPlayingDevice
{
	[SerializeField]
	private Transform slideEndPoint;
	[SerializeField]
	private Transform slideExitPoint;
	[SerializeField]
	private Transform slideItemEndPoint;
	[SerializeField]
	private Transform slideItemExitPoint;

	private Vector3 slideEndPosition;
	private Vector3 slideExitPosition;
	private Vector3 slideItemEndPosition;
	private Vector3 slideItemExitPosition;

	private ActionAreaAttachSlot slideSlot;
	private ActionAreaLink slideLink;

	private Sequence slideSequence;

	public override void Initialize()
	{
		base.Initialize();
		slideSlot = (ActionAreaAttachSlot)ownedAreas[0];
		slideLink = (ActionAreaLink)ownedAreas[1];
		// World positions are captured once here, so later moves of the point transforms do not
		// change the path.
		slideEndPosition = slideEndPoint.position;
		slideExitPosition = slideExitPoint.position;
		slideItemEndPosition = slideItemEndPoint.position;
		slideItemExitPosition = slideItemExitPoint.position;
	}

	private void OnDestroy()
	{
		TryKillSlideSequence();
	}

	protected override void OnItemInPositionInOwnedArea(ActionAreaAttach area, ItemDraggable item)
	{
		base.OnItemInPositionInOwnedArea(area, item);

		if (AssertAreaIsSlideSlot(area))
		{
			StartSlideSequence(item);
			LocalSceneManager.Instance.SoundPlayer.Play("Slide", transform);
		}
	}

	protected override void OnItemDetachedFromOwnedArea(ActionAreaAttach area, ItemDraggable item)
	{
		base.OnItemDetachedFromOwnedArea(area, item);
		// The slide sound is stopped when an item detaches from either owned area, but the tween
		// is only killed for the slot.
		LocalSceneManager.Instance.SoundPlayer.Stop("Slide");

		if (AssertAreaIsSlideSlot(area))
		{
			TryKillSlideSequence();
		}
	}

	private bool AssertAreaIsSlideSlot(ActionAreaAttach area)
	{
		return slideSlot == area;
	}

	private void StartSlideSequence(ItemDraggable item)
	{
		TryKillSlideSequence();
		slideSequence = DOTween.Sequence();
		Transform itemTransform = item.transform;
		Tweener startRotateTween = itemTransform.DORotate(new Vector3(0f, 0f, 20f), 0.6f).SetEase(Ease.OutQuad);
		bool isAnimal = item.Size == ItemDraggableSize.Animal;
		Vector3 slideEnd = isAnimal ? slideEndPosition : slideItemEndPosition;
		Vector3 exitEnd = isAnimal ? slideExitPosition : slideItemExitPosition;
		// Both move targets are built from the item's position at the moment the sequence is
		// created, using the end or exit point's x and y.
		Tweener slideDownPosTween = itemTransform.DOMove(itemTransform.position.CopyChangeXY(slideEnd.x, slideEnd.y), 1f).SetEase(Ease.InQuad);
		Tweener finishRotateTween = itemTransform.DORotate(Vector3.zero, 0.3f).SetEase(Ease.OutQuad);
		Tweener slideExitTween = itemTransform.DOMove(itemTransform.position.CopyChangeXY(exitEnd.x, exitEnd.y), 0.3f).SetEase(Ease.InOutQuad);
		// Timeline: the tilt to 20 degrees (0.6 s) runs alongside the 1 s slide down, then the
		// straightening (0.3 s) runs alongside the move to the exit, so the ride lasts 1.3 s
		// before the jump.
		slideSequence.Append(startRotateTween);
		slideSequence.Join(slideDownPosTween);
		slideSequence.Append(finishRotateTween);
		slideSequence.Join(slideExitTween);
		slideSequence.OnComplete(delegate ()
		{
			StartJumpOutSequence(item);
		});
	}

	private void StartJumpOutSequence(ItemDraggable item)
	{
		if (item is Animal)
		{
			((Animal)item).AnimalLimpManager.SetPose(AnimalLimpManager.AnimalPose.Normal);
		}

		TryKillSlideSequence();
		Transform itemTransform = item.transform;
		Vector3 slideLinkJumpEnd = GetRandomPositionInSlideLink();
		// The random point is a Vector2, so its z is 0 until it is replaced with the item's own
		// depth.
		slideLinkJumpEnd.z = itemTransform.position.z;
		slideSequence = itemTransform.DOJump(slideLinkJumpEnd, 3f, 0, 0.6f);
		slideSequence.OnComplete(delegate ()
		{
			OnJumpOutSequenceComplete(item);
		});
	}

	private void OnJumpOutSequenceComplete(ItemDraggable item)
	{
		// The item is released from the slot before the link takes it, without a tween since the
		// jump has already placed it.
		slideSlot.InterruptAction(item);
		slideLink.TriggerAction(item, false);
	}

	private Vector2 GetRandomPositionInSlideLink()
	{
		Vector2 low = slideLink.AreaCollider.bounds.min;
		Vector2 high = slideLink.AreaCollider.bounds.max;
		return new Vector2(Random.Range(low.x, high.x), Random.Range(low.y, high.y));
	}

	private void TryKillSlideSequence()
	{
		if (slideSequence != null && slideSequence.IsActive())
		{
			slideSequence.Kill();
		}
	}
}
