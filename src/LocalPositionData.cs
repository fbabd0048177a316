using UnityEngine;

/// <summary>
/// An item's position relative to the saveable object that holds it, so it can follow that object
/// when the object has moved.
/// </summary>
public class LocalPositionData
{
    public string parentId;
    public Vector3 localPosition;

    public LocalPositionData(ItemDraggable item)
    {
        parentId = item.Parent.UniqueDataID;
        localPosition = item.Parent.transform.InverseTransformPoint(item.transform.position);
    }
}
