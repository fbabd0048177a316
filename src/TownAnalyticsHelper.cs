using UnityEngine;

/// <summary>
/// The analytics events of Town, written to the log.
/// </summary>
public static class TownAnalyticsHelper
{
    public static void LogTapGamePortal(string game, bool isInstalled)
    {
        Debug.Log("Analytics: tap game portal " + game + (isInstalled ? " (installed)" : " (not installed)") + ".");
    }

    public static void LogEnterArea(string area)
    {
        Debug.Log("Analytics: enter area " + area + ".");
    }
}
