/*
 * Toggles an oven knob between two z rotations and fires the matching UnityEvent for each state.
 */
using UnityEngine;
using UnityEngine.Events;
using ZenvoRix;

namespace DRATEREX.Town.Street
{
    public class OvenButton : MonoBehaviour
    {
        /// <summary>
        /// Serialized starting state; the first Toggle flips it, so a knob that starts off turns on
        /// at the first call.
        /// </summary>
        [SerializeField] private bool isOn;
        [SerializeField] private float offRotation;
        [SerializeField] private float onRotation;
        [SerializeField] private UnityEvent onToggledOn;
        [SerializeField] private UnityEvent onToggledOff;

        public void Toggle()
        {
            isOn = !isOn;

            if (isOn)
            {
                transform.localEulerAngles = transform.localEulerAngles.CopyChangeZ(onRotation);
                onToggledOn.Invoke();
            }
            else
            {
                transform.localEulerAngles = transform.localEulerAngles.CopyChangeZ(offRotation);
                onToggledOff.Invoke();
            }
        }
    }
}
