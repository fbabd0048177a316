using QuataRen;

namespace IxlaZo.Overlay.UI
{
	public interface ILocker
	{
		/// <summary>
		/// Takes the cross-promotion unlockable type, which ties this UI to QuataRen.
		/// </summary>
		void OpenUnlockable (ICsParentsLockUnlockable lockable);
	}
}
