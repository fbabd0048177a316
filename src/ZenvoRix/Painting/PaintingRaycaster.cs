/*
 * Keeps a static list of subscribed drawers and, once the one instance exists, listens to all
 * three DPInput touch events. Each touch is cast as a 3D physics ray. The drawer each finger is on
 * is remembered by finger id, so a finger that slides from one drawer to another releases the
 * first before it touches the second. Subscribe does not make the instance, so touches are handled
 * only after something reads Instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZenvoRix {

    /// <summary>
    /// Casts every touch from TextureDrawer.CameraToUse into the colliders of the subscribed
    /// drawers and hands the texel under the finger to the drawer hit: OnTouch when the finger
    /// comes down, OnTouching while it moves, OnRelease when it lifts or leaves the drawer.
    /// </summary>
    public class PaintingRaycaster : MonoBehaviour {

        private static PaintingRaycaster instance;
        /// <summary>
        /// Static, so drawers can subscribe before the instance exists, and the list stays when the
        /// instance is destroyed.
        /// </summary>
        private static readonly List<TextureDrawer> drawers = new List<TextureDrawer>();

        /// <summary>
        /// Finger id to the drawer the finger is on now. An entry means that drawer has had OnTouch
        /// or OnTouching for the finger and no OnRelease yet.
        /// </summary>
        private readonly Dictionary<int, TextureDrawer> touchedDrawers = new Dictionary<int, TextureDrawer>();

        /// <summary>
        /// Made on first use in play mode.
        /// </summary>
        public static PaintingRaycaster Instance {
            get {
                // Outside play mode this gives null instead of making an object.
                if (instance == null && Application.isPlaying) {
                    instance = new GameObject("PaintingRaycaster").AddComponent<PaintingRaycaster>();
                }
                return instance;
            }
        }

        public static void Subscribe(TextureDrawer drawer) {
            if (!drawers.Contains(drawer)) {
                drawers.Add(drawer);
            }
        }

        public static void Unsubscribe(TextureDrawer drawer) {
            drawers.Remove(drawer);
            if (instance != null) {
                // The drawer's fingers are dropped without any OnRelease call, so a finger still
                // down on it later reports nothing.
                instance.ForgetDrawer(drawer);
            }
        }

        private void Awake() {
            DPInput.Instance.OnTouchDown += HandleOnTouchDown;
            DPInput.Instance.OnTouching += HandleOnTouching;
            DPInput.Instance.OnTouchUp += HandleOnTouchUp;
        }

        private void OnDestroy() {
            if (instance == this) {
                instance = null;
            }
            if (DPInput.HasInstance) {
                DPInput.Instance.OnTouchDown -= HandleOnTouchDown;
                DPInput.Instance.OnTouching -= HandleOnTouching;
                DPInput.Instance.OnTouchUp -= HandleOnTouchUp;
            }
        }

        private void HandleOnTouchDown(DPTouch touch) {
            TextureDrawer drawer;
            Vector2 texel;
            if (Raycast(touch.touchPosition, out drawer, out texel)) {
                touchedDrawers[touch.fingerId] = drawer;
                drawer.OnTouch(touch.fingerId, texel);
            }
        }

        private void HandleOnTouching(DPTouch touch) {
            TextureDrawer drawer;
            Vector2 texel;
            bool hit = Raycast(touch.touchPosition, out drawer, out texel);

            TextureDrawer previous;
            // The old drawer is released with no texel before the new hit is handled.
            if (touchedDrawers.TryGetValue(touch.fingerId, out previous) && (!hit || previous != drawer)) {
                touchedDrawers.Remove(touch.fingerId);
                previous.OnRelease(touch.fingerId, null);
            }

            if (hit) {
                touchedDrawers[touch.fingerId] = drawer;
                // A drawer that a finger slides onto mid-drag gets OnTouching without an OnTouch
                // first.
                drawer.OnTouching(touch.fingerId, texel);
            }
        }

        private void HandleOnTouchUp(DPTouch touch) {
            TextureDrawer drawer;
            if (!touchedDrawers.TryGetValue(touch.fingerId, out drawer)) {
                return;
            }
            touchedDrawers.Remove(touch.fingerId);

            TextureDrawer hitDrawer;
            Vector2 texel;
            // The release texel is passed only when the lift is still over the same drawer;
            // otherwise it is null.
            if (Raycast(touch.touchPosition, out hitDrawer, out texel) && hitDrawer == drawer) {
                drawer.OnRelease(touch.fingerId, texel);
            } else {
                drawer.OnRelease(touch.fingerId, null);
            }
        }

        /// <summary>
        /// The nearest hit, when it is on a subscribed drawer, with the hit's texture coordinate
        /// scaled to the drawer's texels; any other collider in front (a blocker) takes the touch.
        /// </summary>
        private bool Raycast(Vector2 screenPosition, out TextureDrawer drawer, out Vector2 texel) {
            drawer = null;
            texel = Vector2.zero;

            Camera cam = TextureDrawer.CameraToUse != null ? TextureDrawer.CameraToUse : Camera.main;
            RaycastHit hit;
            // The default Physics.Raycast tests the default layers at unlimited distance.
            if (cam == null || drawers.Count == 0 || !Physics.Raycast(cam.ScreenPointToRay(screenPosition), out hit)) {
                return false;
            }

            drawer = hit.collider.GetComponent<TextureDrawer>();
            if (drawer == null || !drawers.Contains(drawer)) {
                drawer = null;
                return false;
            }
            // textureCoord runs from 0 to 1; with dimensions 512 by 256, a hit at (0.5, 0.25)
            // gives texel (256, 64). Unity fills textureCoord only for MeshColliders, so other
            // colliders give texel (0, 0).
            texel = new Vector2(hit.textureCoord.x * drawer.TextureDimensions.x, hit.textureCoord.y * drawer.TextureDimensions.y);
            return true;
        }

        private void ForgetDrawer(TextureDrawer drawer) {
            // Fingers are gathered first because removing entries from a dictionary while
            // enumerating it throws.
            List<int> fingers = new List<int>();
            foreach (KeyValuePair<int, TextureDrawer> pair in touchedDrawers) {
                if (pair.Value == drawer) {
                    fingers.Add(pair.Key);
                }
            }
            foreach (int finger in fingers) {
                touchedDrawers.Remove(finger);
            }
        }
    }
}
