/*
 * Animates a car that drives to the final point, tilts and bounces to a stop, lets its driver out,
 * and later drives back to the start point. Unlike the base class, it moves the car instead of the
 * animal. The skip-ahead state is the car parked back at startPoint with the driver hidden and the
 * door closed, matching the scene after it has driven away.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class StartSceneAnimatorCar : StartSceneAnimator
{
  [SerializeField] private StartSceneCar car;

  public StartSceneCar Car
  {
    get => car;
  }

  /// <summary>
  /// Does not call base, so the inherited animal is neither initialized nor positioned here.
  /// </summary>
  public override void Initialize()
  {
    car.Initialize();
    car.transform.position = startPoint.position;
  }

  public override void ShowFinalAnimationImmediately()
  {
    // Skip-ahead puts the car back at startPoint and fades the move-in sound out over 0.3 s.
    TryKillTween(animatorTween);
    car.transform.position = startPoint.position;
    car.StopDrivingImmediately();
    car.HideDriver();
    car.CloseDoor();
    StartSceneSoundHelper.Instance.SoundPlayer.Stop("Splash_Car_MoveIn", 0.3f);
  }

  public void MoveInCarToFinalPoint(Action OnCarInStartPosition)
  {
    TryKillTween(animatorTween);
    Sequence sequence = DOTween.Sequence();
    // The 3 s move runs alongside the tilt, which starts at 2.1 s and ends at 2.9 s, so the car
    // leans just before arriving. Stop-driving fires at 3 s, and the bounce back to level ends at
    // 3.8 s.
    Tweener middleMoveTween = car.transform.DOMove(finalPoint.position, 3f).SetEase(Ease.OutSine);
    Tweener goAroundTween = car.transform
      .DORotate(new Vector3(0f, 0f, 6f), 0.8f)
      .SetEase(Ease.InOutQuad)
      .SetDelay(2.1f);
    Tweener endTween = car.transform
      .DORotate(Vector3.zero, 0.8f)
      .SetEase(Ease.OutBounce);

    sequence.Append(middleMoveTween);
    sequence.Join(goAroundTween);
    sequence.AppendCallback(() => car.AnimateStopDriving());
    sequence.Append(endTween);

    // The callback is invoked without a null check, so callers must pass an action.
    sequence.OnComplete(() => OnMoveInCarToFinalPoint(OnCarInStartPosition));

    animatorTween = sequence;
    // Driving visuals and sound start right away, alongside the sequence rather than inside it.
    car.AnimateDriving();
    StartSceneSoundHelper.Instance.SoundPlayer.Play("Splash_Car_MoveIn");
  }

  private void OnMoveInCarToFinalPoint(Action OnCarInStartPosition)
  {
    OnCarInStartPosition();
  }

  public void LetDriverLeaveCar()
  {
    car.AnimateDoorOpen();
    car.HideDriver();
  }

  public void CloseCarDoor()
  {
    car.AnimateDoorClosed();
  }

  public void MoveOutCarSmoothly()
  {
    TryKillTween(animatorTween);
    // The tire controller is enabled for the drive-out and is disabled by the completion handler
    // after 4.6 s.
    car.EnableTireController();
    animatorTween = car.transform
      .DOMove(startPoint.position, 4.6f)
      .SetEase(Ease.InSine)
      .OnComplete(OnMoveOutCarSmoothly);
  }

  private void OnMoveOutCarSmoothly()
  {
    car.DisableTireController();
  }
}
