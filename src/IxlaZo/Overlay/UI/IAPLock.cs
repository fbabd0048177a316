/*
 * Puts each purchase behind an external unlock step. OpenLock hands the lock to the locker and
 * disables the view, and the locker's success or failure callback re-enables the view, tells the
 * listener and closes the lock. UIView and IAPLockListener must be set before OpenLock, and they
 * cannot change while the lock is open.
 */
using QuataRen;
using IxlaZo.Overlay.UI.Exception;

namespace IxlaZo.Overlay.UI
{
    public class IAPLock : ICsParentsLockUnlockable
    {
        private readonly ILocker _locker;
        private bool _lockOpened;
        private IUIView _uiView;
        private IIAPLockListener _iapLockListener;
        public IAPLock(ILocker locker)
        {
            _locker = locker;
        }
        public IUIView UIView
        {
            set
            {
                if (!_lockOpened)
                    _uiView = value;
                else
                    throw new LockedOpenException();
            }
        }
        public IIAPLockListener IAPLockListener
        {
            set
            {
                if (!_lockOpened)
                    _iapLockListener = value;
                else
                    throw new LockedOpenException();
            }
        }
        public void OpenLock()
        {
            _lockOpened = true;
            _locker.OpenUnlockable(this);
            _uiView.DisableInteraction();
        }
        /// <summary>
        /// Nothing happens here; the view stays disabled until a success or failure callback
        /// arrives.
        /// </summary>
        public void OnUnlocking()
        {
        }

        public void OnUnlockingFailed()
        {
            _uiView.EnableInteraction();
            _iapLockListener.DoOnUnlockingFailed();
            // Cleared last, so the listener runs while the settings are still frozen.
            _lockOpened = false;
        }

        public void OnUnlockingSucceeded()
        {
            _uiView.EnableInteraction();
            _iapLockListener.DoOnUnlockingSucceeded();
            _lockOpened = false;
        }
    }
}
