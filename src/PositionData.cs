using UnityEngine;

/// <summary>
/// A world position and rotation.
/// </summary>
public struct PositionData
{
    public Vector3 position;
    public Quaternion rotation;

    public PositionData(Transform transform)
    {
        position = transform.position;
        rotation = transform.rotation;
    }
}
