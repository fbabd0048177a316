/*
 * Limits how far an object can rotate around z while it is being dragged. On each OnDragging event
 * from the DPDrag, it maps the z angle from 0..360 into -180..180, clamps it to the configured
 * range, and writes it back with x and y set to zero.
 */
using ZenvoRix;
using UnityEngine;

namespace DRATEREX.Town.Street
{
    public class RotationLimt : MonoBehaviour
    {
        [SerializeField]
        private DPDrag mdrag;

        [SerializeField]
        private float minRotationAngle;

        [SerializeField]
        private float maxRotationAngle;

        private Vector3 currentAngleVection = Vector3.zero;

        private void Awake()
        {
            mdrag.OnDragging += OnDragging;
        }

        private void OnDestroy()
        {
            mdrag.OnDragging -= OnDragging;
        }

        private void OnDragging(DPDrag drag)
        {
            var angle = transform.eulerAngles.z;
            // Lets negative limits work. For example, 350° becomes -10°, so a range of -30..30
            // keeps it as it is instead of clamping it to 30.
            if (angle > 180f)
            {
                angle -= 360f;
            }

            currentAngleVection.z = Mathf.Clamp(angle, minRotationAngle, maxRotationAngle);

            // The x and y of currentAngleVection are never set, so any x or y rotation is replaced
            // by zero.
            transform.eulerAngles = currentAngleVection;
        }
    }
}
