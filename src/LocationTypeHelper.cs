using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Ties the Unity scenes of the game to their location ids (game + scene, see ItemTypeHelper).
/// </summary>
public static class LocationTypeHelper
{
    public const string StartSceneName = "Start";

    private static readonly Dictionary<int, string> sceneNames = new Dictionary<int, string>
    {
        { (int)Games.Street + (int)StreetScenes.HOUSE_1, "House1" },
        { (int)Games.Street + (int)StreetScenes.HOUSE_2, "House2" },
        { (int)Games.Street + (int)StreetScenes.CAFE, "Restaurant" },
        { (int)Games.Street + (int)StreetScenes.SUPERMARKET, "Supermarket" },
        { (int)Games.Street + (int)StreetScenes.POST_OFFICE, "PostOffice" },
        { (int)Games.Street + (int)StreetScenes.PARK, "Park" },
        { (int)Games.Street + (int)StreetScenes.STREET, "Street1" },
    };

    /// <summary>
    /// The location id of the active scene, e.g. 10100 in House1; -1, with an error logged, in a
    /// scene that is no location.
    /// </summary>
    public static int GetCurrentLocationId()
    {
        string sceneName = GetCurrentSceneName();
        foreach (KeyValuePair<int, string> location in sceneNames)
        {
            if (location.Value == sceneName)
            {
                return location.Key;
            }
        }

        Debug.LogError("Scene " + sceneName + " is no location of the game.");
        return -1;
    }

    public static string GetCurrentSceneName()
    {
        return SceneManager.GetActiveScene().name;
    }

    /// <summary>
    /// Null for an unknown id.
    /// </summary>
    public static string GetSceneName(int locationId)
    {
        string sceneName;
        return sceneNames.TryGetValue(locationId, out sceneName) ? sceneName : null;
    }
}
