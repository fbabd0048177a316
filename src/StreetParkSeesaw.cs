/*
 * Animates a two-seat seesaw from the events of its owned attach areas, with the left seat at
 * index 0 and the right seat at index 1. Once both seats hold items, the body swings in an endless
 * loop in which each finished tilt starts the opposite one. Otherwise the body drops with a bounce
 * toward the occupied side. RotateBody is the one place that builds the DOTween sequence for the
 * body and both seats, and bodyRotateSequence together with isToLeft records the tilt in progress.
 */
using DG.Tweening;
using UnityEngine;
using DRATEREX.Town.Street;

public class StreetParkSeesaw : StreetParkPlayingDevice
{
	[SerializeField]
	private Transform seesawBody;
	private float bodyMaxAngle = 12f;
	private float bodyRotationTime = 0.75f;
	private float bodyDropTime = 1.5f;
	private ActionAreaAttachSlot seatLeft;
	private ActionAreaAttachSlot seatRight;
	private Sequence bodyRotateSequence;
	private bool isToLeft;
	/// <summary>
	/// Set on destroy so detach callbacks that arrive afterwards do not start a drop tween on this
	/// object.
	/// </summary>
	private bool onDestroy;

	public override void Initialize()
	{
		base.Initialize();
		seatLeft = (ActionAreaAttachSlot)ownedAreas[0];
		seatRight = (ActionAreaAttachSlot)ownedAreas[1];
	}

	private void OnDestroy()
	{
		TryToKillBodyRotateSequence();
		onDestroy = true;
	}

	private bool AssertBothSeatsTaken()
	{
		return seatLeft.IsSlotTaken() && seatRight.IsSlotTaken();
	}

	private bool AssertSeatLeft(ActionAreaAttach area)
	{
		return seatLeft == area;
	}

	protected override void OnItemAttachedToOwnedArea(ActionAreaAttach area, ItemDraggable item)
	{
		base.OnItemAttachedToOwnedArea(area, item);
		// The swing starts toward the seat that was just filled; for example, filling the left
		// seat last tilts the body left first.
		bool left = AssertSeatLeft(area);

		if (AssertBothSeatsTaken())
		{
			if (left)
			{
				RotateFromRightToLeft();
			}
			else
			{
				RotateFromLeftToRight();
			}
		}
	}

	protected override void OnItemInPositionInOwnedArea(ActionAreaAttach area, ItemDraggable item)
	{
		base.OnItemInPositionInOwnedArea(area, item);

		if (!AssertBothSeatsTaken())
		{
			// With only one seat taken, the body drops toward the seat whose item just settled.
			DropRotateBody(AssertSeatLeft(area));
		}
	}

	protected override void OnItemDetachedFromOwnedArea(ActionAreaAttach area, ItemDraggable item)
	{
		base.OnItemDetachedFromOwnedArea(area, item);

		if (!onDestroy)
		{
			// Drops toward the seat opposite the one that was emptied.
			DropRotateBody(!AssertSeatLeft(area));
		}
	}

	private void RotateFromLeftToRight()
	{
		RotateBodyInLoop(false, RotateFromRightToLeft);
	}

	private void RotateFromRightToLeft()
	{
		RotateBodyInLoop(true, RotateFromLeftToRight);
	}

	private void RotateBodyInLoop(bool toLeft, TweenCallback rotateCallback)
	{
		RotateBody(toLeft, rotateCallback, bodyRotationTime, Ease.InOutSine);
	}

	private void DropRotateBody(bool toLeft)
	{
		if (toLeft)
		{
			DropRotateBodyToLeft();
		}
		else
		{
			DropRotateBodyToRight();
		}
	}

	private void DropRotateBodyToLeft()
	{
		RotateBody(true, null, bodyDropTime, Ease.OutBounce);
	}

	private void DropRotateBodyToRight()
	{
		RotateBody(false, null, bodyDropTime, Ease.OutBounce);
	}

	private void RotateBody(bool toLeft, TweenCallback rotateCallback, float rotationTime, Ease rotationEase)
	{
		// A tween already heading the same way is kept and only its completion callback is
		// replaced; the drops pass null here, which ends a running loop after the current swing.
		if (bodyRotateSequence != null && bodyRotateSequence.IsPlaying() && isToLeft == toLeft)
		{
			bodyRotateSequence.OnComplete(rotateCallback);
			return;
		}

		isToLeft = toLeft;
		TryToKillBodyRotateSequence();
		float desiredAngle = !toLeft ? -bodyMaxAngle : bodyMaxAngle;
		// Maps the target into the 0–360 range used by localEulerAngles: 12 stays 12 and -12
		// becomes 348, so a body already resting at 348 differs by under 2 degrees and plays no
		// sound.
		float correctedDesiredAngle = desiredAngle > 0f ? desiredAngle : (360f + desiredAngle);
		float correctedCurrentAngle = seesawBody.localEulerAngles.z;
		bool playSound = Mathf.Abs(correctedCurrentAngle - correctedDesiredAngle) > 2f;

		if (playSound)
		{
			LocalSceneManager.Instance.SoundPlayer.Play(!toLeft ? "Seesaw2" : "Seesaw1", transform);
		}

		Tweener seesawBodyRotate = seesawBody.DOLocalRotate(new Vector3(0f, 0f, desiredAngle), rotationTime).SetEase(rotationEase);
		// Each seat turns by the opposite of the body's angle, with the same time and ease, and is
		// joined to the sequence so all three tweens run together.
		Tweener seatLeftRotate = seatLeft.transform.DOLocalRotate(new Vector3(0f, 0f, -desiredAngle), rotationTime).SetEase(rotationEase);
		Tweener seatRightRotate = seatRight.transform.DOLocalRotate(new Vector3(0f, 0f, -desiredAngle), rotationTime).SetEase(rotationEase);
		bodyRotateSequence = DOTween.Sequence();
		bodyRotateSequence.Append(seesawBodyRotate);
		bodyRotateSequence.Join(seatLeftRotate);
		bodyRotateSequence.Join(seatRightRotate);

		if (rotateCallback != null)
		{
			bodyRotateSequence.OnComplete(rotateCallback);
		}
	}

	private void TryToKillBodyRotateSequence()
	{
		if (bodyRotateSequence != null && bodyRotateSequence.IsActive())
		{
			bodyRotateSequence.Kill();
		}
	}
}
