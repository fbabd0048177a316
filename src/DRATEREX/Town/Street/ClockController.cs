/*
 * Drives a clock face whose hands start at the device's current time. While it is touched, the
 * minute hand turns to the top and the hour hand steps one hour, 30 degrees. OnTouch starts a
 * sound and the first turn. OnMoveArrowFinish chains further turns until OnTouchUp clears the
 * touch flag, and then it stops the sound.
 */
using UnityEngine;
using System;
using DG.Tweening;
using DRATEREX.Town.Core;

namespace DRATEREX.Town.Street
{
    public class ClockController : MonoBehaviour, IInitializeable
    {
        [SerializeField] private Transform hourArrow;
        [SerializeField] private Transform minuteArrow;
        [SerializeField] private float duration = 1.5f;

        private bool initialized = false;
        private bool isMoving = false;
        private bool isTouching = false;
        private int soundID = 0;
        private Tweener minuteTween;
        private Tweener hourTween;

        void OnDestroy()
        {
            if (minuteTween != null) minuteTween.Kill();
            if (hourTween != null) hourTween.Kill();
        }

        public void Initialize()
        {
            if (initialized)
            {
                return;
            }

            DateTime time = DateTime.Now;
            int hour = time.Hour;
            int minute = DateTime.Now.Minute;

            // Hands turn by decreasing z as time advances: hour 3 gives 360 - 90 = 270 degrees,
            // and minute 45 gives 360 - 270 = 90.
            hourArrow.localRotation = Quaternion.Euler(new Vector3(0, 0, 360 - ((float)360 * (hour % 12) / 12)));
            minuteArrow.localRotation = Quaternion.Euler(new Vector3(0, 0, 360 - ((float)360 * minute / 60)));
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
            // A hand at 0 degrees makes a full turn; otherwise it only turns the way back to 0.
            // Example: at z 90 with duration 1.5, it turns 90 degrees in 0.375 seconds, while a
            // full turn takes the whole 1.5.
            float angle = minuteArrow.localRotation.eulerAngles.z == 0 ? 360 : minuteArrow.localRotation.eulerAngles.z;
            float actualDur = duration * angle / 360;
            minuteTween = minuteArrow.DOLocalRotate(new Vector3(0, 0, minuteArrow.localRotation.eulerAngles.z - angle), actualDur, RotateMode.FastBeyond360).SetEase(Ease.Linear);
            // The hour hand moves 30 degrees over the same time, and only this tween reports
            // completion.
            hourTween = hourArrow.DOLocalRotate(new Vector3(0, 0, hourArrow.localRotation.eulerAngles.z - 30), actualDur, RotateMode.Fast).SetEase(Ease.Linear).OnComplete(OnMoveArrowFinish);
        }

        void OnMoveArrowFinish()
        {
            // Snaps to exactly 0, so the next turn is a full 360 degrees.
            minuteArrow.localRotation = Quaternion.Euler(Vector3.zero);
            isMoving = false;

            if (isTouching)
            {
                MoveArrow();
            }
            else
            {
                LocalSceneManager.Instance.SoundPlayer.Stop(soundID);
            }
        }
    }
}
