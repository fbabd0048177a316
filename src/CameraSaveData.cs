using UnityEngine;

/// <summary>
/// The camera's target position and the index of its floor level.
/// </summary>
public class CameraSaveData : SaveData
{
    public Vector3 Position;
    public int FloorIndex;

    public CameraSaveData(SaveData baseData) : base(baseData)
    {
    }
}
