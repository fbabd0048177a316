using DRATEREX.DPParentsLock;

namespace QuataRen
{
    /// <summary>
    /// The overlay over the main screen: while the parental gate is up it covers the screen.
    /// </summary>
    public static class CsMainScreenOverlay
    {
        public static bool IsScreenCovering()
        {
            return DPParentsLockManager.IsShowing;
        }
    }
}
