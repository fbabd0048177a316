/*
 * Exception with a fixed message, thrown when IAPLock settings are changed while the lock is open.
 */
namespace IxlaZo.Overlay.UI.Exception
{
    public class LockedOpenException : System.Exception
    {
        public LockedOpenException()
        {
        }

        public override string Message
        {
            get { return "Lock settings cannot be changed while opened."; }
        }
    }
}
