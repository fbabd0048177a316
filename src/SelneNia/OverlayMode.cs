namespace SelneNia
{
    /// <summary>
    /// Used for AllowCrossPromo setting. Grouped by impact on revenue.
    /// </summary>
    public enum OverlayMode
    {
        /// <summary>
        /// <para>Overlay is enabled.</para>
        /// <para>Tracking is enabled.</para>
        /// <para>External links are enabled.</para>
        /// <para>Adverts are enabled.</para>
        /// </summary>
        Full,
        /// <summary>
        /// <para>Overlay is enabled.</para>
        /// <para>Tracking is enabled.</para>
        /// <para>External links are enabled.</para>
        /// <para>Adverts are disabled.</para>
        /// </summary>
        NoAdverts,
        /// <summary>
        /// <para>Overlay is enabled.</para>
        /// <para>Tracking is enabled.</para>
        /// <para>External links are disabled.</para>
        /// <para>Adverts are disabled.</para>
        /// </summary>
        NoAdvertsNoExternals,
        /// <summary>
        /// <para>Overlay is enabled.</para>
        /// <para>Tracking is disabled.</para>
        /// <para>External links are disabled.</para>
        /// <para>Adverts are disabled.</para>
        /// </summary>
        NoAdvertsNoExternalsNoTracking,
        /// <summary>
        /// <para>Overlay is disabled.</para>
        /// </summary>
        Disabled,
    }
}
