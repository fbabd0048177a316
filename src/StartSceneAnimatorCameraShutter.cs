/*
 * Fades a white SVG overlay in and out to hide a cut between shots. AnimateShutterInAndOut fades
 * up to full opacity, runs the first callback while the screen is covered, holds briefly, then
 * fades out and runs the second callback. Initialize and HideShutterImmediately stop any running
 * fade and make the shutter fully transparent.
 */
using DG.Tweening;
using SVGImporter;
using System;
using UnityEngine;

public class StartSceneAnimatorCameraShutter : MonoBehaviour, IInitializeable
{
  [SerializeField] SVGRenderer svgShutter;

  private Color shutterCurrentColor;
  private Tween animatorCameraShutterTween;

  public void Initialize()
  {
    HideShutterImmediately();
  }

  private void OnDestroy()
  {
    TryKillCameraShutterTween();
  }

  public void AnimateShutterInAndOut(Action OnShutterAnimatedIn, Action OnShutterAnimatedOut)
  {
    TryKillCameraShutterTween();
    // The fade-in starts from the current alpha, so a restarted fade continues from where the
    // killed one stopped; from 0.4 it rises to 1 over 0.35 s.
    float currentAlpha = svgShutter.color.a;
    Sequence sequence = DOTween.Sequence();
    Tweener tweenerShow = DOVirtual
      .Float(currentAlpha, 1f, 0.35f, (alpha) => UpdateSvgShutterAlpha(alpha))
      .SetEase(Ease.InOutCubic);
    Tweener tweenerHide = DOVirtual
      .Float(1f, 0f, 0.35f, (alpha) => UpdateSvgShutterAlpha(alpha))
      .SetEase(Ease.InOutCubic);
    sequence.Append(tweenerShow);
    // Both callbacks are optional; a null one adds no step.
    if (OnShutterAnimatedIn != null)
    {
      sequence.AppendCallback(() => OnShutterAnimatedIn());
    }
    // Holds at full opacity for 0.1 s after the in-callback, so from alpha 0 the whole shutter
    // takes 0.35 + 0.1 + 0.35 = 0.8 s.
    sequence.AppendInterval(0.1f);
    sequence.Append(tweenerHide);
    if (OnShutterAnimatedOut != null)
    {
      sequence.AppendCallback(() => OnShutterAnimatedOut());
    }
    animatorCameraShutterTween = sequence;
  }

  private void UpdateSvgShutterAlpha(float alpha)
  {
    // The colour is always white, and only alpha changes, replacing any tint set on the renderer.
    shutterCurrentColor = new Color(1f, 1f, 1f, alpha);
    svgShutter.color = shutterCurrentColor;
  }

  public void HideShutterImmediately()
  {
    TryKillCameraShutterTween();
    UpdateSvgShutterAlpha(0f);
  }

  private void TryKillCameraShutterTween()
  {
    if (animatorCameraShutterTween != null)
    {
      animatorCameraShutterTween.Kill();
    }
  }
}
