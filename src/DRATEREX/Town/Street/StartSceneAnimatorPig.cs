/*
 * Animates the pig out of its house in three linear legs: to the door (1s), to the sidewalk
 * (0.6s), then to the final point (0.6s), 2.2s in total, ending with a jump. The pig starts
 * parented under the house renderer, sorted one order above it. It is reparented under this object
 * with default sorting only when the last leg begins, later than the cow.
 */
using UnityEngine;
using DG.Tweening;

namespace DRATEREX.Town.Street
{
	public class StartSceneAnimatorPig : StartSceneAnimator
	{
		#region Fields

		[SerializeField]
		private Transform houseDoorPoint;
		[SerializeField]
		private Transform sidewalkPoint;

		[SerializeField]
		private Renderer houseRenderer;

		#endregion

		#region Public methods

		public override void Initialize()
		{
			base.Initialize();

			PlaceInHouse();
		}

		public override void ShowFinalAnimationImmediately()
		{
			base.ShowFinalAnimationImmediately();

			// The immediate final state jumps and places the pig outside, matching the end of the
			// walk.
			animal.Jump();
			PlaceOutside();
		}

		#endregion

		#region Private methods

		private void PlaceInHouse()
		{
			animal.transform.parent = houseRenderer.transform;
			// House order plus 1 keeps the pig drawn in front of the house while it is still
			// inside.
			animal.SetSortingLayerAndRelativeSortingOrder(SortingLayer.GetLayerValueFromID(houseRenderer.sortingLayerID), houseRenderer.sortingOrder + 1);
		}

		private void PlaceOutside()
		{		
			animal.transform.parent = this.transform;
			animal.ApplyDefaultSortingSettings();
		}

		#endregion

		#region Tween related methods

		public void WalkToFinalPoint()
		{
			TryKillTween(animatorTween);

			animatorTween = animal.transform.DOMove(houseDoorPoint.position, 1f)
												.SetEase(Ease.Linear)
												.OnComplete(WalkToSidewalkPoint);

			animal.Walk();
		}

		private void WalkToSidewalkPoint()
		{
			TryKillTween(animatorTween);

			animatorTween = animal.transform.DOMove(sidewalkPoint.position, 0.6f)
												.SetEase(Ease.Linear)
												.OnComplete(FinishWalking);
		}

		private void FinishWalking()
		{
			// The pig is reparented when the sidewalk leg completes; its world position is kept,
			// so there is no visible jump.
			PlaceOutside();

			TryKillTween(animatorTween);

			animatorTween = animal.transform.DOMove(finalPoint.position, 0.6f)
												.SetEase(Ease.Linear)
												.OnComplete(OnWalkComplete);
		}

		private void OnWalkComplete()
		{
			animal.Jump();
		}		

		#endregion
	}
}
