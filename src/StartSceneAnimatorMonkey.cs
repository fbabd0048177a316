/*
 * Walks the monkey straight from the start point to the final point in 1.2 s and then waves right.
 * At setup it is drawn on the house renderer's layer with an order one above the house, and this
 * file never restores default sorting.
 */
using DG.Tweening;
using UnityEngine;

public class StartSceneAnimatorMonkey : StartSceneAnimator
{
  [SerializeField] Renderer houseRenderer;

  public override void Initialize()
  {
    base.Initialize();
    // Passes the house's layer and an order one above the house's order.
    animal.SetSortingLayerAndRelativeSortingOrder(
      SortingLayer.GetLayerValueFromID(houseRenderer.sortingLayerID),
      houseRenderer.sortingOrder + 1
      );
  }

  public override void ShowFinalAnimationImmediately()
  {
    base.ShowFinalAnimationImmediately();
    animal.WaveRight();
  }

  public void WalkToFinalPoint()
  {
    TryKillTween(animatorTween);
    animatorTween = animal.transform
      .DOMove(finalPoint.position, 1.2f).SetEase(Ease.Linear)
      .OnComplete(OnWalkComplete);
    animal.Walk();
  }

  private void OnWalkComplete()
  {
    animal.WaveRight();
  }
}
