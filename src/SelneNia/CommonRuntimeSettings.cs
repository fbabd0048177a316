namespace SelneNia
{
    /// <summary>
    /// Settings available at runtime on every platform.
    /// </summary>
    public enum CommonRuntimeSettings
    {
        /// <summary>
        /// Values follow declaration order from zero. Add new settings at the end to keep existing
        /// values unchanged.
        /// </summary>
        VCSVersion,
        UnityVersion,
        PlanName,
        Platform,
        BundleVersion,
        BundleIdentifier,
        BundleVersionCode,
        IAPEnabled,
        OverlayMode,
        AdvertisementEnabled,
        OBBMode,
        OBBVersion,
        GoogleLVLKey,
        GoogleLVLMod,
        GoogleLVLExp,
        AndroidTargetSDK
    }

    /// <summary>
    /// Supported OBB types.
    /// </summary>
    public enum OBBMode
    {
        /// <summary>
        /// None is zero, so an unset OBBMode is None.
        /// </summary>
        None,
        TextAsset,
        Unity
    }
}
