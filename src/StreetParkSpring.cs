/*
 * Plays a spring rider. When an item settles in the seat area, the seat bobs down and the spring
 * squashes in an endless yoyo loop with a sound. On detach, both spring back with an elastic ease
 * and the sound stops. DoStartSpringAction and DoStopSpringAction are empty hooks that subclasses
 * override to animate extra parts at the same time.
 */
using DG.Tweening;
using UnityEngine;
using DRATEREX.Town.Street;

public class StreetParkSpring : StreetParkPlayingDevice
{
	[SerializeField]
	private ActionAreaAttachSlot seatSlot;
	private Sequence springSequence;
	[SerializeField]
	private Transform seatTransform;
	[SerializeField]
	private Transform springTransform;
	private float springScaleMinY = 0.6f;
	private float seatPositionMinY;
	private Vector3 seatDefaultPosition;
	private int soundID;
	private bool onDestroy;

	public override void Initialize()
	{
		base.Initialize();
		// The seat slot is taken from the first owned area, replacing whatever was assigned in the
		// inspector.
		seatSlot = (ActionAreaAttachSlot)ownedAreas[0];
		seatDefaultPosition = seatTransform.localPosition;
		seatPositionMinY = CalculateSeatPositionMinY();
	}

	private float CalculateSeatPositionMinY()
	{
		// The lowest seat height is the rest height minus half the spring renderer's bounds
		// height; for example, rest y 1.5 with extents 0.4 gives 1.1.
		return seatDefaultPosition.y - springTransform.GetComponent<Renderer>().bounds.extents.y;
	}

	protected virtual void OnDestroy()
	{
		TryToKillSequence(springSequence);
		onDestroy = true;
	}

	protected override void OnItemInPositionInOwnedArea(ActionAreaAttach area, ItemDraggable item)
	{
		base.OnItemInPositionInOwnedArea(area, item);

		if (area == seatSlot)
		{
			PlaySpringSequence();
			soundID = LocalSceneManager.Instance.SoundPlayer.Play("SpringRider", transform);
			DoStartSpringAction();
		}
	}

	protected override void OnItemDetachedFromOwnedArea(ActionAreaAttach area, ItemDraggable item)
	{
		base.OnItemDetachedFromOwnedArea(area, item);

		if (!onDestroy && area == seatSlot)
		{
			StopSpringSequence();
			LocalSceneManager.Instance.SoundPlayer.Stop(soundID);
			DoStopSpringAction();
		}
	}

	private void PlaySpringSequence()
	{
		// Resets the seat and spring first so each loop starts from the rest pose, even if a
		// spring-back tween was still running.
		seatTransform.localPosition = seatDefaultPosition;
		springTransform.localScale = Vector3.one;
		TryToKillSequence(springSequence);
		springSequence = DOTween.Sequence();
		Tweener seatMoveDown = seatTransform.DOLocalMoveY(seatPositionMinY, 0.344f).SetEase(Ease.InOutQuad);
		Tweener springScaleDown = springTransform.DOScaleY(springScaleMinY, 0.344f).SetEase(Ease.InOutQuad);
		springSequence.Append(seatMoveDown);
		springSequence.Join(springScaleDown);
		// Yoyo with -1 loops plays the 0.344 s squash forward and back until the sequence is
		// killed.
		springSequence.SetLoops(-1, LoopType.Yoyo);
	}

	private void StopSpringSequence()
	{
		TryToKillSequence(springSequence);
		springSequence = DOTween.Sequence();
		// Starts from wherever the loop left the seat and spring, and settles over 2 s.
		Tweener seatMoveUp = seatTransform.DOLocalMoveY(seatDefaultPosition.y, 2f).SetEase(Ease.OutElastic);
		Tweener springScaleUp = springTransform.DOScaleY(1f, 2f).SetEase(Ease.OutElastic);
		springSequence.Append(seatMoveUp);
		springSequence.Join(springScaleUp);
	}

	protected virtual void DoStartSpringAction() { }
	protected virtual void DoStopSpringAction() { }

	protected void TryToKillSequence(Sequence sequence)
	{
		if (sequence != null && sequence.IsActive())
		{
			sequence.Kill();
		}
	}
}
