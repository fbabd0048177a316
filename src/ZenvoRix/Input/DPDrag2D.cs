using UnityEngine;

namespace ZenvoRix {

    /// <summary>
    /// Drags in the 2D plane: the finger's ray meets the fallback plane (or, without one, the
    /// camera's view at this transform's depth), and the transform keeps its own z.
    /// </summary>
    public class DPDrag2D : DPDrag {

        protected override Vector3 ScreenToDragPoint(Vector2 screenPosition) {
            Camera cam = DragCamera;
            Vector3 point = cam.ScreenToWorldPoint(screenPosition);

            DPPlane plane = DragAreaController.fallbackPlane;
            Vector3 planePoint;
            if (plane != null && plane.Raycast(cam.ScreenPointToRay(screenPosition), out planePoint)) {
                point = planePoint;
            }

            point.z = transform.position.z;
            return point;
        }
    }
}
