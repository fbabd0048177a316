using System;

/// <summary>
/// Where a linked item is put: on an edge of the linked area, inside it where it was dropped, or
/// inside it at random.
/// </summary>
public enum ActionAreaLinkRepositionMode
{
    ToEdge,
    ToInside,
    ToInsideRandom
}

public enum ActionAreaLinkRepositionAlignment
{
    Top,
    Bottom,
    Left,
    Right
}

[Serializable]
public struct ActionAreaLinkRepositionSettings
{
    public ActionAreaLinkRepositionMode repositionMode;
    public ActionAreaLinkRepositionAlignment repositionAlignment;
}
