/*
 * Scales the play button in with an overshoot, settles it into an endless pulse, and scales it out
 * on request. All phases share one tween field, and each phase kills it first, so only one phase
 * runs at a time.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class StartSceneAnimatorPlayButton : MonoBehaviour, IInitializeable
{
  [SerializeField] Transform playButton;

  private Tween logoTween;

  public void Initialize()
  {
    HideImmediately();
  }

  private void OnDestroy()
  {
    TryKillLogoTween();
  }

  public void AnimateIn()
  {
    TryKillLogoTween();
    // Starting at zero makes the pop-in always begin from invisible: it grows to 1.3 over 0.3 s,
    // shrinks to 0.9 over 0.45 s, then switches to idle.
    playButton.localScale = Vector3.zero;
    Sequence sequence = DOTween.Sequence();
    Tweener inTween = playButton
      .DOScale(1.3f * Vector3.one, 0.3f)
      .SetEase(Ease.OutQuad);
    Tweener outTween = playButton
      .DOScale(0.9f * Vector3.one, 0.45f)
      .SetEase(Ease.OutQuad);
    sequence.Append(inTween);
    sequence.Append(outTween);
    sequence.OnComplete(() => AnimateIdle());

    logoTween = sequence;
  }

  private void AnimateIdle()
  {
    TryKillLogoTween();
    // Resetting to 0.9 makes the idle loop pulse between 0.9 and 1, taking 0.8 s each way; a loop
    // count of -1 repeats until the tween is killed.
    playButton.localScale = 0.9f * Vector3.one;
    logoTween = playButton
      .DOScale(Vector3.one, 0.8f)
      .SetEase(Ease.InOutSine)
      .SetLoops(-1, LoopType.Yoyo);
  }

  public void AnimateOut(Action OnAnimatedOut = null)
  {
    TryKillLogoTween();
    logoTween = playButton
      .DOScale(Vector3.zero, 0.6f)
      .SetEase(Ease.InBack);
    // A completion callback is attached only when one is given.
    if (OnAnimatedOut != null)
    {
      logoTween.OnComplete(() => OnAnimatedOut());
    }
  }

  public void ShowImmediately()
  {
    // Shows the button by starting the idle pulse directly, skipping the pop-in.
    AnimateIdle();
  }

  public void HideImmediately()
  {
    TryKillLogoTween();
    playButton.localScale = Vector3.zero;
  }

  private void TryKillLogoTween()
  {
    if (logoTween != null)
    {
      logoTween.Kill();
    }
  }
}
