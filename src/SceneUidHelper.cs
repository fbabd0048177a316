using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out the static ids of the objects placed in a scene: "location-number", the lowest number
/// that no static object of the loaded scenes holds and that was not handed out before.
/// </summary>
[Serializable]
public class SceneUidHelper
{
    /// <summary>
    /// Ids handed out or kept per location, shared by every helper.
    /// </summary>
    private static readonly Dictionary<int, List<string>> reservedUids = new Dictionary<int, List<string>>();

    public string GetUid(int locationId)
    {
        List<string> reserved = GetReserved(locationId);
        List<string> used = new List<string>(reserved);
        foreach (SaveableObjectStatic saveable in UnityEngine.Object.FindObjectsOfType<SaveableObjectStatic>())
        {
            used.Add(saveable.UniqueDataID);
        }

        int number = 0;
        while (used.Contains(SaveDataHelper.MakeStaticID(locationId, number)))
        {
            number++;
        }

        string uid = SaveDataHelper.MakeStaticID(locationId, number);
        reserved.Add(uid);
        return uid;
    }

    public bool IsUidValid(int locationId, string uid)
    {
        int location, number;
        return SaveDataHelper.TryParseStaticID(uid, out location, out number) && location == locationId;
    }

    /// <summary>
    /// Keeps only the given ids as handed out for the location, so the others can be handed out
    /// again.
    /// </summary>
    public void CleanUpUids(int locationId, List<string> uids)
    {
        reservedUids[locationId] = new List<string>(uids);
        Debug.Log("Kept " + uids.Count + " static ids of location " + locationId + ".");
    }

    private static List<string> GetReserved(int locationId)
    {
        List<string> reserved;
        if (!reservedUids.TryGetValue(locationId, out reserved))
        {
            reserved = new List<string>();
            reservedUids.Add(locationId, reserved);
        }
        return reserved;
    }
}
