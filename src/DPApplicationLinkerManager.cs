using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Links between the maker's apps on one device: the folder that they share, and opening another
/// app or its store page. On this machine the shared folder is the folder that the setting
/// TOWN_SHARED_PATH names (else one under the persistent data path), and an app counts as
/// installed when the setting TOWN_INSTALLED_APPS (a comma separated list) names it.
/// </summary>
public static class DPApplicationLinkerManager
{
    public const string SharedPathSetting = "TOWN_SHARED_PATH";
    public const string InstalledAppsSetting = "TOWN_INSTALLED_APPS";

    public static string GetSharedFolderPath(string groupIdentifier)
    {
        string path = Environment.GetEnvironmentVariable(SharedPathSetting);
        if (string.IsNullOrEmpty(path))
        {
            path = Path.Combine(Application.persistentDataPath, groupIdentifier);
        }
        Directory.CreateDirectory(path);
        return path;
    }

    public static bool HasApplicationInstalled(string application)
    {
        string installed = Environment.GetEnvironmentVariable(InstalledAppsSetting);
        if (string.IsNullOrEmpty(installed) || string.IsNullOrEmpty(application))
        {
            return false;
        }

        foreach (string app in installed.Split(','))
        {
            if (string.Equals(app.Trim(), application, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }
        return false;
    }

    public static bool TryOpenApplication(string url)
    {
        if (!HasApplicationInstalled(url))
        {
            return false;
        }
        Application.OpenURL(url);
        return true;
    }

    public static bool TryOpenAppstore(string appStoreLink)
    {
        if (string.IsNullOrEmpty(appStoreLink))
        {
            return false;
        }
        Application.OpenURL(appStoreLink);
        return true;
    }
}
