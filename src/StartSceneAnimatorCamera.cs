/*
 * Drives one scene camera between preset cameras that serve only as references, copying their
 * orthographic size and world position. Initialize snaps to the first preset. MoveCameraToPosition
 * eases both values together after an optional delay. Only one camera tween is tracked, and every
 * move or snap kills it first, so two moves never compete for the camera.
 */
using DG.Tweening;
using UnityEngine;

public class StartSceneAnimatorCamera : MonoBehaviour, IInitializeable
{
  [SerializeField] Camera animatorCamera;
  [SerializeField] Camera cameraPosition01;
  [SerializeField] Camera cameraPosition02;
  [SerializeField] Camera cameraPosition03;

  private Tween animatorCameraTween;

  public Camera CameraPosition01
  {
    get => cameraPosition01;
  }

  public Camera CameraPosition02
  {
    get => cameraPosition02;
  }

  public Camera CameraPosition03
  {
    get => cameraPosition03;
  }

  public void Initialize()
  {
    MoveCameraToPositionImmediately(cameraPosition01);
  }

  private void OnDestroy()
  {
    TryKillCameraTween();
  }

  public void MoveCameraToPosition(Camera cameraPosition, float duration, float delay = 0f)
  {
    TryKillCameraTween();
    Sequence sequence = DOTween.Sequence();
    // Size and position share the same duration and easing, so the zoom and the pan finish
    // together.
    Tweener orthoTween = animatorCamera.DOOrthoSize(cameraPosition.orthographicSize, duration).SetEase(Ease.InOutSine);
    Tweener moveTween = animatorCamera.transform.DOMove(cameraPosition.transform.position, duration).SetEase(Ease.InOutSine);

    // The delay comes first, and Join starts moveTween together with orthoTween instead of after
    // it; with a delay of 0.5 and a duration of 2, both run from 0.5 s to 2.5 s.
    sequence.AppendInterval(delay);
    sequence.Append(orthoTween);
    sequence.Join(moveTween);

    animatorCameraTween = sequence;
  }

  public void MoveCameraToPositionImmediately(Camera cameraPosition)
  {
    TryKillCameraTween();
    animatorCamera.orthographicSize = cameraPosition.orthographicSize;
    animatorCamera.transform.position = cameraPosition.transform.position;
  }

  private void TryKillCameraTween()
  {
    if (animatorCameraTween != null)
    {
      animatorCameraTween.Kill();
    }
  }
}
