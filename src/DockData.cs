using UnityEngine;

/// <summary>
/// The dock's data: the local position of its animal holder, that is how far the row is scrolled.
/// </summary>
public class DockData : SaveData
{
    public Vector3 Position;

    public DockData(SaveData baseData) : base(baseData)
    {
    }
}
