/*
 * Sets a clock's hands to the device's local time and, while the clock is touched, spins the
 * minute hand back to zero and turns the hour hand on by 30 degrees each time. OnTouch starts a
 * clock sound and the first turn. Each finished turn starts the next while the touch is held, or
 * stops the sound once it is released. isMoving blocks a new turn until the hour tween completes.
 * Both tweens are killed when the object is destroyed.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class ClockController : MonoBehaviour, IInitializeable
{
    [SerializeField]
    private Transform hourArrow;

    [SerializeField]
    private Transform minuteArrow;

    [SerializeField]
    private float duration = 1.5f;

    private bool initialized = false;
    private bool isMoving = false;
    private bool isTouching = false;
    private int soundID = 0;

    private Tweener minuteTween;
    private Tweener hourTween;

    private void OnDestroy()
    {
        if (minuteTween != null)
        {
            minuteTween.Kill();
        }

        if (hourTween != null)
        {
            hourTween.Kill();
        }
    }

    public void Initialize()
    {
        if (initialized)
        {
            return;
        }

        int hour, minute;
        hour = DateTime.Now.Hour;
        minute = DateTime.Now.Minute;

        // Hands turn by negative z, so the angle is 360 minus the share of a full turn: at 15:20
        // the hour hand gets 360 - 90 = 270 and the minute hand 360 - 120 = 240. The math is
        // integer, and minutes do not move the hour hand.
        hourArrow.localRotation = Quaternion.Euler(new Vector3(0, 0, 360 - 360 * (hour % 12) / 12));
        minuteArrow.localRotation = Quaternion.Euler(new Vector3(0, 0, 360 - 360 * minute / 60));
    }

    public void OnTouch()
    {
        if (isMoving)
        {
            return;
        }

        isTouching = true;
        soundID = LocalSceneManager.Instance.SoundPlayer.Play("Clock", transform);
        MoveArrow();
    }

    public void OnTouchUp()
    {
        isTouching = false;
    }

    public void MoveArrow()
    {
        if (isMoving)
        {
            return;
        }

        isMoving = true;

        // A hand at zero still takes a full 360-degree turn; otherwise it turns only back to zero.
        // The time scales with the angle, so z = 180 with a duration of 1.5 takes 0.75 s.
        var minuteArrowRotatedAngle = minuteArrow.localRotation.eulerAngles.z == 0 ? 360 : minuteArrow.localRotation.eulerAngles.z;
        var speed = duration * minuteArrowRotatedAngle / 360f;

        minuteTween = minuteArrow.DOLocalRotate(new Vector3(0, 0, minuteArrow.localRotation.eulerAngles.z - minuteArrowRotatedAngle), speed, RotateMode.FastBeyond360).SetEase(Ease.Linear);
        hourTween = hourArrow.DOLocalRotate(new Vector3(0, 0, hourArrow.localRotation.eulerAngles.z - 30), speed).SetEase(Ease.Linear).OnComplete(OnMoveArrowFinish);
    }

    private void OnMoveArrowFinish()
    {
        minuteArrow.localRotation = Quaternion.Euler(Vector3.zero);
        isMoving = false;

        if (isTouching)
        {
            MoveArrow();
        }
        else
        {
            LocalSceneManager.Instance.SoundPlayer.Stop(soundID, -1f);
        }
    }
}
