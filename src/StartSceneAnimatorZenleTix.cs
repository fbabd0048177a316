/*
 * Keeps the character hidden after setup. Skip-ahead shows it at the final point waving right.
 * WalkToFinalPoint moves it linearly over 2 s and then waves both hands, but it does not make the
 * character visible, so ShowAnimal has to be called for the walk to be seen.
 */
using DG.Tweening;
using UnityEngine;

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
    animatorTween = animal.transform
      .DOMove(finalPoint.position, 2f).SetEase(Ease.Linear)
      .OnComplete(OnWalkComplete);
    animal.Walk();
  }

  private void OnWalkComplete()
  {
    animal.WaveBothHands();
  }
}
