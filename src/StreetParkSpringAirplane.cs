/*
 * A spring rider that also spins its propeller while ridden, using the start and stop hooks of the
 * base spring.
 */
using DG.Tweening;
using UnityEngine;

public class StreetParkSpringAirplane : StreetParkSpring
{
	private Sequence airscrewSequence;
	[SerializeField]
	private Transform airscrewTransform;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		TryToKillSequence(airscrewSequence);
	}

	protected override void DoStartSpringAction()
	{
		PlayAirscrewSequence();
	}

	protected override void DoStopSpringAction()
	{
		StopAirscrewSequence();
	}

	private void PlayAirscrewSequence()
	{
		airscrewTransform.localRotation = Quaternion.identity;
		TryToKillSequence(airscrewSequence);
		airscrewSequence = DOTween.Sequence();
		// FastBeyond360 makes the target a full turn instead of no change, so each 0.6 s linear
		// pass spins once and the infinite loops keep it turning.
		Tweener airscrewRotate = airscrewTransform.DOLocalRotate(new Vector3(0f, 0f, 360f), 0.6f, RotateMode.FastBeyond360).SetEase(Ease.Linear);
		airscrewSequence.Append(airscrewRotate);
		airscrewSequence.SetLoops(-1);
	}

	private void StopAirscrewSequence()
	{
		TryToKillSequence(airscrewSequence);
		airscrewSequence = DOTween.Sequence();
		// Turns back to zero over 2 s from the current angle, overshooting slightly because of the
		// InOutBack ease.
		Tweener airscrewReset = airscrewTransform.DOLocalRotate(Vector3.zero, 2f).SetEase(Ease.InOutBack);
		airscrewSequence.Append(airscrewReset);
	}
}
