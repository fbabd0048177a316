/*
 * Callbacks for an unlock attempt: started, failed or succeeded.
 */
namespace QuataRen
{
	public interface ICsParentsLockUnlockable
	{
		void OnUnlocking();
		void OnUnlockingFailed();
		void OnUnlockingSucceeded();
	}
}
