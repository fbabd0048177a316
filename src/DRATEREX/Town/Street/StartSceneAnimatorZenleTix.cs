/*
 * Animates the character that starts hidden, using the inherited show and hide helpers.
 * WalkToFinalPoint makes one 2s linear move to the final point, after which it waves with both
 * hands. ShowFinalAnimationImmediately instead shows it waving right.
 */
using UnityEngine;
using DG.Tweening;

namespace DRATEREX.Town.Street
{
	public class StartSceneAnimatorZenleTix : StartSceneAnimator
	{
		public override void Initialize()
		{
			base.Initialize();

			HideAnimal();
		}

		public override void ShowFinalAnimationImmediately()
		{
			base.ShowFinalAnimationImmediately();

			animal.WaveRight();

			ShowAnimal();
		}

		public void WalkToFinalPoint()
		{
			TryKillTween(animatorTween);

			// This only moves and animates the character; its visibility is not changed here.
			animatorTween = animal.transform.DOMove(finalPoint.position, 2f)
												.SetEase(Ease.Linear)
												.OnComplete(OnWalkComplete);

			animal.Walk();
		}
		
		private void OnWalkComplete()
		{
			animal.WaveBothHands();
		}
	}
}
