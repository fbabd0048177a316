using QuataRen;
using IxlaZo.Overlay.UI;
using JetBrains.Annotations;

namespace IxlaZo.Overlay.Unity
{
    [UsedImplicitly]
    public class Locker : ILocker
    {
        /// <summary>
        /// Forwards to CsParentsLock and adds no logic of its own.
        /// </summary>
        public void OpenUnlockable(ICsParentsLockUnlockable lockable)
        {
            CsParentsLock.OpenUnlockable(lockable);
        }
    }
}
