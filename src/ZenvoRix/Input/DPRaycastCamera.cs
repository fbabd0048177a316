/*
 * The camera joins DPInput's list while enabled, so DPInput passes it every touch that begins. It
 * turns the screen point into a world point and gathers the enabled receivers on each collider
 * over that point in the mask. Only the front receiver gets the touch, with the hit moved to that
 * receiver's z.
 */
using UnityEngine;

namespace ZenvoRix {

    /// <summary>
    /// Casts each new touch from this camera into the 2D colliders under it and starts the touch
    /// on the receiver drawn in front (highest sorting layer, then highest order). Switched off,
    /// it casts nothing.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class DPRaycastCamera : MonoBehaviour {

        /// <summary>
        /// A value of -1 sets every bit, so by default every layer is tested.
        /// </summary>
        [SerializeField] private LayerMask raycastMask = (LayerMask) (-1);

        private Camera raycastCamera;

        private Camera Camera {
            get {
                if (raycastCamera == null) {
                    raycastCamera = GetComponent<Camera>();
                }
                return raycastCamera;
            }
        }

        private void OnEnable() {
            DPInput.Instance.AddRaycastCamera(this);
        }

        private void OnDisable() {
            if (DPInput.HasInstance) {
                DPInput.Instance.RemoveRaycastCamera(this);
            }
        }

        internal void HandleTouchDown(DPTouch touch) {
            if (!isActiveAndEnabled || Camera == null) {
                return;
            }

            Vector3 worldPosition = Camera.ScreenToWorldPoint(touch.touchPosition);

            DPRaycastReceiver front = null;
            // OverlapPointAll takes a Vector2, so the z that ScreenToWorldPoint gives is dropped
            // here.
            foreach (Collider2D col in Physics2D.OverlapPointAll(worldPosition, raycastMask)) {
                foreach (DPRaycastReceiver receiver in col.GetComponents<DPRaycastReceiver>()) {
                    if (receiver.isActiveAndEnabled && (front == null || IsInFront(receiver, front))) {
                        front = receiver;
                    }
                }
            }

            if (front != null) {
                // The hit is placed at the receiver's own depth, so its listeners get a point on
                // the receiver's plane.
                worldPosition.z = front.transform.position.z;
                front.OnReceiverTouch(new DPRaycastHit(touch, worldPosition, Camera));
            }
        }

        /// <summary>
        /// Layers decide first, and order counts only within one layer. On a tie this answers
        /// false, so the receiver found first stays in front. A receiver without a proxy sorts at
        /// int.MinValue and loses to any receiver that has one.
        /// </summary>
        private static bool IsInFront(DPRaycastReceiver a, DPRaycastReceiver b) {
            int layerA = a.GetSortingLayerValue();
            int layerB = b.GetSortingLayerValue();
            if (layerA != layerB) {
                return layerA > layerB;
            }
            return a.GetOrderInLayer() > b.GetOrderInLayer();
        }
    }
}
