/*
 * Scene object whose save id is stable rather than generated. The id is requested from a scene uid
 * helper for the current location and kept in a serialized field, so NewSaveData reuses it and an
 * id assigned once carries over.
 */
using UnityEngine;
using EasyEditor;

public class SaveableObjectStatic : SaveableObject {
    [SerializeField]
    [Inspector(group ="Settings")]
    [Message(text = "Select to save and load custom static object data.")]
    private bool saveCustomData;
    
    [SerializeField]
    [ReadOnly]
    protected SceneUidHelper uidHelper;    

    [SerializeField]
    [ReadOnly]
    private string staticDataID = string.Empty;


    public override void Initialize() {
        base.Initialize();
        RefreshStaticID(false);    
    }
    
    public bool MarkedForSaving() {
        return saveCustomData;
    }
    
    [Inspector(group = "Actions")]
    public void NewStaticID() {
        RefreshStaticID(true);
    }
    
    /// <summary>
    /// An existing id is kept unless forceOverwrite is set. Reading SaveData here may first create
    /// it through NewSaveData from staticDataID, so a stored id is not regenerated.
    /// </summary>
    public virtual void RefreshStaticID(bool forceOverwrite = false) {
        if(forceOverwrite || string.IsNullOrEmpty(SaveData.UniqueId)) {
            staticDataID = uidHelper.GetUid(LocationTypeHelper.GetCurrentLocationId());
            SaveData.UniqueId = staticDataID;
        }
    }    


    protected override SaveData NewSaveData() {
        SaveData data = new SaveData();
        data.UniqueId = staticDataID;
        return data;
    }
    
    public override void ApplySaveData(SaveData data) {
        base.ApplySaveData(data);
    }
}
