/*
 * Animates the monkey, which stays parented to its house renderer and sorted just in front of it
 * the whole time. It walks linearly to the final point in 1.2s and then waves right. The immediate
 * final state also only waves and does not change the parenting or the sorting.
 */
using UnityEngine;
using DG.Tweening;

namespace DRATEREX.Town.Street
{
	public class StartSceneAnimatorMonkey : StartSceneAnimator
	{
		#region Fields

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

			animal.WaveRight();
		}

		#endregion

		#region Private methods

		private void PlaceInHouse()
		{
			animal.transform.parent = houseRenderer.transform;
			// The monkey is sorted on the house's layer at the house order plus 1, so it draws in
			// front of the house.
			animal.SetSortingLayerAndRelativeSortingOrder(SortingLayer.GetLayerValueFromID(houseRenderer.sortingLayerID), houseRenderer.sortingOrder + 1);
		}

		#endregion

		#region Tween related methods

		public void WalkToFinalPoint()
		{
			TryKillTween(animatorTween);

			// The monkey makes a single 1.2s leg and is never reparented, so it keeps moving with
			// the house transform.
			animatorTween = animal.transform.DOMove(finalPoint.position, 1.2f)
												.SetEase(Ease.Linear)
												.OnComplete(OnWalkComplete);

			animal.Walk();
		}
		
		private void OnWalkComplete()
		{
			animal.WaveRight();
		}		

		#endregion
	}
}
