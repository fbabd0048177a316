/*
 * Adapts static state to IScreenInfo: coverage is read from CsMainScreenOverlay, and locking or
 * unlocking sets IAP.UsingScreen.
 */
using IxlaZo.Overlay.UI;
using QuataRen;

namespace IxlaZo.Overlay.Unity
{
    public class ScreenInfo : IScreenInfo
    {
        public bool IsScreenCovered()
        {
            return CsMainScreenOverlay.IsScreenCovering();
        }

        public void LockScreen()
        {
            IAP.UsingScreen = true;
        }

        public void UnlockScreen()
        {
            IAP.UsingScreen = false;
        }
    }
}
