using System.Collections.Generic;
using UnityEngine;

namespace ZenvoRix {

    /// <summary>
    /// Sits on an object with a 2D collider and is told by a DPRaycastCamera (or by code handing a
    /// touch on) when a touch lands on it. It then follows that finger: OnTouching while it is
    /// held, OnTouchAndRelease when it lifts over the receiver's colliders.
    /// </summary>
    public class DPRaycastReceiver : MonoBehaviour, IDPRaycastReceiverSortingProxy {

        public delegate void TouchHandler(DPRaycastHit hit);

        public event TouchHandler OnTouch;
        public event TouchHandler OnTouching;
        public event TouchHandler OnTouchAndRelease;

        private readonly Dictionary<int, DPRaycastHit> heldTouches = new Dictionary<int, DPRaycastHit>();
        private bool listening;

        /// <summary>
        /// Starts a touch on this receiver, as if the touch had been cast onto it.
        /// </summary>
        public void OnReceiverTouch(DPRaycastHit hit) {
            DPRaycastHit ownHit = new DPRaycastHit(hit.touch, hit.worldPosition, hit.camera);
            heldTouches[hit.touch.fingerId] = ownHit;
            Listen(true);

            if (OnTouch != null) {
                OnTouch(ownHit);
            }
        }

        private void OnDestroy() {
            heldTouches.Clear();
            Listen(false);
        }

        private void Listen(bool listen) {
            if (listen == listening) {
                return;
            }
            listening = listen;

            if (listen) {
                DPInput.Instance.OnTouching += HandleOnTouching;
                DPInput.Instance.OnTouchUp += HandleOnTouchUp;
            } else if (DPInput.HasInstance) {
                DPInput.Instance.OnTouching -= HandleOnTouching;
                DPInput.Instance.OnTouchUp -= HandleOnTouchUp;
            }
        }

        private void HandleOnTouching(DPTouch touch) {
            DPRaycastHit held;
            if (!heldTouches.TryGetValue(touch.fingerId, out held)) {
                return;
            }

            DPRaycastHit hit = MakeHit(touch, held);
            heldTouches[touch.fingerId] = hit;

            if (OnTouching != null) {
                OnTouching(hit);
            }
        }

        private void HandleOnTouchUp(DPTouch touch) {
            DPRaycastHit held;
            if (!heldTouches.TryGetValue(touch.fingerId, out held)) {
                return;
            }

            heldTouches.Remove(touch.fingerId);
            if (heldTouches.Count == 0) {
                Listen(false);
            }

            DPRaycastHit hit = MakeHit(touch, held);

            if (OnTouchAndRelease != null && IsOverReceiver(hit.worldPosition)) {
                OnTouchAndRelease(hit);
            }
        }

        private DPRaycastHit MakeHit(DPTouch touch, DPRaycastHit held) {
            Camera cam = held.camera != null ? held.camera : Camera.main;
            Vector3 worldPosition = held.worldPosition;
            if (cam != null) {
                worldPosition = cam.ScreenToWorldPoint(touch.touchPosition);
                worldPosition.z = held.worldPosition.z;
            }
            return new DPRaycastHit(touch, worldPosition, cam);
        }

        private bool IsOverReceiver(Vector2 worldPosition) {
            if (!isActiveAndEnabled) {
                return false;
            }
            foreach (Collider2D col in GetComponents<Collider2D>()) {
                if (col.enabled && col.OverlapPoint(worldPosition)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The receiver sorts as the other sorting proxy on its object does (the item, area or
        /// renderer it belongs to); with none it sorts last.
        /// </summary>
        public int GetSortingLayerValue() {
            IDPRaycastReceiverSortingProxy proxy = GetSortingProxy();
            return proxy != null ? proxy.GetSortingLayerValue() : int.MinValue;
        }

        public int GetOrderInLayer() {
            IDPRaycastReceiverSortingProxy proxy = GetSortingProxy();
            return proxy != null ? proxy.GetOrderInLayer() : int.MinValue;
        }

        private IDPRaycastReceiverSortingProxy GetSortingProxy() {
            foreach (IDPRaycastReceiverSortingProxy proxy in GetComponents<IDPRaycastReceiverSortingProxy>()) {
                if (!(proxy is DPRaycastReceiver)) {
                    return proxy;
                }
            }
            return null;
        }
    }
}
