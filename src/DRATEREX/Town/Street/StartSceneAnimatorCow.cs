/*
 * Animates the cow leaving its house. At start the cow is parented to the house renderer and drawn
 * one order above it. WalkToFinalPoint then chains three linear moves: to the door (0.3s), then to
 * the sidewalk (0.5s), then to the final point (0.6s), 1.4s in total, and the cow waves left at
 * the end. The cow is moved back under this object with default sorting as it leaves the door.
 * ShowFinalAnimationImmediately jumps to the waving, outside state.
 */
using UnityEngine;
using DG.Tweening;

namespace DRATEREX.Town.Street
{
	public class StartSceneAnimatorCow : StartSceneAnimator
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

			animal.WaveLeft();
			PlaceOutside();
		}

		#endregion

		#region Private methods

		private void PlaceInHouse()
		{
			animal.transform.parent = houseRenderer.transform;
			// The order is the house order plus 1, so the cow draws just in front of the house on
			// the house's layer; with house order 5 the cow gets 6.
			animal.SetSortingLayerAndRelativeSortingOrder(SortingLayer.GetLayerValueFromID(houseRenderer.sortingLayerID), houseRenderer.sortingOrder + 1);
		}

		private void PlaceOutside()
		{		
			// Setting transform.parent keeps the world position, so the cow does not jump when it
			// is reparented.
			animal.transform.parent = this.transform;
			animal.ApplyDefaultSortingSettings();
		}

		#endregion
		
		#region Tween related methods

		public void WalkToFinalPoint()
		{
			TryKillTween(animatorTween);

			animatorTween = animal.transform.DOMove(houseDoorPoint.position, 0.3f)
												.SetEase(Ease.Linear)
												.OnComplete(WalkToSidewalkPoint);

			animal.Walk();
		}

		private void WalkToSidewalkPoint()
		{
			// The cow is reparented at the start of the second leg, once it has reached the door.
			PlaceOutside();

			// Inside OnComplete this kills the tween that has just finished, before the next leg
			// is stored in the same field.
			TryKillTween(animatorTween);

			animatorTween = animal.transform.DOMove(sidewalkPoint.position, 0.5f)
												.SetEase(Ease.Linear)
												.OnComplete(FinishWalking);
		}

		private void FinishWalking()
		{
			TryKillTween(animatorTween);

			animatorTween = animal.transform.DOMove(finalPoint.position, 0.6f)
												.SetEase(Ease.Linear)
												.OnComplete(OnWalkComplete);
		}

		private void OnWalkComplete()
		{
			animal.WaveLeft();
		}

		#endregion
	}
}
