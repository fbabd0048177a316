using System;
using UnityEngine;

namespace ZenvoRix {

    public enum DPDragModeType {
        Idle,
        MoveTransform
    }

    /// <summary>
    /// Where a drag may go: the finger is projected onto the fallback plane when one is set.
    /// </summary>
    [Serializable]
    public class DPDragAreaController {
        public DPPlane fallbackPlane;
    }

    /// <summary>
    /// Drags this transform with the finger that touched one of its receivers. With autoStartStop
    /// the drag starts on that touch (or as soon as autoStartStop is switched on while the finger
    /// is still down); the drag ends when the finger lifts or on ForceStopDragging. In Idle mode,
    /// or switched off, it takes no touches.
    /// </summary>
    public abstract class DPDrag : MonoBehaviour {

        [Serializable]
        public class DragSettings {
            public Camera raycastCamera;
            public DPRaycastReceiver[] raycastReceivers = new DPRaycastReceiver[0];
            public float moveSpeed = 10f;
            public bool autoStartStop = true;
        }

        public event Action<DPDrag> OnDragStart;
        public event Action<DPDrag> OnDragging;
        public event Action<DPDrag> OnDragEnd;

        [SerializeField] private DragSettings settings = new DragSettings();
        [SerializeField] private DPDragAreaController dragAreaController = new DPDragAreaController();
        [SerializeField] private DPDragModeType mode = DPDragModeType.MoveTransform;

        private int touchId = -1;
        private Vector2 touchPosition;
        private Vector3 grabOffset;
        private Vector3 targetPosition;
        private bool isDragging;
        private bool listeningToInput;

        public DragSettings Settings {
            get { return settings; }
        }

        public DPDragAreaController DragAreaController {
            get { return dragAreaController; }
        }

        public void SetMode(DPDragModeType mode) {
            this.mode = mode;
            if (mode == DPDragModeType.Idle) {
                ForceStopDragging();
                ReleaseTouch();
            }
        }

        /// <summary>
        /// Starts dragging with the given touch even when autoStartStop is off.
        /// </summary>
        public void ForceStartDragging(DPRaycastHit hit) {
            if (isDragging) {
                return;
            }
            HoldTouch(hit.touch);
            StartDragging(hit);
        }

        public void ForceStopDragging() {
            if (!isDragging) {
                return;
            }
            isDragging = false;
            transform.position = targetPosition;
            ReleaseTouch();

            if (OnDragEnd != null) {
                OnDragEnd(this);
            }
        }

        /// <summary>
        /// The world point under a screen position, on this drag's plane.
        /// </summary>
        protected abstract Vector3 ScreenToDragPoint(Vector2 screenPosition);

        protected Camera DragCamera {
            get { return settings.raycastCamera != null ? settings.raycastCamera : Camera.main; }
        }

        protected virtual void Start() {
            ListenToReceivers(true);
        }

        protected virtual void OnEnable() {
            ListenToReceivers(true);
        }

        protected virtual void OnDisable() {
            ForceStopDragging();
            ReleaseTouch();
        }

        protected virtual void OnDestroy() {
            ListenToReceivers(false);
            ListenToInput(false);
        }

        protected virtual void Update() {
            if (!isDragging) {
                return;
            }

            // Each frame covers moveSpeed * 10 * deltaTime of the way left (3 at 60 fps: half of
            // it); zero or less follows the finger at once.
            float step = settings.moveSpeed > 0 ? Mathf.Clamp01(settings.moveSpeed * 10f * Time.deltaTime) : 1f;
            transform.position = Vector3.Lerp(transform.position, targetPosition, step);

            if (OnDragging != null) {
                OnDragging(this);
            }
        }

        /// <summary>
        /// Without receivers set, the drag listens to the receivers on this object and below.
        /// </summary>
        private void ListenToReceivers(bool listen) {
            if (!Application.isPlaying) {
                return;
            }
            if (settings.raycastReceivers == null || settings.raycastReceivers.Length == 0) {
                settings.raycastReceivers = GetComponentsInChildren<DPRaycastReceiver>(true);
            }

            foreach (DPRaycastReceiver receiver in settings.raycastReceivers) {
                if (receiver == null) {
                    continue;
                }
                receiver.OnTouch -= HandleOnReceiverTouch;
                if (listen) {
                    receiver.OnTouch += HandleOnReceiverTouch;
                }
            }
        }

        private void HandleOnReceiverTouch(DPRaycastHit hit) {
            // A touch handed on to an item while it is still hidden (the washing machine shows it
            // right after) starts its drag too; a disabled drag takes none.
            if (!enabled || mode == DPDragModeType.Idle || touchId != -1) {
                return;
            }
            HoldTouch(hit.touch);
            if (settings.autoStartStop) {
                StartDragging(hit);
            }
        }

        private void HoldTouch(DPTouch touch) {
            touchId = touch.fingerId;
            touchPosition = touch.touchPosition;
            ListenToInput(true);
        }

        private void ReleaseTouch() {
            touchId = -1;
            ListenToInput(false);
        }

        private void StartDragging(DPRaycastHit hit) {
            if (mode == DPDragModeType.Idle) {
                return;
            }
            isDragging = true;
            touchPosition = hit.touch.touchPosition;
            grabOffset = transform.position - ScreenToDragPoint(touchPosition);
            targetPosition = transform.position;

            if (OnDragStart != null) {
                OnDragStart(this);
            }
        }

        private void ListenToInput(bool listen) {
            if (listen == listeningToInput) {
                return;
            }
            listeningToInput = listen;

            if (listen) {
                DPInput.Instance.OnTouching += HandleOnTouching;
                DPInput.Instance.OnTouchUp += HandleOnTouchUp;
            } else if (DPInput.HasInstance) {
                DPInput.Instance.OnTouching -= HandleOnTouching;
                DPInput.Instance.OnTouchUp -= HandleOnTouchUp;
            }
        }

        private void HandleOnTouching(DPTouch touch) {
            if (touch.fingerId != touchId) {
                return;
            }
            touchPosition = touch.touchPosition;

            if (!isDragging && settings.autoStartStop && isActiveAndEnabled) {
                StartDragging(new DPRaycastHit(touch, ScreenToDragPoint(touchPosition), DragCamera));
            }
            if (isDragging) {
                targetPosition = ScreenToDragPoint(touchPosition) + grabOffset;
            }
        }

        private void HandleOnTouchUp(DPTouch touch) {
            if (touch.fingerId != touchId) {
                return;
            }
            if (isDragging) {
                targetPosition = ScreenToDragPoint(touch.touchPosition) + grabOffset;
                ForceStopDragging();
            }
            ReleaseTouch();
        }
    }
}
