using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZenvoRix {

    /// <summary>
    /// Reads the touches (or, with none, the left mouse button as finger 0) once per frame and
    /// hands each on as a DPTouch: OnTouchDown when it begins, OnTouching while it is held and
    /// OnTouchUp when it ends. Raycast cameras see each touch before the listeners of the events.
    /// </summary>
    public class DPInput : MonoBehaviour {

        public event Action<DPTouch> OnTouchDown;
        public event Action<DPTouch> OnTouching;
        public event Action<DPTouch> OnTouchUp;

        private const int MouseFingerId = 0;

        private static DPInput instance;

        private readonly List<DPRaycastCamera> raycastCameras = new List<DPRaycastCamera>();
        private Vector2 lastMousePosition;
        private bool mouseDown;

        /// <summary>
        /// Made on first use and kept across scene loads.
        /// </summary>
        public static DPInput Instance {
            get {
                if (instance == null) {
                    instance = FindObjectOfType<DPInput>();
                    if (instance == null) {
                        instance = new GameObject("DPInput").AddComponent<DPInput>();
                    }
                    DontDestroyOnLoad(instance.gameObject);
                }
                return instance;
            }
        }

        /// <summary>
        /// Lets listeners leave without making a new input object while the game shuts down.
        /// </summary>
        public static bool HasInstance {
            get { return instance != null; }
        }

        internal void AddRaycastCamera(DPRaycastCamera raycastCamera) {
            if (!raycastCameras.Contains(raycastCamera)) {
                raycastCameras.Add(raycastCamera);
            }
        }

        internal void RemoveRaycastCamera(DPRaycastCamera raycastCamera) {
            raycastCameras.Remove(raycastCamera);
        }

        private void Awake() {
            if (instance != null && instance != this) {
                Destroy(this);
                return;
            }
            instance = this;
        }

        private void OnDestroy() {
            if (instance == this) {
                instance = null;
            }
        }

        private void Update() {
            if (Input.touchCount > 0) {
                for (int i = 0; i < Input.touchCount; i++) {
                    Touch touch = Input.GetTouch(i);
                    Dispatch(new DPTouch(touch.fingerId, touch.position, touch.phase));
                }
                return;
            }

            ReadMouse();
        }

        private void ReadMouse() {
            Vector2 position = Input.mousePosition;

            if (Input.GetMouseButtonDown(0)) {
                mouseDown = true;
                lastMousePosition = position;
                Dispatch(new DPTouch(MouseFingerId, position, TouchPhase.Began));
            } else if (mouseDown && Input.GetMouseButton(0)) {
                TouchPhase phase = position == lastMousePosition ? TouchPhase.Stationary : TouchPhase.Moved;
                lastMousePosition = position;
                Dispatch(new DPTouch(MouseFingerId, position, phase));
            } else if (mouseDown) {
                mouseDown = false;
                Dispatch(new DPTouch(MouseFingerId, position, TouchPhase.Ended));
            }
        }

        private void Dispatch(DPTouch touch) {
            // A copy, since a camera may be switched off by a receiver it reaches.
            DPRaycastCamera[] cameras = raycastCameras.ToArray();

            switch (touch.touchPhase) {
                case TouchPhase.Began:
                    foreach (DPRaycastCamera raycastCamera in cameras) {
                        raycastCamera.HandleTouchDown(touch);
                    }
                    if (OnTouchDown != null) {
                        OnTouchDown(touch);
                    }
                    break;
                case TouchPhase.Moved:
                case TouchPhase.Stationary:
                    if (OnTouching != null) {
                        OnTouching(touch);
                    }
                    break;
                default:
                    if (OnTouchUp != null) {
                        OnTouchUp(touch);
                    }
                    break;
            }
        }
    }
}
