/*
 * Animates the raccoon without reparenting it: only its sorting changes. It starts on the house's
 * layer at the house order plus 1. It walks to the door (0.3s), then the sidewalk (0.3s), then the
 * final point (0.6s), 1.2s in total, and jumps at the end. Default sorting is restored when it
 * leaves the door.
 */
using UnityEngine;
using DG.Tweening;

namespace DRATEREX.Town.Street
{
	public class StartSceneAnimatorRaccoon : StartSceneAnimator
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

			// Only the sorting is set here; the raccoon's parent is left unchanged.
			animal.SetSortingLayerAndRelativeSortingOrder(SortingLayer.GetLayerValueFromID(houseRenderer.sortingLayerID), houseRenderer.sortingOrder + 1);
		}

		public override void ShowFinalAnimationImmediately()
		{
			base.ShowFinalAnimationImmediately();

			animal.Jump();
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
			// Default sorting is restored as the second leg starts, right after the raccoon
			// reaches the door.
			animal.ApplyDefaultSortingSettings();

			TryKillTween(animatorTween);

			animatorTween = animal.transform.DOMove(sidewalkPoint.position, 0.3f)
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
			animal.Jump();
		}

		#endregion
	}
}
