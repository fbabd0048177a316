/*
 * Moves a 2D camera over a stack of floor levels. One tracked finger drags a hidden target
 * transform, and the camera eases toward that target each frame with a per-frame step bounded by
 * CameraMaxSpeed. A drag is horizontal until its swipe is classified; if it is classified as
 * vertical, releasing it either snaps back to the current floor or, beyond 20% of the floor
 * collider height, starts a move to the neighbouring floor. During that move, drag input is
 * ignored until the camera arrives. Registered draggable items push the target sideways near the
 * screen's left or right edge, and can trigger floor moves after staying near the top or bottom.
 * Initialize must run before Update does anything.
 */
using System.Collections.Generic;
using ZenvoRix;
using UnityEngine;

public sealed class CameraController : SaveableObjectStatic, IInitializeable
{
    #region TYPES
    /// <summary>
    /// In Idle, touch and navigation are processed. MovingToFloorLevel only eases the camera until
    /// it arrives. Locked skips all updates, and drag movement is ignored.
    /// </summary>
    private enum CameraControllerState
    {
        Idle,
        MovingToFloorLevel,
        Locked
    }
    #endregion

    #region VARIABLES
    /// <summary>
    /// The lerp fraction per frame is Time.deltaTime * CameraLerp; at 60 fps, 9/60 closes 15% of
    /// the remaining gap each frame.
    /// </summary>
    public float CameraLerp = 9.0f;
    /// <summary>
    /// Used as the bounds passed to CopyClampMagnitude for each frame's camera displacement.
    /// </summary>
    public float CameraMaxSpeed = 12.0f;
    /// <summary>
    /// Multiplies the last drag delta on release to throw the target further; a last-frame delta of
    /// 0.1 gives an extra 1.0 world units.
    /// </summary>
    public float RollOutSpeed = 10.0f;

    [SerializeField]
    private CameraFloorLevel currentFloorLevel;
    /// <summary>
    /// Non-null only while state is MovingToFloorLevel.
    /// </summary>
    private CameraFloorLevel targetFloorLevel;

    [SerializeField]
    private CameraFloorLevelContainer floorLevelContainer;

    private Transform cameraTransform;
    /// <summary>
    /// A separate GameObject that touch and navigation move; the camera itself only follows it in
    /// MoveCamera.
    /// </summary>
    private Transform cameraTarget;

    /// <summary>
    /// Seconds an item must stay in an Up or Down zone before a floor move is triggered.
    /// </summary>
    private const float FloorLevelTriggerTime = 1.0f;
    /// <summary>
    /// This value and the next are fractions of a floor collider's height, not world units.
    /// </summary>
    private const float FloorLevelMinDistanceToMove = .2f;
    private const float FloorLevelCompleteMoveDistance = .05f;
    /// <summary>
    /// Screen-space path length of the current drag, in pixels, used to decide when the swipe
    /// direction is fixed.
    /// </summary>
    private float totalTouchDistance;

    private Vector2 startTouchPosition;
    private Vector2 lastTouchPosition;
    private Vector2 currentTouchPosition;

    private Vector3 lastTouchWorldPosition;
    private Vector3 currentTouchWorldPosition;

    /// <summary>
    /// Null when no finger is tracked; while it is set, other fingers are ignored.
    /// </summary>
    private int? currentTouchId;

    private Ray ray;
    /// <summary>
    /// The latest drag step in world units, kept so the release can roll the target out along it.
    /// </summary>
    private Vector3 cameraTargetDeltaPosition;
    private Vector3 cameraTargetPosition;
    /// <summary>
    /// Set by CalculateCameraTargetPositionMinMax; every clamped target write stays inside these.
    /// </summary>
    private Vector2 cameraTargetPositionMin;
    private Vector2 cameraTargetPositionMax;

    /// <summary>
    /// The camera position after the last MoveCamera. Per-frame deltas and the floor-arrival check
    /// are measured from it.
    /// </summary>
    private Vector3 lastCameraPosition;
    private Vector3 currentCameraPosition;
    private Vector3 deltaCameraPosition;

    /// <summary>
    /// Decided once per drag, after the minimum distance; until then the drag is horizontal.
    /// </summary>
    private bool isTouchVertical;
    private bool isTouchDistanceChecked;

    private CameraControllerDirection touchDirection;

    private CameraControllerState state;

    private List<CameraControllerNavigationItem> navigationItems = new List<CameraControllerNavigationItem>();

    /// <summary>
    /// Gates Update and keeps input handlers from being subscribed twice.
    /// </summary>
    private bool initialized;
    #endregion

    #region PROPERTIES
    public CameraFloorLevel CurrentFloorLevel
    {
        get { return currentFloorLevel; }
    }

    public CameraFloorLevelContainer FloorLevelContainer
    {
        get { return floorLevelContainer; }
    }

    public Camera MainCamera { get; private set; }
    #endregion

    #region METHODS
    /// <summary>
    /// Order matters: the target must exist before AlignCameraImmediately reads it. The container
    /// then turns every floor's edge linkers off, and afterwards only the current floor's are
    /// turned back on. Touch listening starts only once, and only in play mode.
    /// </summary>
    public void Initialize()
    {
        cameraTransform = transform;
        MainCamera = GetComponent<Camera>();

        InitializeCameraTarget();
        AlignCameraImmediately();
        floorLevelContainer.Initialize();
        EnableFloorEdgeLinker(currentFloorLevel);

        if (!initialized && Application.isPlaying)
        {
            ListenToTouchEvent();
            initialized = true;
        }
    }

    #region SAVES
    public override void ApplySaveData(SaveData data)
    {
        base.ApplySaveData(data);

        CameraSaveData cameraSaveData = data as CameraSaveData;
        // The saved target position becomes the camera position. If the saved index is out of
        // range, the current floor is kept.
        cameraTransform.position = cameraSaveData.Position;
        // TryGetFloor writes null for a bad index, so the previous floor is restored below.
        CameraFloorLevel previousFloorLevel = currentFloorLevel;
        floorLevelContainer.TryGetFloor(cameraSaveData.FloorIndex, out currentFloorLevel);
        if (currentFloorLevel == null)
        {
            currentFloorLevel = previousFloorLevel;
        }

        // Bounds are recomputed for the possibly changed floor before the camera is snapped into
        // them.
        InitializeCameraTarget();
        AlignCameraImmediately();
        EnableFloorEdgeLinker(currentFloorLevel);
    }

    public override SaveData GetSaveData()
    {
        CameraSaveData data = new CameraSaveData(base.GetSaveData());

        // The target position is stored rather than the camera's, so an ease still in progress is
        // saved as finished.
        data.Position = cameraTarget.position;
        // GetFloorIndex returns 0 for an unknown floor.
        data.FloorIndex = floorLevelContainer.GetFloorIndex(currentFloorLevel);

        return data;
    }
    #endregion

    #region BEHAVIOUR
    private new void OnDestroy()
    {
        CleanTouchEvent();
    }
    #endregion

    #region TOUCH
    private void ListenToTouchEvent()
    {
        DPInput.Instance.OnTouchDown += HandleOnTouchDown;
        DPInput.Instance.OnTouching += HandleOnTouching;
        DPInput.Instance.OnTouchUp += HandleOnTouchUp;
    }

    private void CleanTouchEvent()
    {
        // Handlers are only ever subscribed in play mode, so there is nothing to remove otherwise.
        if (Application.isPlaying)
        {
            DPInput.Instance.OnTouchDown -= HandleOnTouchDown;
            DPInput.Instance.OnTouching -= HandleOnTouching;
            DPInput.Instance.OnTouchUp -= HandleOnTouchUp;
        }
    }

    private bool AssertCurrentTouch(ZenvoRix.DPTouch touch)
    {
        return currentTouchId.HasValue && currentTouchId.Value == touch.fingerId;
    }

    /// <summary>
    /// Converts the screen point to world space and raycasts for ICameraBlocker hits. Any hit
    /// counts as a touch on an item, and a drag is not started from it.
    /// </summary>
    private bool OnItem(Vector3 screenPosition)
    {
        bool onItem = false;
        List<ICameraBlocker> result;
        if (SortedRaycaster.RaycastForwardUnsorted((Vector2) MainCamera.ScreenToWorldPoint(screenPosition), -1,
            out result))
        {
            onItem = true;
        }
        return onItem;
    }

    private void HandleOnTouchDown(ZenvoRix.DPTouch touch)
    {
        // State is not checked here, so a finger can be tracked during a floor move.
        // HandleOnTouching ignores it until the state is Idle again.
        if (!currentTouchId.HasValue && !OnItem(touch.touchPosition))
        {
            totalTouchDistance = 0.0f;
            isTouchDistanceChecked = false;
            cameraTargetDeltaPosition = Vector3.zero;

            isTouchVertical = false;

            currentTouchId = touch.fingerId;
            startTouchPosition = touch.touchPosition;
            lastTouchPosition = touch.touchPosition;
        }
    }

    /// <summary>
    /// Handles each move of the tracked finger while Idle. Both screen points are converted to
    /// world positions, and the pixel distance between them is added to the path length. When the
    /// path first reaches the calculator's minimum distance, the direction from the touch start is
    /// fixed. Every move then shifts the target by the world-space step.
    /// </summary>
    private void HandleOnTouching(ZenvoRix.DPTouch touch)
    {
        if (state != CameraControllerState.Idle)
        {
            return;
        }
        if (AssertCurrentTouch(touch) && touch.touchPhase == TouchPhase.Moved)
        {
            currentTouchPosition = touch.touchPosition;
            currentTouchWorldPosition = GetTouchWorldPosition(currentTouchPosition);
            totalTouchDistance += Vector2.Distance(currentTouchPosition, lastTouchPosition);
            // Must run before lastTouchPosition is overwritten on the next line, or the step would
            // be zero.
            lastTouchWorldPosition = GetTouchWorldPosition(lastTouchPosition);
            lastTouchPosition = currentTouchPosition;
            if (!isTouchDistanceChecked && CameraControllerTouchCalculator.AssertMinTouchDistance(totalTouchDistance))
            {
                isTouchDistanceChecked = true;

                touchDirection = CameraControllerTouchCalculator.GetTouchDirection(startTouchPosition, lastTouchPosition);

                // The direction is tested as a bit flag against Vertical.
                isTouchVertical = (touchDirection & CameraControllerDirection.Vertical) != 0;
            }
            MoveCameraTarget(lastTouchWorldPosition, currentTouchWorldPosition, isTouchVertical);
        }
    }

    /// <summary>
    /// A vertical drag is resolved into a floor move or a snap-back, and its y delta is cleared.
    /// The remaining horizontal delta is then scaled by RollOutSpeed and clamped into the bounds.
    /// </summary>
    private void HandleOnTouchUp(ZenvoRix.DPTouch touch)
    {
        if (AssertCurrentTouch(touch))
        {
            if (state == CameraControllerState.Idle && isTouchVertical)
            {
                TryMoveCameraVertically();
                cameraTargetDeltaPosition.y = 0.0f;
            }

            currentTouchId = null;

            cameraTargetPosition = cameraTarget.position + RollOutSpeed * cameraTargetDeltaPosition;
            ClampCameraTargetPosition();
        }
    }
    #endregion

    #region EXTERNAL QUERIES
    public Vector2 WorldToClosestFloorportPoint(Vector2 worldPosition)
    {
        return floorLevelContainer.WorldToClosestFloorportPoint(worldPosition);
    }
    #endregion

    #region NAVIGATION
    /// <summary>
    /// Registering the same item twice is ignored.
    /// </summary>
    public void AddDynamicTarget(ItemDraggable target)
    {
        CameraControllerNavigationItem newNavigationItem =
            navigationItems.Find((CameraControllerNavigationItem trigger) => trigger.Item == target);
        if (newNavigationItem == null)
        {
            newNavigationItem = new CameraControllerNavigationItem(target);
            navigationItems.Add(newNavigationItem);
        }
    }

    public void RemoveDynamicTarget(ItemDraggable target)
    {
        navigationItems.RemoveAll((CameraControllerNavigationItem trigger) => trigger.Item == target);
        // The item is also removed from the shared queue, so it stops steering even if it is still
        // the head.
        CameraControllerNavigationItem.ItemQueue.RemoveAll((CameraControllerNavigationItem trigger) => trigger.Item == target);
    }
    #endregion

    #region FLOOR LINKERS
    /// <summary>
    /// A lock is only taken from Idle, so a lock requested during a floor move is dropped.
    /// </summary>
    public void LockCameraMovement()
    {
        if (state == CameraControllerState.Idle)
        {
            state = CameraControllerState.Locked;
        }
    }

    /// <summary>
    /// Only a Locked state is released; a floor move in progress is left alone.
    /// </summary>
    public void UnlockCameraMovement()
    {
        if (state == CameraControllerState.Locked)
        {
            state = CameraControllerState.Idle;
        }
    }

    public void MoveToNextFloorLevel()
    {
        MoveToFloorLevel(true);
    }

    public void MoveToPreviousFloorLevel()
    {
        MoveToFloorLevel(false);
    }

    private bool GetNextFloorLevel(out CameraFloorLevel nextFloorLevel)
    {
        return floorLevelContainer.GetFloorLevelNeighbour(out nextFloorLevel, currentFloorLevel, true);
    }

    private bool GetPreviousFloorLevel(out CameraFloorLevel previousFloorLevel)
    {
        return floorLevelContainer.GetFloorLevelNeighbour(out previousFloorLevel, currentFloorLevel, false);
    }

    /// <summary>
    /// The neighbour lookup returns false at either end of the list, and then nothing happens.
    /// Otherwise, the current floor's edge linkers are turned off and the tracked finger is
    /// dropped. Only the target's y is changed, written directly without clamping, while x is kept.
    /// </summary>
    private void MoveToFloorLevel(bool moveToNext)
    {
        if (state == CameraControllerState.Idle &&
            floorLevelContainer.GetFloorLevelNeighbour(out targetFloorLevel, currentFloorLevel, moveToNext))
        {
            state = CameraControllerState.MovingToFloorLevel;
            DisableFloorEdgeLinker(currentFloorLevel);
            currentTouchId = null;
            cameraTargetPosition.y = targetFloorLevel.transform.position.y;
            cameraTarget.position = cameraTargetPosition;
        }
    }

    private void TryToCompleteMoveToFloorLevel()
    {
        if (state == CameraControllerState.MovingToFloorLevel)
        {
            // The gap is measured in target-floor heights: with a collider height of 10, a gap of
            // 0.4 gives 0.04, below 0.05, so the camera has arrived.
            float distance = Mathf.Abs(targetFloorLevel.transform.position.y - lastCameraPosition.y) / targetFloorLevel.FloorCollider.size.y;
            if (distance < FloorLevelCompleteMoveDistance)
            {
                currentFloorLevel = targetFloorLevel;
                targetFloorLevel = null;
                // Must run after currentFloorLevel is switched, because the bounds come from the
                // new floor and its neighbours.
                CalculateCameraTargetPositionMinMax();
                state = CameraControllerState.Idle;
                EnableFloorEdgeLinker(currentFloorLevel);
            }
        }
    }

    private void EnableFloorEdgeLinker(CameraFloorLevel floorLevel)
    {
        floorLevel.ToggleEdgeLinkers(true);
    }

    private void DisableFloorEdgeLinker(CameraFloorLevel floorLevel)
    {
        floorLevel.ToggleEdgeLinkers(false);
    }
    #endregion

    #region CAMERA MOVEMENT

    /// <summary>
    /// The target object is created only once. Later calls reset it to the camera's pose and
    /// recompute the bounds.
    /// </summary>
    private void InitializeCameraTarget()
    {
        if (cameraTarget == null)
        {
            cameraTarget = new GameObject("CameraTarget").GetComponent<Transform>();
        }
        cameraTarget.position = cameraTransform.position;
        cameraTarget.rotation = cameraTransform.rotation;
        cameraTargetPosition = cameraTarget.position;

        CalculateCameraTargetPositionMinMax();
    }

    private void CalculateCameraTargetPositionMinMax()
    {
        // Half of the visible width in world units, taken from viewport x 0 to 0.5.
        float cameraDeltaX = MainCamera.ViewportToWorldPoint(new Vector3(.5f, 0.0f, 0.0f)).x - MainCamera.ViewportToWorldPoint(new Vector3(0.0f, 0.0f, 0.0f)).x;
        float floorPositionX = currentFloorLevel.transform.position.x;
        float floorColliderSizeHalfX = currentFloorLevel.FloorCollider.size.x / 2.0f;
        float floorColliderOffsetX = currentFloorLevel.FloorCollider.offset.x;
        // Keeps the view's edges inside the floor collider. For a floor at x 0, collider width 40,
        // offset 0 and half view 8, the target x ranges over [-12, 12].
        cameraTargetPositionMin.x = floorPositionX - floorColliderSizeHalfX + floorColliderOffsetX + cameraDeltaX;
        cameraTargetPositionMax.x = floorPositionX + floorColliderSizeHalfX + floorColliderOffsetX - cameraDeltaX;

        CameraFloorLevel floorLevel;

        // The y range spans from the previous floor's y to the next floor's y, so a vertical drag
        // can reach either neighbour. At either end of the list it stops at the current floor's y.
        cameraTargetPositionMin.y = GetPreviousFloorLevel(out floorLevel) ? floorLevel.transform.position.y : currentFloorLevel.transform.position.y;

        cameraTargetPositionMax.y = GetNextFloorLevel(out floorLevel) ? floorLevel.transform.position.y : currentFloorLevel.transform.position.y;
    }

    /// <summary>
    /// Each item's viewport position is refreshed first, which reorders the shared queue. Only the
    /// queue head then acts. Left and right move the target a set amount per call. Up and Down
    /// trigger a floor move after the item has stayed in the zone longer than
    /// FloorLevelTriggerTime, and then its timer is reset.
    /// </summary>
    private void UpdateDynamicTargets()
    {
        foreach (CameraControllerNavigationItem trigger in navigationItems)
        {
            Vector2 viewportPosition = MainCamera.WorldToViewportPoint(trigger.Item.transform.position);
            trigger.UpdateDirection(viewportPosition);
        }

        if (CameraControllerNavigationItem.ItemQueue.Count > 0)
        {
            CameraControllerNavigationItem controllerNavigationItem = CameraControllerNavigationItem.ItemQueue[0];
            controllerNavigationItem.UpdateTime();

            const float deltaMovement = .5f;
            float cameraMovement = 0;
            if (controllerNavigationItem.ItemDirection == CameraControllerDirection.Left)
            {
                //the closer it gets to the left edge of the screen, the faster the camera will move
                cameraMovement = -deltaMovement * (1 - (controllerNavigationItem.ViewportPosition.x * 5));
            }
            else if (controllerNavigationItem.ItemDirection == CameraControllerDirection.Right)
            {
                //the closer it gets to the right edge of the screen, the faster the camera will move
                cameraMovement = deltaMovement * (controllerNavigationItem.ViewportPosition.x - 0.8f) * 5;
            }
            else if (controllerNavigationItem.ItemTime > FloorLevelTriggerTime)
            {
                if (controllerNavigationItem.ItemDirection == CameraControllerDirection.Up)
                {
                    MoveToNextFloorLevel();
                }
                else if (controllerNavigationItem.ItemDirection == CameraControllerDirection.Down)
                {
                    MoveToPreviousFloorLevel();
                }
                controllerNavigationItem.ResetTime();
            }
            if (cameraMovement != 0)
            {
                cameraTargetPosition = cameraTarget.position + new Vector3(cameraMovement, 0.0f, 0.0f);
                ClampCameraTargetPosition();
            }
        }
    }

    /// <summary>
    /// Jumps the camera to the clamped target with no easing. lastCameraPosition is synced so the
    /// jump is not counted as a MoveCamera delta.
    /// </summary>
    private void AlignCameraImmediately()
    {
        cameraTargetPosition = cameraTarget.position;
        ClampCameraTargetPosition();
        cameraTransform.position = cameraTargetPosition;
        lastCameraPosition = cameraTransform.position;
    }

    /// <summary>
    /// Most target writes go through here; MoveToFloorLevel and the snap-back in
    /// TryMoveCameraVertically write the target directly.
    /// </summary>
    private void ClampCameraTargetPosition()
    {
        cameraTargetPosition.x = Mathf.Clamp(cameraTargetPosition.x, cameraTargetPositionMin.x,
            cameraTargetPositionMax.x);
        cameraTargetPosition.y = Mathf.Clamp(cameraTargetPosition.y, cameraTargetPositionMin.y,
            cameraTargetPositionMax.y);

        cameraTarget.position = cameraTargetPosition;
    }

    private void TryMoveCameraVertically()
    {
        // The offset is measured in floor heights: a target 2.5 above a floor of height 10 gives
        // 0.25, which reaches 0.2 and moves toward the next floor. A positive offset selects the
        // next floor in the list.
        float cameraTargetPositionDistanceToFloorOffset = (cameraTargetPosition.y - currentFloorLevel.transform.position.y) / currentFloorLevel.FloorCollider.size.y;
        if (Mathf.Abs(cameraTargetPositionDistanceToFloorOffset) >= FloorLevelMinDistanceToMove)
        {
            MoveToFloorLevel(cameraTargetPositionDistanceToFloorOffset > 0);
        }
        else
        {
            // Below the threshold, the target returns to the current floor's y.
            cameraTargetPosition.y = currentFloorLevel.transform.position.y;
            cameraTarget.position = cameraTargetPosition;
        }
    }

    private Vector3 GetTouchWorldPosition(Vector2 touchPosition)
    {
        ray = MainCamera.ScreenPointToRay(touchPosition);
        // Takes the ray's origin and replaces z with the current floor's z.
        return ray.GetPoint(0.0f).CopyChangeZ(currentFloorLevel.transform.position.z);
    }

    private void MoveCameraTarget(Vector3 lastTouchWorldPosition, Vector3 currentTouchWorldPosition, bool moveVertically)
    {
        // Last minus current, so the scene follows the finger: dragging right moves the target
        // left.
        cameraTargetDeltaPosition = lastTouchWorldPosition - currentTouchWorldPosition;
        if (moveVertically)
        {
            cameraTargetDeltaPosition.x = 0.0f;
        }
        else
        {
            cameraTargetDeltaPosition.y = 0.0f;
        }

        cameraTargetPosition = cameraTarget.position + cameraTargetDeltaPosition;
        ClampCameraTargetPosition();
    }

    /// <summary>
    /// Does nothing until Initialize has run. Dynamic targets only steer in Idle, and Locked skips
    /// movement entirely.
    /// </summary>
    private void Update()
    {
        if (!initialized)
        {
            return;
        }
        switch (state)
        {
            case CameraControllerState.Idle:
                UpdateDynamicTargets();
                MoveCamera();
                break;
            case CameraControllerState.MovingToFloorLevel:
                MoveCamera();
                TryToCompleteMoveToFloorLevel();
                break;
            case CameraControllerState.Locked:
                break;
            default:
                break;
        }
    }

    private void MoveCamera()
    {
        // With dt 1/60 and CameraLerp 9, the camera closes 15% of its remaining distance to the
        // target this frame.
        currentCameraPosition = Vector3.Lerp(cameraTransform.position, cameraTarget.position, Time.deltaTime * CameraLerp);
        // The step is measured from lastCameraPosition, so any other change to the transform since
        // the last frame is also included before clamping.
        deltaCameraPosition = currentCameraPosition - lastCameraPosition;
        deltaCameraPosition = deltaCameraPosition.CopyClampMagnitude(-CameraMaxSpeed, CameraMaxSpeed);
        cameraTransform.position += deltaCameraPosition;
        lastCameraPosition = cameraTransform.position;
    }
    #endregion
    #endregion
}
