/*
 * ToggleActiveHelper variant that activates or deactivates after a delay scheduled with
 * MonoBehaviour.Invoke by method name, without the base sounds or effects. isActive changes only
 * when the delayed call runs, so a Toggle during the wait re-schedules the same change. Base
 * Toggle is not virtual, so this one hides it and runs only when called on this type.
 */
using UnityEngine;

public class ToggleDelayActiveHelper : ToggleActiveHelper
{
    [SerializeField]
    protected float delayActiveTime;
    [SerializeField]
    protected float delayDisactiveTime;

    private bool isSettingActive;
    private bool isSettingDisactive;

    public void Toggle()
    {
        if (isActive)
        {
            if (delayDisactiveTime > 0)
            {
                // Re-toggling restarts the wait: with a 1 s delay, toggles at 0 and 0.4 deactivate
                // at 1.4.
                if (isSettingDisactive)
                    CancelInvoke("SetGameObjectDisactive");

                isSettingDisactive = true;
                Invoke("SetGameObjectDisactive", delayDisactiveTime);
            }
            else
                SetGameObjectDisactive();
        }
        else
        {
            if (delayActiveTime > 0)
            {
                if (isSettingActive)
                    CancelInvoke("SetGameObjectsActive");

                isSettingActive = true;
                Invoke("SetGameObjectsActive", delayActiveTime);
            }
            else
                SetGameObjectsActive();
        }
    }

    /// <summary>
    /// Parameterless because Invoke by name calls only methods without arguments.
    /// </summary>
    private void SetGameObjectsActive()
    {
        SetGameObjectsActive(true);
        isSettingActive = false;
    }

    private void SetGameObjectDisactive()
    {
        SetGameObjectsActive(false);
        isSettingDisactive = false;
    }
}
