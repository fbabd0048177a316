/*
 * Walks the cow out of a house in three linear legs (door, sidewalk, final point) and then waves
 * left. At setup the cow is placed on the house renderer's sorting layer with an order one above
 * the house. Default sorting returns when it leaves the door point. Each leg's completion starts
 * the next and replaces animatorTween, so a kill stops the chain at the current leg.
 */
using DG.Tweening;
using UnityEngine;

public class StartSceneAnimatorCow : StartSceneAnimator
{
  [SerializeField] Transform houseDoorPoint;
  [SerializeField] Transform sidewalkPoint;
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
    animal.WaveLeft();
    // Skip-ahead also restores default sorting, because the walk that would do it never ran.
    animal.ApplyDefaultSortingSettings();
  }

  public void WalkToFinalPoint()
  {
    TryKillTween(animatorTween);
    // Leg durations are 0.3, 0.5 and 0.6 s, so the whole walk takes 1.4 s.
    animatorTween = animal.transform
      .DOMove(houseDoorPoint.position, 0.3f).SetEase(Ease.Linear)
      .OnComplete(WalkToSidewalkPoint);
    animal.Walk();
  }

  private void WalkToSidewalkPoint()
  {
    // Default sorting is restored on reaching the door, before the sidewalk leg starts.
    animal.ApplyDefaultSortingSettings();
    TryKillTween(animatorTween);
    animatorTween = animal.transform
      .DOMove(sidewalkPoint.position, 0.5f).SetEase(Ease.Linear)
      .OnComplete(FinishWalking);
  }

  private void FinishWalking()
  {
    TryKillTween(animatorTween);
    animatorTween = animal.transform
      .DOMove(finalPoint.position, 0.6f).SetEase(Ease.Linear)
      .OnComplete(OnWalkComplete);
  }

  private void OnWalkComplete()
  {
    animal.WaveLeft();
  }
}
