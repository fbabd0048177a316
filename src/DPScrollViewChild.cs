/*
 * Put on an item inside a scroll view so pressing it scrolls the view instead of dragging the
 * item. Init stops the drag's automatic start, stands an animal up, and routes the receiver's
 * touch to the scroll view. Moving the finger upward far enough releases the scroll view and
 * removes this component; removal restores the automatic start and the normal pose. The component
 * also destroys itself when the scroll view signals its own destruction.
 */
using DG.Tweening;
using ZenvoRix;
using UnityEngine;

public class DPScrollViewChild : MonoBehaviour
{
    private DPScrollView dpScrollView;
    private DPRaycastReceiver dpRaycastReceiver;
    private int fingerID = -1;
    private bool isTouch;

    private DPDrag2D drag2d;
    private Animal animal;

    private Vector2 touchPosition;

    protected Sequence scaleSequence;

    /// <summary>
    /// Restores what Init changed: automatic drag start and the animal's normal pose.
    /// </summary>
    private void OnDestroy()
    {
        TryKillTweens();
        ClearListener();

        if (dpScrollView != null)
        {
            dpScrollView.signalDestroy.RemoveOnce(OnDPScrollViewDestroy);
        }
        if (drag2d != null)
        {
            drag2d.Settings.autoStartStop = true;
        }
        if (animal != null)
        {
            animal.AnimalLimpManager.SetPose(AnimalLimpManager.AnimalPose.Normal);
        }
    }

    /// <summary>
    /// Must be called after the component is added. The raycast receiver is the first one in the
    /// DPDrag settings and is cached across calls.
    /// </summary>
    public void Init(DPScrollView dpScrollView)
    {
        this.dpScrollView = dpScrollView;
        this.dpScrollView.signalDestroy.AddOnce(OnDPScrollViewDestroy);

        if (dpRaycastReceiver == null)
        {
            dpRaycastReceiver = GetComponent<DPDrag>().Settings.raycastReceivers[0];
        }
        dpRaycastReceiver.OnTouch += OnTouch;

        drag2d = GetComponent<DPDrag2D>();
        animal = GetComponent<Animal>();
        if (drag2d != null)
        {
            drag2d.Settings.autoStartStop = false;
        }
        if (animal != null)
        {
            animal.AnimalLimpManager.SetPose(AnimalLimpManager.AnimalPose.Stand);
            animal.AnimalVisual.SetFace(AnimalFaceType.Normal);
            animal.AnimalLimpManager.BodyTransform.localRotation = Quaternion.identity;
        }
    }

    private void OnDPScrollViewDestroy()
    {
        Destroy(this);
    }

    /// <summary>
    /// Only the first press is handled. Global move and release events are subscribed here for that
    /// finger only.
    /// </summary>
    private void OnTouch(DPRaycastHit touch)
    {
        if (!isActiveAndEnabled || isTouch)
        {
            return;
        }
        isTouch = true;

        fingerID = touch.touch.fingerId;
        touchPosition = touch.touch.touchPosition;
        DPInput.Instance.OnTouchUp += OnTouchUp;
        DPInput.Instance.OnTouching += OnTouching;

        dpScrollView.OnTouch(touch);

        // The item scales up while pressed; DIsable scales it back down.
        scaleSequence = ItemTweener.ScaleUpItemDraggable(animal);
    }

    private void OnTouching(DPTouch touch)
    {
        if (!isTouch || touch.fingerId != fingerID)
        {
            return;
        }
        // Unity screen y grows upward, so this fires on an upward move: on a 1920-pixel-high
        // screen, more than about 113 pixels.
        if (touch.touchPosition.y - touchPosition.y > Screen.height / 17f)
        {
            // Restores the item immediately, because Destroy only removes the component at the end
            // of the frame.
            OnDestroy();
            dpScrollView.OnTouchUp(touch);

            Destroy(this);
        }
    }

    private void OnTouchUp(DPTouch touch)
    {
        if (!isTouch || touch.fingerId != fingerID)
        {
            return;
        }
        DIsable();
    }

    private void ClearListener()
    {
        if (dpRaycastReceiver != null)
        {
            dpRaycastReceiver.OnTouch -= OnTouch;
        }

        DPInput.Instance.OnTouching -= OnTouching;
        DPInput.Instance.OnTouchUp -= OnTouchUp;
    }

    /// <summary>
    /// Stops any tween on the transform plus the stored scale sequence.
    /// </summary>
    protected void TryKillTweens()
    {
        transform.DOKill();
        if (scaleSequence != null && scaleSequence.IsActive())
        {
            scaleSequence.Kill();
        }
    }

    /// <summary>
    /// Ends the current press without removing the component, so the item can be pressed again.
    /// </summary>
    public void DIsable()
    {
        isTouch = false;
        fingerID = -1;
        DPInput.Instance.OnTouchUp -= OnTouchUp;
        DPInput.Instance.OnTouching -= OnTouching;

        scaleSequence = ItemTweener.ScaleDownItemDraggable(animal);
    }
}
