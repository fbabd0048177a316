/*
 * Reports whether the screen is covered, and locks or unlocks it.
 */
namespace IxlaZo.Overlay.UI
{
	public interface IScreenInfo
	{
		bool IsScreenCovered ();
		
		void LockScreen();
		void UnlockScreen();
	}
}
