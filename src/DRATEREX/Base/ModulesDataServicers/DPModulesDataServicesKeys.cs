/*
 * Holds three string constants that name the cross-promotion, in-app purchase and interstitial
 * data keys.
 */
namespace DRATEREX.Base.ModulesDataServicers
{
    public static class DPModulesDataServicesKeys
    {
        public const string crossPromotionData = "crosspromotionData";
        public const string iapData = "iapData";
        public const string interstitialData = "interstitialData"; 
    }
}
