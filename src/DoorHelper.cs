/*
 * Slides two door halves with DOTween between their recorded starting positions and the positions
 * of two target transforms, opening and closing in turn on each Toggle. Toggle calls Initialize
 * first, so the closed positions are captured once, before the first slide moves anything. While a
 * slide runs, the isAnimating flag rejects further toggles, and a tween's completion callback
 * clears it. The open and close UnityEvents fire when a slide starts, not when it ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class DoorHelper : MonoBehaviour, IInitializeable
{
    [SerializeField]
    private Transform left;
    [SerializeField]
    private Transform right;
    [SerializeField]
    private Transform leftTarget;
    [SerializeField]
    private Transform rightTarget;
    [SerializeField]
    private float duration;
    [SerializeField]
    private UnityEvent onInit;
    [SerializeField]
    private UnityEvent onOpen;
    [SerializeField]
    private UnityEvent onClose;

    private bool initialized;
    /// <summary>
    /// World positions of the halves at initialization; Close slides back to these, so moving the
    /// door object afterwards does not move the closed spot.
    /// </summary>
    private Vector3 leftPosition;
    private Vector3 rightPosition;
    /// <summary>
    /// Doors start closed, so the first Toggle opens them.
    /// </summary>
    private bool closed = true;
    private bool isAnimating;

    private DG.Tweening.Tweener leftTweener;
    private DG.Tweening.Tweener rightTweener;

    void OnDestroy()
    {
        if(leftTweener != null)
            leftTweener.Kill(false);

        if (rightTweener != null)
            rightTweener.Kill(false);
    }

    public void Initialize()
    {
        if (initialized)
            return;

        if (onInit != null)
            onInit.Invoke();

        if(left != null)
            leftPosition = left.position;

        if(right != null)
            rightPosition = right.position;

        // Set last so a second call cannot re-fire onInit or overwrite the recorded closed
        // positions taken from a half-open door.
        initialized = true;
    }

    public void Toggle()
    {
        if (isAnimating)
            return;

        isAnimating = true;

        Initialize();

        if(closed)
            Open();
        else
            Close();
    }

    void Open ()
    {
        closed = false;

        if(left != null)
            leftTweener = left.DOMove(leftTarget.position, duration).OnComplete(OnTweenComplete);

        if(right != null)
            rightTweener = right.DOMove(rightTarget.position, duration).OnComplete(OnTweenComplete);

        if (onOpen != null)
            onOpen.Invoke();
    }

    void Close ()
    {
        closed = true;

        if(left != null)
            leftTweener = left.DOMove(leftPosition, duration).OnComplete(OnTweenComplete);
        
        if(right != null)
            rightTweener = right.DOMove(rightPosition, duration).OnComplete(OnTweenComplete);

        if (onClose != null)
            onClose.Invoke();
    }

    /// <summary>
    /// Both halves use the same duration, so either callback clearing the flag lets the next toggle
    /// start as both slides end.
    /// </summary>
    void OnTweenComplete()
    {
        isAnimating = false;
    }
}
