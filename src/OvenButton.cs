/*
 * Flips an on/off flag on each Toggle, sets the knob's z angle for the new state from onRotation
 * or offRotation, and raises the matching event.
 */
using ZenvoRix;
using UnityEngine;
using UnityEngine.Events;

public class OvenButton : MonoBehaviour 
{
    [SerializeField]
    private bool     isOn;
    [SerializeField]
    private float    offRotation;
    [SerializeField]
    private float    onRotation;

    [SerializeField]
    private UnityEvent onToggledOn;

    [SerializeField]
    private UnityEvent onToggledOff;

    public void Toggle()
    {
        isOn = !isOn;

        if (isOn)
        {
            // The event fires after the rotation is applied, so listeners see the knob already
            // turned.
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
