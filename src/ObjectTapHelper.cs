/*
 * Turns raycast touch callbacks from one or more DPRaycastReceivers into four events: touch down,
 * drag past a distance, a quick tap, and the finger lifting anywhere on screen. Initialize
 * subscribes to every override receiver or, if none are set, to the first receiver found in the
 * children. Only one finger is tracked at a time. HandleOnTouch records its id, position and time,
 * and subscribes to the global DPInput touch-up. The drag and tap handlers only react to that
 * finger id. The global touch-up resets the tracking and unsubscribes.
 */
using UnityEngine;
using ZenvoRix;

public class ObjectTapHelper : MonoBehaviour, IInitializeable
{
    public DPRaycastReceiver[] overrideReceivers;
	public float releaseMoveLimit;
    public float releaseTimeLimit;

    /// <summary>
    /// A negative value turns drag detection off.
    /// </summary>
    public float dragDistance = -1;
    
    public DPRaycastHitEvent TouchPlay;
    public DPRaycastHitEvent TouchDragPlay;
    public DPRaycastHitEvent TouchAndReleasePlay;
	public DPTouchEvent TouchUpPlay;

    private float touchTime;
    private int touchPlayIndex;
    /// <summary>
    /// int.MaxValue means no finger is being tracked; touchUpID uses the same marker for the global
    /// lift.
    /// </summary>
    private int touchID = int.MaxValue;
    private int touchUpID = int.MaxValue;
    private int touchAndReleasePlayIndex;
    private Vector2 touchPosition;

    private bool initialized;

    private bool dragTriggered;
    
    void OnDestroy ()
    {
        if(DPInput.Instance != null)
            DPInput.Instance.OnTouchUp -= HandleOnTouchUp;

        for (int i = 0; i < overrideReceivers.Length; i++)
            RemoveReceiver(overrideReceivers[i]);
    }

    public void Initialize()
    {
        if (initialized)
            return;

        initialized = true;

        if (overrideReceivers.Length == 0)
        {
            var receiver = GetComponentInChildren<DPRaycastReceiver>();

			ListenToReceiver(receiver);
        }
        else
        {
            for (int i = 0; i < overrideReceivers.Length; i++)
				ListenToReceiver(overrideReceivers[i]);
        }
    }

    void ListenToReceiver(DPRaycastReceiver receiver)
    {
        if (receiver != null)
        {
            receiver.OnTouchAndRelease += HandleOnTouchAndRelease;
            receiver.OnTouching += HandleOnTouching;
            receiver.OnTouch += HandleOnTouch;
        }
    }

	void RemoveReceiver(DPRaycastReceiver receiver)
    {
        if (receiver != null)
        {
            receiver.OnTouchAndRelease -= HandleOnTouchAndRelease;
            receiver.OnTouching -= HandleOnTouching;
            receiver.OnTouch -= HandleOnTouch;
        }
    }

    
    void HandleOnTouching(DPRaycastHit touch)
    {
        // GetPersistentEventCount counts only listeners set in the inspector, so drag checks are
        // skipped unless one is assigned there.
        if(TouchDragPlay.GetPersistentEventCount() == 0)
            return;

        if (dragDistance < 0 || touch.touch.fingerId != touchID || dragTriggered)
            return;

        // Fires once per touch, because dragTriggered stays set until the finger is released or
        // lifted.
        if (Vector3.Distance(touch.touch.touchPosition, touchPosition) > dragDistance)
        {
            dragTriggered = true;
            TouchDragPlay.Invoke(touch);
        }
    }

    void HandleOnTouch(DPRaycastHit touch)
    {
        if (touchID != int.MaxValue)
            return;

        // Subscribed per touch, because a finger lifted off the receiver never reaches
        // HandleOnTouchAndRelease; HandleOnTouchUp removes it again.
        DPInput.Instance.OnTouchUp += HandleOnTouchUp;

        touchID = touch.touch.fingerId;
		touchUpID = touch.touch.fingerId;
        dragTriggered = false;

        touchPosition = touch.touch.touchPosition;
        touchTime = Time.time;

        TouchPlay.Invoke(touch);
    }
    
    void HandleOnTouchAndRelease(DPRaycastHit touch)
    {
        if (touch.touch.fingerId != touchID)
            return;

        // touchID is cleared so a new touch can start, while touchUpID stays set for the global
        // lift that follows.
        dragTriggered = false;
		touchID = int.MaxValue;

        if (releaseTimeLimit != 0 && (Time.time - touchTime) > releaseTimeLimit)
            return;

        if (releaseMoveLimit != 0)
        {
            // The limit is compared with the squared distance, so a limit of 100 allows up to 10
            // units of movement; a limit of zero disables either check.
            if ((touch.touch.touchPosition - touchPosition).sqrMagnitude > releaseMoveLimit)
                return;
        }

        TouchAndReleasePlay.Invoke(touch);
    }

    private void HandleOnTouchUp(DPTouch touch)
    {
        if (touchUpID != touch.fingerId)
            return;

        DPInput.Instance.OnTouchUp -= HandleOnTouchUp;
        dragTriggered = false;
        touchID = int.MaxValue;
		touchUpID = int.MaxValue;

		TouchUpPlay.Invoke(touch);
    }
    
}
