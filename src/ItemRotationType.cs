using System;

/// <summary>
/// How an item is tilted when an animal holds it; None (the areas' default) keeps it upright.
/// </summary>
public enum ItemRotationType
{
    None,
    LeftHand,
    RightHand
}

/// <summary>
/// An item's own z tilt in degrees for one way of holding it.
/// </summary>
[Serializable]
public class ItemRotationConfig
{
    public ItemRotationType itemRotationType;
    public float rotationY;
}
