/*
 * Lets areas sharing a group ID share one reorder list through static dictionaries keyed by that
 * ID. Initialize counts the group's areas; OnSceneInitialize counts those initialized for the
 * scene, the first creating the shared list and later ones reusing it, each adding its possessed
 * objects. Sorting runs only when both counts match, for the last area, so it sees every member's
 * items.
 */
using System.Collections.Generic;

using UnityEngine;

public class SortInPlaneAreaGroup : SortInPlaneArea
{
    private static Dictionary<SortInPlaneAreaGroupID, int> dicInit = new Dictionary<SortInPlaneAreaGroupID, int>();
    private static Dictionary<SortInPlaneAreaGroupID, int> dicInited = new Dictionary<SortInPlaneAreaGroupID, int>();
    private static Dictionary<SortInPlaneAreaGroupID, List<SaveableObject>> dicList = new Dictionary<SortInPlaneAreaGroupID, List<SaveableObject>>();

    [SerializeField] private SortInPlaneAreaGroupID groupID;

    public override void OnDestroy()
    {
        base.OnDestroy();

        // When the group's last area is destroyed, all three entries are removed so a later scene
        // starts the group fresh.
        dicInit[groupID] = dicInit[groupID] - 1;
        if (dicInit[groupID] == 0)
        {
            dicInit.Remove(groupID);
            dicInited.Remove(groupID);
            dicList.Remove(groupID);
        }
    }

    public override void Initialize()
    {
        base.Initialize();

        if (!dicInit.ContainsKey(groupID))
        {
            dicInit[groupID] = 1;
        }
        else
        {
            dicInit[groupID] = dicInit[groupID] + 1;
        }
    }

    protected override void OnSceneInitialize()
    {
        base.OnSceneInitialize();

        if (!dicInited.ContainsKey(groupID))
        {
            dicInited[groupID] = 1;

            listReOrdered = new List<SaveableObject>();
            dicList[groupID] = listReOrdered;
        }
        else
        {
            dicInited[groupID] = dicInited[groupID] + 1;

            listReOrdered = dicList[groupID];
        }

        foreach (var item in possessedObjects)
        {
            listReOrdered.Add(item);
        }

        if (dicInited[groupID] == dicInit[groupID])
        {
            SortItemsOnSceneInitialize();
        }
    }
}
