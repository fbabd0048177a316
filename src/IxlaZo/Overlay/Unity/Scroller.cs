/*
 * Scrolling physics in screen space that moves a container's bounds against a fixed viewport
 * through three states. DoTouch starts Scrolling. In that state each DoUpdate moves the container
 * by the finger's movement, quartered while NeedCorrection reports a correction, and records the
 * per-second speed in a five-sample window. DoUntouch switches to Decelerating with the averaged
 * sample speed, capped at the max release speed. Decelerating updates slow that speed linearly and
 * swap in a rollback speed on axes needing correction. They return to Idle once the speed is near
 * zero. DoUpdate returns the distance it applied, so the caller can move the real container by the
 * same amount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace IxlaZo.Overlay.Unity {
	public partial class Scroller {
		/// <summary>
		/// The rollback speed is the correction distance times 4 per second. A 50 pixel overshoot
		/// gives 200 pixels per second before capping.
		/// </summary>
		private const float EndZoneRollBackEase = 4f;
		private const float EndZoneSpeedPercentage = 0.25f;
		private const int SpeedSampleLenght = 5;
		/// <summary>
		/// This is compared with the squared speed, so the real threshold is a speed of 0.1.
		/// </summary>
		private const float EquivalentToZero = 0.01f;

		private readonly Bounds _viewportBounds;
		private Bounds _containerBounds;
		private readonly float _maxReleaseSpeed;
		private readonly float _decelerationSpeed;
		private readonly Queue<Vector2> _touchSpeedQueue = new Queue<Vector2>();
		private ScrollerState _scrollerState;
		private Vector2 _lastTouchPosition;
		private Vector2 _speed;

		public Scroller(Bounds viewportBounds, Bounds containerBounds, float maxReleaseSpeed = 100,
			float decelerationSpeed = 100) {
			_viewportBounds = viewportBounds;
			_containerBounds = containerBounds;
			_maxReleaseSpeed = maxReleaseSpeed;
			_decelerationSpeed = decelerationSpeed;
		}

		public void DoTouch(Vector2 touchPosition) {
			_touchSpeedQueue.Clear();
			_scrollerState = ScrollerState.Scrolling;
			_speed = Vector2.zero;
			_lastTouchPosition = touchPosition;
		}

		public Vector2 DoUpdate(Vector2 touchPosition, float deltaTime) {
			var distance = Vector2.zero;
			switch (_scrollerState) {
				case ScrollerState.Idle:
					break;
				case ScrollerState.Scrolling:
					if (IsOutOfBound()) {
						distance = (touchPosition - _lastTouchPosition) * EndZoneSpeedPercentage;
					}
					else {
						distance = touchPosition - _lastTouchPosition;
					}

					_containerBounds.center += (Vector3) distance;
					RecordSpeed(distance / deltaTime);
					_lastTouchPosition = touchPosition;
					break;
				case ScrollerState.Decelerating:
					distance = GetDeceleratingSpeed(deltaTime) * deltaTime;
					_containerBounds.center += (Vector3) distance;
					// GetDeceleratingSpeed already updated _speed, so this checks the speed just
					// applied, including any rollback speed.
					if (_speed.sqrMagnitude < EquivalentToZero) {
						_scrollerState = ScrollerState.Idle;
					}

					break;
				default:
					throw new ArgumentOutOfRangeException();
			}

			return distance;
		}

		private bool IsOutOfBound() {
			var correctionVectorNoUsage = default(Vector2);
			return NeedCorrection(out correctionVectorNoUsage);
		}

		/// <summary>
		/// Returns the smallest shift along one axis that brings one container edge flush with the
		/// viewport, when the container sits off to one side. Example: viewport 0..100 and
		/// container 20..150 give differences -20 and -50. Max picks -20, moving the container to
		/// 0..130. If the container overhangs both edges or neither, the result is 0.
		/// </summary>
		private static float GetCorrection(float viewportBoundMin, float viewportBoundMax, float containerBoundMin,
			float containerBoundMax) {
			var correction = 0f;
			if (viewportBoundMax < containerBoundMax && viewportBoundMin < containerBoundMin) {
				correction = Mathf.Max(viewportBoundMin - containerBoundMin, viewportBoundMax - containerBoundMax);
			}
			else if (viewportBoundMax > containerBoundMax && viewportBoundMin > containerBoundMin) {
				correction = Mathf.Min(viewportBoundMin - containerBoundMin, viewportBoundMax - containerBoundMax);
			}

			return correction;
		}

		private void RecordSpeed(Vector2 speed) {
			_touchSpeedQueue.Enqueue(speed);
			// Only the five most recent samples are kept, so the release speed reflects the end of
			// the drag.
			if (_touchSpeedQueue.Count > SpeedSampleLenght) {
				_touchSpeedQueue.Dequeue();
			}
		}

		public void DoUntouch() {
			_scrollerState = ScrollerState.Decelerating;
			_speed = GetReleaseSpeed();
			_speed = Vector2.ClampMagnitude(_speed, _maxReleaseSpeed);
		}

		private Vector2 GetDeceleratingSpeed(float deltaTime) {
			// Speed falls linearly by _decelerationSpeed per second. With ScrollView's 2000 and
			// 300, a full-speed release coasts for about 6.7 seconds.
			_speed = Vector2.MoveTowards(_speed, Vector2.zero, deltaTime * _decelerationSpeed);
			Vector2 correctionVector;
			if (NeedCorrection(out correctionVector)) {
				// On an axis that needs correction, the coasting speed is replaced outright by the
				// rollback speed. The other axis keeps coasting.
				var xSpeed = !Mathf.Approximately(correctionVector.x, 0f)
					? ClampWithMaxReleaseSpeed(correctionVector.x * EndZoneRollBackEase)
					: _speed.x;
				var ySpeed = !Mathf.Approximately(correctionVector.y, 0f)
					? ClampWithMaxReleaseSpeed(correctionVector.y * EndZoneRollBackEase)
					: _speed.y;
				_speed = new Vector2(xSpeed, ySpeed);
			}

			return _speed;
		}

		private Vector2 GetReleaseSpeed() {
			var totalSpeed = _touchSpeedQueue.Aggregate(Vector2.zero, (current, touchSpeed) => current + touchSpeed);
			totalSpeed /= _touchSpeedQueue.Count;
			return totalSpeed;
		}

		/// <summary>
		/// Clamps the magnitude to _maxReleaseSpeed while keeping the sign.
		/// </summary>
		private float ClampWithMaxReleaseSpeed(float speed) {
			return speed >= 0
				? Mathf.Clamp(speed, 0, _maxReleaseSpeed)
				: Mathf.Clamp(speed, -_maxReleaseSpeed, 0);
		}

		private enum ScrollerState
		{
			Idle,
			Scrolling,
			Decelerating
		}
	}
}
