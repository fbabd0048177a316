/*
 * Makes a limb swing to trail the body it hangs from, and lets poses or hovering items hold it at
 * fixed angles. Each LateUpdate, while no lock, hold or reach is active, the body's movement since
 * the last frame picks a target angle; the limb then always eases toward targetRotation.
 * Initialize must run first to set the rest angle and subscribe to item hovers.
 */
using UnityEngine;
using System;

public class AnimalLimpMovement : MonoBehaviour, IInitializeable
{
    [Serializable]
    public struct MovementLimits
    {
        public float upperBoundAngle;
        public float lowerBoundAngle;
        public float defaultAngle;

        public float moveLeftLimit;
        public float moveRightLimit;
        public float moveUpLimit;
        public float moveDownLimit;
    }
    
    [SerializeField] private Transform referenceBody;
    [SerializeField] private float moveSpeedFactor = 1;
    [SerializeField] private ActionAreaAttachSlot attachSlot;
    [SerializeField] private MovementLimits dragLimits;

    private Vector2 lastPos;

    private Quaternion targetRotation;
    private Quaternion defaultRotation;

    private bool reachingToItem;
    
    /// <summary>
    /// LockToSit, LockToSleep and ReachItem skip an angle of -1, leaving the limb's target as it
    /// is.
    /// </summary>
    [SerializeField] private float lockedSitRotation = -1f;
    [SerializeField] private float lockedSleepRotation = -1f;
    [SerializeField] private float lockedReachItemRotation = -1f;
    private float sensitivity = 0.2f;
    
    private bool holdingItem;

    private bool locked;

    #region INITIALIZE

    public void Initialize()
    {   
        defaultRotation = Quaternion.Euler(0, 0, dragLimits.defaultAngle);

        if (attachSlot != null)
        {
            attachSlot.OnItemHoveringInArea += OnItemHoveredOver;
        }
    }
    
    public void OnItemHoveredOver(ItemDraggable item)
    {   
        ReachItem();
    }

    #endregion

    #region LOCKS

    public void LockToSleep()
    {   
        if (lockedSleepRotation != -1f)
        {            
            targetRotation = Quaternion.Euler(0, 0, lockedSleepRotation);
            this.locked = true;
        };
    }

    public void LockToSit()
    {   
        if (lockedSitRotation != -1f)
        {            
            targetRotation = Quaternion.Euler(0, 0, lockedSitRotation);
            this.locked = true;
        };
    }

    public void LockToStand()
    {   
        targetRotation = Quaternion.Euler(0, 0, dragLimits.moveUpLimit);
        this.locked = true;
    }

    public void LockToHold()
    {   
        targetRotation = Quaternion.Euler(0, 0, lockedReachItemRotation);
        this.holdingItem = true;
    }

    private void ReachItem()
    {   
        // Only reaches when free, not already reaching and a reach angle is set; the reach ends by
        // itself after half a second through StopReaching, which clears the flag so drag following
        // resumes.
        if (!locked && !reachingToItem && lockedReachItemRotation != -1f)
        {            
            targetRotation = Quaternion.Euler(0, 0, lockedReachItemRotation);
            this.reachingToItem = true;

            CancelInvoke("StopReaching");
            Invoke("StopReaching", .5f);
        }
    }

    private void StopReaching()
    {
        if (!locked)
        {
            Unlock();
        }

        reachingToItem = false;
    }

    public void Lock()
    {
        this.locked = true;
    }

    public void Unlock()
    {
        this.locked = false;
    }

    public void UnlockHold()
    {
        this.holdingItem = false;
    }

    #endregion

    private void LateUpdate()
    {
        // Drag following is skipped while locked, holding or reaching, so a lock's target angle
        // stays in place until unlocked.
        if (!locked && !holdingItem && !reachingToItem)
        {
            UpdateDragMovement();
        }

        LerpToTargetRotation();
    }

    #region DRAG

    void UpdateDragMovement()
    {   
        Vector2 deltaPos = (Vector2)referenceBody.transform.position - lastPos;

        //This assumes standard starting angle is 0°, otherwise it needs to be changed according to that standard.
        if (deltaPos != Vector2.zero && deltaPos.magnitude > 0.1f)
        {
            // Moves under 0.1 units a frame count as still and send the limb back to its rest
            // angle. Faster moves blend from the current rotation by magnitude times
            // moveSpeedFactor, clamped to 1: moving 0.3 units with factor 1 goes 30% of the way.
            targetRotation = CalculateTargetRotation(deltaPos);
            targetRotation = Quaternion.Lerp(transform.localRotation, targetRotation, deltaPos.magnitude * moveSpeedFactor);
        }
        else
        {
            targetRotation = defaultRotation;
        }
    }

    void LerpToTargetRotation()
    {
        // Eases a fifth of the remaining rotation each frame, then stores the body position so the
        // next delta covers one frame.
        transform.localRotation = Quaternion.Lerp( transform.localRotation, targetRotation, sensitivity );
        this.lastPos = (Vector2)referenceBody.transform.position;
    }

    Quaternion CalculateTargetRotation(Vector2 deltaPos)
    {
        float angle;

        var deltaPosNormalized = deltaPos.normalized;

        // Points against the movement so the limb trails behind: moving right, delta (1,0), gives
        // 180 degrees, and moving up, delta (0,1), gives -90, which the next line turns into 270.
        angle = Mathf.Atan2(deltaPosNormalized.y * -1, deltaPos.normalized.x * -1) * Mathf.Rad2Deg;

        angle = (angle + 360) % 360;

        angle = ClampAngle(angle, deltaPos);

        return Quaternion.Euler(0, 0, angle);
    }

    float ClampAngle(float angle, Vector2 deltaPos)
    {
        // Angles within the bounds are kept; otherwise the dominant axis of movement picks a fixed
        // limit, so delta (-0.5, 0.2) takes moveLeftLimit.
        if (angle >= dragLimits.lowerBoundAngle && angle <= dragLimits.upperBoundAngle)
        {
            return angle;
        }

        if( Mathf.Abs(deltaPos.x) > Mathf.Abs(deltaPos.y) )
        {
            return deltaPos.x < 0 ? dragLimits.moveLeftLimit : dragLimits.moveRightLimit;
        }
        else
        {
            return deltaPos.y < 0 ? dragLimits.moveDownLimit : dragLimits.moveUpLimit;
        }
    }

    #endregion
}
