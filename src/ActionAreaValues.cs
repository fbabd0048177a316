/*
 * Inspector group labels; the last two match the literal group names used in ActionAreaLink.
 */
using UnityEngine;

public class ActionAreaValues {
    public const string GeneralSettings = "General Settings";
    public const string OwnSortingSettings = "Own Sorting Settings";
    public const string ItemsSortingSettings = "Possessed Items Sorting Settings";
    public const string RepositionSettings = "Reposition Settings";
    public const string LinkingSettings = "LinkingSettings";
}
