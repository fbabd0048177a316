/*
 * A two-state knob that sets the Z rotation of its view and fires one event per state.
 */
using ZenvoRix;
using UnityEngine;
using UnityEngine.Events;

namespace DRATEREX.Town.Street
{
    public class StreetHouse1OvenButton : MonoBehaviour
    {
        [SerializeField] private Transform buttonView;
        [SerializeField] private bool isOn;
        [SerializeField] private float offRotation;
        [SerializeField] private float onRotation;

        [SerializeField] private UnityEvent onToggledOn;
        [SerializeField] private UnityEvent onToggledOff;

        public void Toggle()
        {
            // Each call flips isOn and fires the matching event. The angle is passed to
            // CopyChangeZ and the result is written back as the local Euler angles.
            isOn = !isOn;
            if (isOn)
            {
                buttonView.localEulerAngles = buttonView.localEulerAngles.CopyChangeZ(onRotation);
                onToggledOn.Invoke();
            }
            else
            {
                buttonView.localEulerAngles = buttonView.localEulerAngles.CopyChangeZ(offRotation);
                onToggledOff.Invoke();
            }
        }

        /// <summary>
        /// Flips only when the requested state differs, so repeated calls with the same value fire
        /// no events. For example, Toggle(true) while on does nothing.
        /// </summary>
        public void Toggle(bool on)
        {
            if (isOn != on)
            {
                Toggle();
            }
        }
    }
}
