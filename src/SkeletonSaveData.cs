using UnityEngine;

/// <summary>
/// The skeleton's place, costume and the rotations of its limbs.
/// </summary>
public class SkeletonSaveData : SaveData
{
    public PositionData Position;
    public AnimalCostumeType costumeType;
    public Quaternion RightArmRotation;
    public Quaternion LeftArmRotation;
    public Quaternion RightLegRotation;
    public Quaternion LeftLegRotation;

    public SkeletonSaveData(SaveData baseData) : base(baseData)
    {
    }
}
