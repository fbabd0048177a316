using UnityEngine;

/// <summary>
/// Savable object is an element in a scene. Can be a animal, item or furniture.
/// 
/// It has it own savedata that contains all the information for the saveable to 
/// load in itself to the scene.
/// 
/// 
/// </summary>
public class SaveableObjectDynamic : SaveableObject {
    /// <summary>
    /// Each new instance gets a fresh generated id, so dynamic objects never share ids.
    /// </summary>
    protected override SaveData NewSaveData() {
        SaveData data = new SaveData();
        data.UniqueId = UniqueIDGenerator.GenerateUniqueID();
        return data;
    }
}
