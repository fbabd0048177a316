/*
 * Three seen-flags live in PlayerPrefs as ints, 1 for seen and 0 otherwise, reached through one
 * shared instance made on first read of Instance. A key never written reads as not seen, and each
 * save writes its key and flushes PlayerPrefs to disk at once.
 */
using UnityEngine;

/// <summary>
/// Flags kept on the device: which games' portal openings were seen.
/// </summary>
public class TownPlayerPrefsHelper
{
    private const string SeenStreetOpeningKey = "SeenStreetOpening";
    private const string SeenMallOpeningKey = "SeenMallOpening";
    private const string SeenHolidayOpeningKey = "SeenHolidayOpening";

    private static TownPlayerPrefsHelper instance;
    public static TownPlayerPrefsHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new TownPlayerPrefsHelper();
            }
            return instance;
        }
    }

    /// <summary>
    /// Only a stored 1 counts as seen; any other value reads as false.
    /// </summary>
    public bool seenStreetOpening { get { return PlayerPrefs.GetInt(SeenStreetOpeningKey, 0) == 1; } }
    public bool seenMallOpening { get { return PlayerPrefs.GetInt(SeenMallOpeningKey, 0) == 1; } }
    public bool seenHolidayOpening { get { return PlayerPrefs.GetInt(SeenHolidayOpeningKey, 0) == 1; } }

    public void SaveSeenStreetOpening(bool seen)
    {
        Save(SeenStreetOpeningKey, seen);
    }

    public void SaveSeenMallOpening(bool seen)
    {
        Save(SeenMallOpeningKey, seen);
    }

    public void SaveSeenHolidayOpening(bool seen)
    {
        Save(SeenHolidayOpeningKey, seen);
    }

    private void Save(string key, bool seen)
    {
        PlayerPrefs.SetInt(key, seen ? 1 : 0);
        // Flushing on every call keeps the flag even if the app ends before PlayerPrefs would
        // otherwise be written.
        PlayerPrefs.Save();
    }
}
