using UnityEngine;

namespace ZenvoRix {

    /// <summary>
    /// A touch that hit a receiver: the touch, the world point under it at the receiver's depth
    /// and the camera that cast the ray.
    /// </summary>
    public class DPRaycastHit {
        public DPTouch touch;
        public Vector3 worldPosition;
        public Camera camera;

        public DPRaycastHit(DPTouch touch, Vector3 worldPosition, Camera camera) {
            this.touch = touch;
            this.worldPosition = worldPosition;
            this.camera = camera;
        }
    }
}
