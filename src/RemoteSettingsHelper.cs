using UnityEngine;

/// <summary>
/// Store links of the Town games from the remote settings, one key per game and platform, e.g.
/// StoreLink_Mall_Android.
/// </summary>
public static class RemoteSettingsHelper
{
    public static bool TryGetAppStoreLink(Games game, RuntimePlatform platform, out string link)
    {
        string key = "StoreLink_" + game + "_" + platform;
        link = RemoteSettings.HasKey(key) ? RemoteSettings.GetString(key) : string.Empty;
        return !string.IsNullOrEmpty(link);
    }
}
