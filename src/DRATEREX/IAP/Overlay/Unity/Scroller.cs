/*
 * Scrolling math for one content rect inside a viewport, in screen pixels. DoTouch starts a drag,
 * each DoUpdate moves the tracked container bounds and returns the delta, and DoUntouch switches
 * to inertia. The release speed is the average of the last five frame speeds. While decelerating,
 * speed falls linearly toward zero. Any axis where the container has left its range is instead
 * driven back in proportion to its overshoot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DRATEREX.IAP.Overlay.Unity
{
    public partial class Scroller
    {
        private enum ScrollerState
        {
            Idle,
            Scrolling,
            Decelerating
        }

        /// <summary>
        /// Turns an overshoot distance into a return speed per second: 40 px out gives 160 px/s.
        /// </summary>
        private const float EndZoneRollBackEase = 4.0f;
        /// <summary>
        /// Fraction of finger movement applied while out of range, giving a rubber-band drag.
        /// </summary>
        private const float EndZoneSpeedPercentage = 0.25f;
        private const int SpeedSampleLenght = 5;
        /// <summary>
        /// Compared with squared speed, so deceleration stops below a speed of 0.1 px/s.
        /// </summary>
        private const float EquivalentToZero = 0.01f;

        private readonly Bounds _viewportBounds;
        /// <summary>
        /// Tracked copy of the container's screen bounds, moved by every returned delta so that
        /// correction checks see the current position.
        /// </summary>
        private Bounds _containerBounds;

        private readonly float _maxReleaseSpeed;
        private readonly float _decelerationSpeed;

        private ScrollerState _scrollerState;
        private Vector2 _lastTouchPosition;
        private readonly Queue<Vector2> _touchSpeedQueue = new Queue<Vector2>();
        private Vector2 _speed;

        public Scroller(Bounds viewportBounds, Bounds containerBounds, float maxReleaseSpeed = 100f, float decelerationSpeed = 100f)
        {
            _viewportBounds = viewportBounds;
            _containerBounds = containerBounds;
            _maxReleaseSpeed = maxReleaseSpeed;
            _decelerationSpeed = decelerationSpeed;
        }

        public void DoTouch(Vector2 touchPosition)
        {
            _touchSpeedQueue.Clear();
            _scrollerState = ScrollerState.Scrolling;
            _speed = Vector2.zero;
            _lastTouchPosition = touchPosition;
        }

        public void DoUntouch()
        {
            _scrollerState = ScrollerState.Decelerating;
            _speed = GetReleaseSpeed();
            _speed = Vector2.ClampMagnitude(_speed, _maxReleaseSpeed);
        }

        public Vector2 DoUpdate(Vector2 touchPosition, float deltaTime)
        {
            var containerDelta = Vector2.zero;
            switch (_scrollerState)
            {
                case ScrollerState.Idle:
                    break;
                case ScrollerState.Scrolling:
                    if (IsOutOfBound())
                    {
                        // Example: a 40 px drag past the edge moves the content only 10 px.
                        containerDelta = (touchPosition - _lastTouchPosition) * EndZoneSpeedPercentage;
                    }
                    else
                    {
                        containerDelta = touchPosition - _lastTouchPosition;
                    }

                    _containerBounds.center += (Vector3)containerDelta;

                    // Each sample is in pixels per second: 10 px over 0.02 s records 500.
                    RecordSpeed(containerDelta / deltaTime);
                    _lastTouchPosition = touchPosition;
                    break;
                case ScrollerState.Decelerating:

                    containerDelta = GetDeceleratingSpeed(deltaTime) * deltaTime;

                    _containerBounds.center += (Vector3)containerDelta;

                    if (_speed.sqrMagnitude < EquivalentToZero)
                    {
                        _scrollerState = ScrollerState.Idle;
                    }

                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return containerDelta;
        }

        private bool IsOutOfBound()
        {
            Vector2 correction;
            var needCorrection = NeedCorrection(out correction);
            return needCorrection;
        }

        private static float GetCorrection(float viewportBoundMin, float viewportBoundMax, float containerBoundMin, float containerBoundMax)
        {
            var correction = 0f;

            // Container shifted toward the high end: viewport [0,100] with container [20,300]
            // gives max(-20, -200) = -20, which aligns the nearer edge.
            if (viewportBoundMax < containerBoundMax && viewportBoundMin < containerBoundMin)
            {
                correction = Mathf.Max(viewportBoundMin - containerBoundMin, viewportBoundMax - containerBoundMax);
            }
            else if (viewportBoundMax > containerBoundMax && viewportBoundMin > containerBoundMin)
            {
                correction = Mathf.Min(viewportBoundMin - containerBoundMin, viewportBoundMax - containerBoundMax);
            }
            return correction;
        }

        private void RecordSpeed(Vector2 speed)
        {
            _touchSpeedQueue.Enqueue(speed);
            if (_touchSpeedQueue.Count > SpeedSampleLenght)
            {
                _touchSpeedQueue.Dequeue();
            }
        }

        private Vector2 GetDeceleratingSpeed(float deltaTime)
        {
            // Linear slowdown: a deceleration of 300 with 0.02 s frames removes 6 from the speed
            // each frame.
            _speed = Vector2.MoveTowards(_speed, Vector2.zero, deltaTime * _decelerationSpeed);

            Vector2 correction;
            if (NeedCorrection(out correction))
            {
                // An out-of-range axis swaps inertia for a return speed proportional to the
                // overshoot, which shrinks as the edge nears. The other axis keeps its inertia.
                var correctionX = !Mathf.Approximately(correction.x, 0f) ? ClampWithMaxReleaseSpeed(correction.x * EndZoneRollBackEase) : _speed.x;
                var correctionY = !Mathf.Approximately(correction.y, 0f) ? ClampWithMaxReleaseSpeed(correction.y * EndZoneRollBackEase) : _speed.y;
                _speed = new Vector2(correctionX, correctionY);
            }
            return _speed;
        }

        private Vector2 GetReleaseSpeed()
        {
            // A zero sample avoids dividing by zero, so a release without movement gives zero
            // speed.
            if (_touchSpeedQueue.Count == 0)
            {
                _touchSpeedQueue.Enqueue(Vector2.zero);
            }

            // Example: samples of 400, 500 and 600 average to 500 before the max release clamp.
            var speed = _touchSpeedQueue.Aggregate(Vector2.zero, (current, touchSpeed) => current + touchSpeed);
            speed /= _touchSpeedQueue.Count;

            return speed;
        }

        private float ClampWithMaxReleaseSpeed(float speed)
        {
            // Caps the magnitude at the max release speed and keeps the sign.
            return speed < 0 ? Mathf.Clamp(speed, -_maxReleaseSpeed, 0f) : Mathf.Clamp(speed, 0f, _maxReleaseSpeed);
        }
    }
}
