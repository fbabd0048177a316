using System.Collections.Generic;
using DRATEREX.DPParentsLock;

namespace QuataRen
{
    /// <summary>
    /// Puts an unlockable behind the parental gate: OnUnlocking as the gate opens, then
    /// OnUnlockingSucceeded only for a right answer, OnUnlockingFailed for a wrong one or a cancel.
    /// </summary>
    public static class CsParentsLock
    {
        public static void OpenUnlockable(ICsParentsLockUnlockable unlockable)
        {
            unlockable.OnUnlocking();
            CsTracking.LogEvent(CsTrackingEvents.LockShow.ToString(), new Dictionary<string, string>());
            DPParentsLockManager.Show(passed =>
            {
                CsTracking.LogEvent((passed ? CsTrackingEvents.LockSuccess : CsTrackingEvents.LockFail).ToString(), new Dictionary<string, string>());
                if (passed)
                {
                    unlockable.OnUnlockingSucceeded();
                }
                else
                {
                    unlockable.OnUnlockingFailed();
                }
            }, false, false);
        }
    }
}
