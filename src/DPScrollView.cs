/*
 * Drags a transform along one axis (x or y) by touch, then flings it and springs it back when its
 * content overshoots the bound markers. A touch from the raycast receiver starts a drag. The drag
 * subscribes to the global touch-move and touch-up events and handles only the finger that began
 * it. On release the velocity is computed and either a tween or a per-frame coroutine moves the
 * target. The signals are only created in Initialize, and OnDestroy and the drag handlers dispatch
 * them.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using ZenvoRix;
using DRATEREX.Signal;

public class DPScrollView : MonoBehaviour, ICameraBlocker
{
	/// <summary>
	/// Multiplies the fling velocity each step, so values below 1 make the fling decay.
	/// </summary>
	[Range(0,0.99f)][SerializeField] float DampeningFactorPan = 0.8f;

	/// <summary>
	/// World distance a content border may pass its bound: drags are clamped to it, and a fling
	/// reaching it snaps back.
	/// </summary>
	[SerializeField] float boundExceed = 2f;
	[SerializeField] bool isHorizontal = true;

	public Signal signalScrollPosition = null;
	public Signal signalDestroy = null;
	public Signal<float> signalTouchUp = null;
	public Signal signalTouch = null;

	[SerializeField] Camera targetCamera = null;
	[SerializeField] DPRaycastReceiver dpRaycastReceiver = null;
	[SerializeField] Transform scrollTargetTransform = null;
	public Transform contentBorder1 = null;
	public Transform contentBorder2 = null;
	public Transform bound1 = null;
	public Transform bound2 = null;

	/// <summary>
	/// Stays -1 until a drag starts; move and release events from any other finger are ignored.
	/// </summary>
	int fingerID = -1;

	bool isTouched = false;

	float panVelocity = 0f;
	float touchTime = 0f;

	/// <summary>
	/// touchingPosition is the latest world point of the finger, while touchPosition and touchTime
	/// hold the drag's start for the fling calculation.
	/// </summary>
	Vector3 touchingPosition = Vector3.zero;
	Vector3 touchPosition = Vector3.zero;

	IEnumerator iEnumeratorScrollMove;
	Tweener scrollTween = null;

	bool inited = false;

	public bool IsTouched{ get { return isTouched; } }

	#region Initialize

	/// <summary>
	/// The global input handlers are added on touch and removed on release, so they are removed
	/// here only while a drag is still active.
	/// </summary>
	void OnDestroy()
	{
		signalDestroy.Dispatch();
		ClearTween();
		StopScrollMove();

		if (dpRaycastReceiver != null)
			dpRaycastReceiver.OnTouch -= OnTouch;

		if (DPInput.Instance == null)
			return;

		if (IsTouched)
		{
			DPInput.Instance.OnTouchUp -= OnTouchUp;
			DPInput.Instance.OnTouching -= OnTouching;
		}
	}

	public void Initialize()
	{
		// inited is set before the DPInput check, so if input is absent at the first call, later
		// calls never subscribe.
		if (!Application.isPlaying || inited == true) return; 
		inited = true;

		if (DPInput.Instance == null)
			return;

		if (dpRaycastReceiver == null)
			dpRaycastReceiver = GetComponent<DPRaycastReceiver>();

		if (scrollTargetTransform == null)
			scrollTargetTransform = transform;

		signalTouch = new Signal();
		signalDestroy = new Signal();
		signalScrollPosition = new Signal();
		signalTouchUp = new Signal<float>();

		dpRaycastReceiver.OnTouch += OnTouch;
	}

	#endregion

	#region TouchHandling

	public void OnTouch(DPRaycastHit touch)
	{
		// A second finger cannot take over an active drag.
		if (!this.isActiveAndEnabled || IsTouched)
			return;

		// Stops any running fling or tween so the finger controls the position directly.
		StopScrollMove();

		DPInput.Instance.OnTouchUp += OnTouchUp;
		DPInput.Instance.OnTouching += OnTouching;

		fingerID = touch.touch.fingerId;

		isTouched = true;
		panVelocity = 0f;
		touchingPosition = targetCamera.ScreenToWorldPoint(touch.touch.touchPosition);
		touchPosition = touchingPosition;
		touchTime = Time.time;
	}

	public void OnTouchUp(DPTouch touch)
	{
		if (!IsTouched)
			return;

		if (touch.fingerId != fingerID)
			return;

		isTouched = false;
		DPInput.Instance.OnTouchUp -= OnTouchUp;
		DPInput.Instance.OnTouching -= OnTouching;

		CalculateVelocity(touch);
		StartScrollMove();

        signalTouchUp.Dispatch(panVelocity);
	}

	void OnTouching(DPTouch touch)
	{
		if (!IsTouched)
			return;

		if (touch.fingerId != fingerID)
			return;

		Vector3 previoustouchingPosition = touchingPosition;
		touchingPosition = targetCamera.ScreenToWorldPoint(touch.touchPosition);

		// Signed world delta along the active axis since the previous move event.
		float distance = isHorizontal ? touchingPosition.x - previoustouchingPosition.x : touchingPosition.y - previoustouchingPosition.y;

		if (IsBordersInBound)
		{
			scrollTargetTransform.position += new Vector3(distance * (isHorizontal ? 1 : 0), distance * (isHorizontal ? 0 : 1), 0f);
		}
		else
		{
			// Positive movement is checked against the first bound and negative against the
			// second; a negative result means that border has not yet passed its bound.
			float exceed = distance > 0f ? CheckFirstBound() : CheckSecondBound();

			if (exceed > 0)
				distance /= 1 + exceed;

			scrollTargetTransform.position += new Vector3(distance * (isHorizontal ? 1 : 0), distance * (isHorizontal ? 0 : 1), 0f);

			exceed = distance > 0f ? CheckFirstBound() : CheckSecondBound();

			// Pulls back any excess so the overshoot never exceeds boundExceed; for example, with
			// boundExceed 2 and an overshoot of 2.5 the target moves back by 0.5.
			if (exceed > boundExceed)
			{
				exceed = (exceed - boundExceed) * (distance > 0f ? -1 : 1);

				scrollTargetTransform.position += new Vector3(exceed * (isHorizontal ? 1 : 0), exceed * (isHorizontal ? 0 : 1), 0f);
			}
		}

		ScrollPositionUpdated();
	}

	/// <summary>
	/// True when the content span is strictly shorter than the span between the bounds, meaning the
	/// content fits and needs no clamping.
	/// </summary>
	bool IsBordersInBound { get { return Mathf.Abs(isHorizontal ? contentBorder1.position.x - contentBorder2.position.x : contentBorder1.position.y - contentBorder2.position.y) < Mathf.Abs(isHorizontal ? bound1.position.x - bound2.position.x : bound1.position.y - bound2.position.y); } }

	#endregion

	#region Check bounds

	/// <summary>
	/// Positive when contentBorder1 lies past bound1 in the positive axis direction.
	/// </summary>
	float CheckFirstBound()
	{
		return isHorizontal ? contentBorder1.position.x - bound1.position.x : contentBorder1.position.y - bound1.position.y;
	}

	/// <summary>
	/// Positive when contentBorder2 lies before bound2, the mirror of the first check.
	/// </summary>
	float CheckSecondBound()
	{
		return isHorizontal ? bound2.position.x - contentBorder2.position.x : bound2.position.y - contentBorder2.position.y;
	}

	#endregion

	void StartScrollMove()
	{
		StopScrollMove();

		// Content that fits is eased back to its local origin over 0.5 s instead of being flung.
		if (IsBordersInBound)
		{
			scrollTween = scrollTargetTransform.DOLocalMove(Vector3.zero, 0.5f);
		}
		else
		{
			iEnumeratorScrollMove = ScrollMove();
			StartCoroutine(iEnumeratorScrollMove);
		}
	}

	public void StopScrollMove()
	{
		this.StopIEnumerator(iEnumeratorScrollMove);
		if (scrollTween != null)
			scrollTween.Kill();
	}

	/// <summary>
	/// Each frame adds panVelocity to the position. Inside an overshoot below boundExceed the
	/// velocity is damped twice per frame (0.8 becomes 0.64). With no overshoot, a velocity of 1 at
	/// 0.8 ends after about 42 frames, once it falls below 0.0001.
	/// </summary>
	IEnumerator ScrollMove()
	{
		while (true)
		{
			Vector3 originalPosition = scrollTargetTransform.position;

			scrollTargetTransform.position += !isHorizontal ? new Vector3(0f, panVelocity, 0f) : new Vector3(panVelocity, 0f, 0f);

			float firstBoundExceed = CheckFirstBound();
			float secondBoundExceed = CheckSecondBound();

			if (firstBoundExceed >= boundExceed || secondBoundExceed >= boundExceed)
			{
				// Undoes the step that went too far before springing back, so the target never
				// rests past boundExceed.
				scrollTargetTransform.position = originalPosition;
				// A positive first-bound overshoot selects the first bound; any other case resets
				// against the second.
				ScrollToReset(firstBoundExceed > 0f);
				yield break;
			}
			else if (firstBoundExceed >= 0f || secondBoundExceed >= 0f)
			{
				panVelocity *= DampeningFactorPan;
			}

			ScrollPositionUpdated();

			panVelocity *= DampeningFactorPan;

			if (firstBoundExceed > 0f || secondBoundExceed > 0f)
			{
				if (Mathf.Abs(panVelocity) < 0.1f)
				{
					ScrollToReset(firstBoundExceed > 0f);
					yield break;
				}
			}

			if (Mathf.Abs(panVelocity) < 0.0001f)
			{
				yield break;
			}

			yield return new WaitForEndOfFrame();
		}
	}

	void CalculateVelocity(DPTouch touch)
	{
		Vector3 previoustouchingPosition = touchingPosition;
		touchingPosition = targetCamera.ScreenToWorldPoint(touch.touchPosition);

		// The default velocity is the last move's world delta, in units per frame.
		panVelocity = isHorizontal ? touchingPosition.x - previoustouchingPosition.x : touchingPosition.y - previoustouchingPosition.y;

		float timeDrag = Time.time - touchTime;

		// Quick flicks under 0.2 s use the whole drag instead: 3 units in 0.1 s gives 30 units/s,
		// divided by 50 gives 0.6 per frame. The check for a positive time also avoids dividing by
		// zero.
		if (timeDrag > 0f && timeDrag < 0.2f)
		{
			panVelocity = isHorizontal ? touchingPosition.x - touchPosition.x : touchingPosition.y - touchPosition.y;
			panVelocity = panVelocity / timeDrag / 50f;
		}
	}

	void ScrollToReset(bool isFirstBound)
	{
		Transform contentBorder = isFirstBound ? contentBorder1 : contentBorder2;
		Transform bound = isFirstBound ? bound1 : bound2;

		float position = isHorizontal ? contentBorder.position.x : contentBorder.position.y;
		float destination = isHorizontal ? bound.position.x : bound.position.y;

		// If the border has not reached its bound, the target jumps there at once. If it has
		// passed the bound, the target tweens back over 0.25 s.
		if (isFirstBound ? position < destination : position > destination)
		{
			float difference = destination - position;

			scrollTargetTransform.position += new Vector3(difference * (isHorizontal ? 1 : 0), difference * (isHorizontal ? 0 : 1), 0f);
		}
		else if (isFirstBound ? position > destination : position < destination)
		{
			float difference = destination - position;

			Vector3 targetPosition = scrollTargetTransform.localPosition + new Vector3(difference * (isHorizontal ? 1 : 0), difference * (isHorizontal ? 0 : 1), 0f);

			// ClearTween on completion drops the reference so StopScrollMove does not kill a
			// finished tween.
			scrollTween = scrollTargetTransform.DOLocalMove(targetPosition, 0.25f).SetEase(Ease.OutSine).OnComplete(ClearTween);
		}

		ScrollPositionUpdated();
	}

	void ClearTween()
	{
		if (scrollTween != null && scrollTween.IsPlaying())
			scrollTween.Kill();

		scrollTween = null;
	}

	void ScrollPositionUpdated()
	{
		signalScrollPosition.Dispatch();
	}

	public float ScrollPercent
	{
		get
		{
			// The scrollable range is the content span minus the bound span. With a content span
			// of 10 and a bound span of 4, the range is 6.
			float startBound = isHorizontal ? bound2.position.x - bound1.position.x : bound2.position.y - bound1.position.y;
			float maxScrollSize = isHorizontal ? contentBorder2.position.x - contentBorder1.position.x : contentBorder2.position.y - contentBorder1.position.y;
			maxScrollSize -= startBound;

			// How far bound1 sits past contentBorder1, clamped to 0..range. With the range of 6,
			// an offset of 3 yields 0.5.
			float scrollSize = isHorizontal ? bound1.position.x - contentBorder1.position.x : bound1.position.y - contentBorder1.position.y;

			scrollSize = scrollSize > maxScrollSize ? maxScrollSize : scrollSize;
			scrollSize = scrollSize > 0f ? scrollSize : 0f;

			return scrollSize / maxScrollSize;
		}
	}

	public void SetPositionByPercent(float percent)
	{
		float startBound = isHorizontal ? bound2.position.x - bound1.position.x : bound2.position.y - bound1.position.y;
		float maxScrollSize = isHorizontal ? contentBorder2.position.x - contentBorder1.position.x : contentBorder2.position.y - contentBorder1.position.y;
		maxScrollSize -= startBound;

		float scrollSize = isHorizontal ? bound1.position.x - contentBorder1.position.x : bound1.position.y - contentBorder1.position.y;

		// Moving the content in the positive direction shrinks that offset, so the target is
		// shifted by the negative difference. From an offset of 3, a percent of 1 with a range of
		// 6 moves it by -3. The scroll-position signal is not dispatched here.
		float scrollDif = maxScrollSize * percent - scrollSize;

		scrollTargetTransform.position = new Vector3(scrollTargetTransform.position.x - (isHorizontal ? 1 : 0) * scrollDif, scrollTargetTransform.position.y - (isHorizontal ? 0 : 1) * scrollDif, scrollTargetTransform.position.z);
	}
}
