/*
 * Field names for URL encoding; members carry no explicit values, so inserting or reordering one
 * renumbers every member after it.
 */
namespace SelneNia
{
    /// <summary>
    /// Specify field names for url
    /// </summary>
    public enum URLEncoderFields
    {
        AndroidOBBMode,
        AndroidKeyAlias,
        AndroidOBBExcludes,
        AndroidVersion,
        iOSLanguages,
        SettingsVersion,
        IAPModes,
        GoogleLVL,
        OBBVersion,
        GoogleLVLMod,
        GoogleLVLExp,
        Android360AppKey,
        Android360AppID,
        AndroidHuaweiDrmKey,
        AndroidHuaweiDrmID,
    }
}
