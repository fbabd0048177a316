/*
 * Told whether an unlocking attempt failed or succeeded.
 */
namespace IxlaZo.Overlay.UI
{
	public interface IIAPLockListener
	{
		void DoOnUnlockingFailed();
		void DoOnUnlockingSucceeded();
	}
}
