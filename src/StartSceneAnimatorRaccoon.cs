/*
 * Walks the raccoon out of a house in three linear legs (door, sidewalk, final point) and then
 * makes it jump. At setup it is drawn on the house renderer's layer with an order one above the
 * house. Default sorting returns when it leaves the door point. Each leg's completion starts the
 * next and replaces animatorTween.
 */
using DG.Tweening;
using UnityEngine;

public class StartSceneAnimatorRaccoon : StartSceneAnimator
{
  [SerializeField] Transform houseDoorPoint;
  [SerializeField] Transform sidewalkPoint;
  [SerializeField] Renderer houseRenderer;

  public override void Initialize()
  {
    base.Initialize();
    animal.SetSortingLayerAndRelativeSortingOrder(
      SortingLayer.GetLayerValueFromID(houseRenderer.sortingLayerID),
      houseRenderer.sortingOrder + 1
      );
  }

  public override void ShowFinalAnimationImmediately()
  {
    base.ShowFinalAnimationImmediately();
    animal.Jump();
    // Skip-ahead also restores default sorting, because the walk that would do it never ran.
    animal.ApplyDefaultSortingSettings();
  }

  public void WalkToFinalPoint()
  {
    TryKillTween(animatorTween);
    // Leg durations are 0.3, 0.3 and 0.6 s, so the whole walk takes 1.2 s.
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
      .DOMove(sidewalkPoint.position, 0.3f).SetEase(Ease.Linear)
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
    animal.Jump();
  }
}
