/*
 * Moves the logo from a hidden start point to its final point with a bouncing ease, a rotation
 * punch and a sound. Initialize and HideImmediately put it at the start point, and ShowImmediately
 * skips straight to the final position.
 */
using DG.Tweening;
using UnityEngine;

public class StartSceneAnimatorLogo : MonoBehaviour, IInitializeable
{
  [SerializeField] Transform logo;
  [SerializeField] Transform logoStarPoint;
  [SerializeField] Transform logoFinalPoint;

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
    logoTween = logo
      .DOMove(logoFinalPoint.position, 1.2f).SetEase(Ease.OutBounce);
    // This punch is not stored in logoTween, so TryKillLogoTween leaves it running; like the move,
    // it lasts 1.2 s.
    logo.DOPunchRotation(new Vector3(0f, 0f, 15f), 1.2f, 8, 1f);
    StartSceneSoundHelper.Instance.SoundPlayer.Play("Splash_Logo");
  }

  public void ShowImmediately()
  {
    TryKillLogoTween();
    logo.position = logoFinalPoint.position;
  }

  public void HideImmediately()
  {
    TryKillLogoTween();
    logo.position = logoStarPoint.position;
  }

  private void TryKillLogoTween()
  {
    if (logoTween != null)
    {
      logoTween.Kill();
    }
  }
}
