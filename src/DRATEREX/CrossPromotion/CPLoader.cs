using DRATEREX.Base;

namespace DRATEREX.CrossPromotion
{
    /// <summary>
    /// Cross-promotion modules report here whether they show on screen; it is DPBase's IsOnScreen.
    /// </summary>
    public static class CPLoader
    {
        public static bool SetIsModuleOnScreen
        {
            get { return DPBase.IsOnScreen; }
            set { DPBase.IsOnScreen = value; }
        }
    }
}
