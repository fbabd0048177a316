/*
 * Ends the hoopa's start-scene animation by playing its basketball-up pose.
 */
using UnityEngine;
using DG.Tweening;

namespace DRATEREX.Town.Street
{
	public class StartSceneAnimatorHoopa : StartSceneAnimator
	{
		public override void ShowFinalAnimationImmediately()
		{
			base.ShowFinalAnimationImmediately();

			animal.PlayBasketballUp();
		}
	}
}
