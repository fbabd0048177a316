/*
 * Holds the scene state that gets saved: the scene root of the saved tree, items that reported
 * themselves active, items detached from their parent, and portal records for animals. Initialize
 * sets up the camera, dock and front plan, and in play mode also sound, UI and the scene builder,
 * before loading the stored database into the scene. SaveSceneData acts only after that, replacing
 * this location's scene tree and the dock tree, adding orphan and portal data and writing it all
 * back. Other objects report to it through the Notify methods.
 */
using EasyEditor;
using System.Collections.Generic;
using UnityEngine;

public class LocalSceneManager : SaveableObjectStatic
{
    private static LocalSceneManager _instance;
    public static LocalSceneManager Instance
    {
        get
        {
            if (_instance == null)
            {
                // The manager is looked up in the scene on first use and cached; Initialize also
                // sets it. When none exists an error is logged and null is returned, so callers
                // must check.
                _instance = FindInstance();
            }

            return _instance;
        }
    }

    private static LocalSceneManager FindInstance()
    {
        LocalSceneManager instance = FindObjectOfType<LocalSceneManager>();
        if (instance == null)
        {
            Debug.LogError("No LocalSceneManager found in scene!");
        }
        return instance;
    }

    [Message(text = "Toggle on to prevent any data being saved during playsession.")]
    [SerializeField]
    private bool sandboxMode = false;
    public bool SandBoxMode { get { return sandboxMode; } }

    [Inspector(group = "Settings")]
    [SerializeField]
    private List<ItemBase> activeItems;//items that always should be saved as seperate hierarchy
    [SerializeField]
    private List<ItemDraggable> orphanItems;//items that are save, even if parent is not present in hierarchy
    /// <summary>
    /// Created only in Initialize and filled by NotifyAnimalTriggeredPortal.
    /// </summary>
    private List<ActionAreaDoorPortal.PortalData> portalData;
    [SerializeField]
    private DPPlane dragPlane;
    [SerializeField]
    private AnimalDock animalDock;
    [SerializeField]
    private ItemDraggableFrontPlan frontPlan;
    [SerializeField]
    private SceneBuilder sceneBuilder;
    [SerializeField]
    private CameraController cameraController;
    public CameraController CameraController { get { return cameraController; } }
    [SerializeField]
    private ZenvoRix.SoundPlayer soundPlayer;
    public ZenvoRix.SoundPlayer SoundPlayer { get { return soundPlayer; } }
    public System.Action OnSceneInitialized;
    public System.Action OnScenePreparingSave;

    private bool initialized = false;

    private void Awake()
    {

    }

    private void MarkCurrentSceneDirty()
    {

    }

    [Inspector(group = "Actions")]
    public override void Initialize()
    {
        // Set first so Instance returns this object during the calls below.
        _instance = this;

        activeItems = new List<ItemBase>();
        orphanItems = new List<ItemDraggable>();
        portalData = new List<ActionAreaDoorPortal.PortalData>();
        cameraController.Initialize();

        animalDock.Initialize();
        frontPlan.Initialize();
        base.Initialize();

        // Sound, UI, scene building and loading save data run only in play mode.
        if (Application.isPlaying)
        {
            if (soundPlayer != null)
                soundPlayer.Initialize();

            MainUI.Instance.Show();
            sceneBuilder.Initialize();
            AssertGlobalManagerPresent();
            LoadLocalSaveData();
        }

        if (OnSceneInitialized != null)
            OnSceneInitialized(); 

        // Set last; until then SaveSceneData returns without saving.
        initialized = true;
    }

    public override void ApplySaveData(SaveData data)
    {
        base.ApplySaveData(data);
    }

    public override SaveData GetSaveData()
    {
        return base.GetSaveData();
    }

    public override HierarchyData GetHierarchyData()
    {
        // The scene node is identified by the current location id.
        string locationId = LocationTypeHelper.GetCurrentLocationId().ToString();
        HierarchyData scene = new HierarchyData(this, locationId);
        return scene;
    }

    public void SaveSceneData()
    {
        if (!initialized)
            return;

        // Dragged items are released and OnScenePreparingSave is raised before the tree is walked,
        // so listeners can settle their state before it is read.
        frontPlan.ReleaseAllDraggedItemDraggables();
        if (OnScenePreparingSave != null)
            OnScenePreparingSave();

        SaveDatabase saveDatabase = SaveDataManager.LoadData(false);
        // The four sections go into one loaded database, which is saved once at the end.
        SaveSceneDataToDatabase(saveDatabase);
        SaveDockDataToDatabase(saveDatabase);
        SaveOrphanDataToDatabase(saveDatabase);
        SavePortalDataToDatabase(saveDatabase);

        SaveDataManager.SaveData(saveDatabase);
    }

    public void SaveDefaultData()
    {
    }

    [Inspector(group = "Actions")]
    public void SaveDefaultDockData()
    {
        SaveDatabase saveDatabase = SaveDataManager.LoadDefaultData(false);
        SaveDockDataToDatabase(saveDatabase);
        SaveDataManager.SaveDefaultData(saveDatabase);
    }

    [Inspector(group = "Actions")]
    public void DeleteDefaultAnimalLocationCache()
    {
        SaveDatabase saveDatabase = SaveDataManager.LoadDefaultData(false);
        saveDatabase.AnimalData.Clear();
        SaveDataManager.SaveDefaultData(saveDatabase);
    }

    private void SaveSceneDataToDatabase(SaveDatabase database)
    {
        // Old data of this location is removed first, so objects gone from the scene do not stay
        // in the database.
        database.RemoveDataOfScene(LocationTypeHelper.GetCurrentLocationId());
        List<SaveData> hierarchyData = new List<SaveData>();
        HierarchyData scene = HierarchyHelper.SaveHierarchy(this, ref hierarchyData);
        database.SaveScene(scene, hierarchyData);
    }

    private void SaveSceneDefaultDataToDatabase(SaveDatabase database)
    {
        database.RemoveDataOfScene(LocationTypeHelper.GetCurrentLocationId());
        List<SaveData> hierarchyData = new List<SaveData>();
        HierarchyData scene = HierarchyHelper.SaveHierarchy(this, ref hierarchyData);
        foreach (var item in hierarchyData)
        {
            // Each collected item's current location becomes its default location.
            item.DefaultLocationId = item.LocationId;
        }
        database.SaveScene(scene, hierarchyData);
    }

    private void SaveDockDataToDatabase(SaveDatabase database)
    {
        // The dock is saved as its own tree rooted at the animal dock, replacing any earlier dock
        // data.
        database.ClearDockData();
        List<SaveData> dockHierarchyData = new List<SaveData>();
        HierarchyData dock = HierarchyHelper.SaveHierarchy(animalDock, ref dockHierarchyData);
        database.SaveDock(dock, dockHierarchyData);
    }
    private void SaveOrphanDataToDatabase(SaveDatabase database)
    {
        // Each orphan is saved from its current state.
        foreach (var item in orphanItems)
        {
            database.AddOrphinData(item.GetSaveData());
        }
    }

    private void SavePortalDataToDatabase(SaveDatabase database)
    {
        database.AddPortalData(portalData);
    }

    [Inspector(group = "Actions")]
    public void CleanDynamicItems()
    {
        if (Application.isPlaying)
        {
            // Only draggable items go back to the pool; the list keeps its entries.
            foreach (ItemBase item in activeItems)
            {
                if (item is ItemDraggable)
                    ItemDraggablePoolManager.Instance.ReturnItem((ItemDraggable)item);
            }
        }
    }

    [Inspector(group = "Actions")]
    public void LoadDefaultData()
    {
    }

    [Inspector(group = "Actions")]
    private void LoadLocalSaveData()
    {
        SaveDatabase saveDatabase = SaveDataManager.LoadData(false);
        sceneBuilder.SetUpSceneFromDataBase(saveDatabase);
    }

    [Inspector(group = "Actions")]
    public void DeleteLocalSaveData()
    {
    }

    /// <summary>
    /// Called by an itembase in scene that needs saving
    /// </summary>
    /// <param name="item"></param>
    public void NotifyItemActivated(ItemBase item)
    {
        // Repeated reports are ignored, so an item is set up once. In play mode a draggable also
        // gets the drag plane and the main camera, and it is registered with the front plan.
        if (!activeItems.Contains(item))
        {
            activeItems.Add(item);

            if (Application.isPlaying)
            {
                if (item is ItemDraggable)
                {
                    ItemDraggable itemDraggable = (ItemDraggable)item;
                    itemDraggable.SetDragPlane(dragPlane);
                    itemDraggable.SetDragCamera(cameraController.MainCamera);

                    frontPlan.RegisterItemDraggable(itemDraggable);
                }
            }
        }
    }

    /// <summary>
    /// Called by an item leaving its parent
    /// </summary>
    /// <param name="orphan"></param>
    public void NotifyOrphanItem(ItemDraggable orphan, bool returnimmidiately = false)
    {
        // With returnimmidiately, an item whose default location is the current one goes straight
        // back under its parent instead of being tracked. Otherwise it is recorded once as an
        // orphan.
        if (returnimmidiately && orphan.DefaultLocationID == LocationTypeHelper.GetCurrentLocationId())
            sceneBuilder.ReturnOrphanToParent(orphan, true);
        else if (!orphanItems.Contains(orphan))
        {
            orphanItems.Add(orphan);
        }
    }

    /// <summary>
    /// Called by an item leaving its parent
    /// </summary>
    /// <param name="orphan"></param>
    public void NotifyCancelledOrphanItem(ItemDraggable orphan)
    {
        // Stops tracking the item so it is not saved as orphan data.
        if (orphanItems.Contains(orphan))
        {
            orphanItems.Remove(orphan);
        }
    }

    public void NotifyAnimalTriggeredPortal(ActionAreaDoorPortal.PortalData portalData)
    {
        ActionAreaDoorPortal.PortalData prevData = this.portalData.Find(pd => pd.targetAnimal == portalData.targetAnimal);
        // List.Find returns the default value when nothing matches, so a record is stored only for
        // an animal without one. The first record per animal is kept.
        if (prevData.Equals(default(ActionAreaDoorPortal.PortalData)))
        {
            this.portalData.Add(portalData);
        }
    }

    [Inspector(group = "Actions")]
    public void CleanUpStaticUids()
    {
        // The manager itself is excluded. Each remaining id is checked for validity in this
        // location and for uniqueness, and invalid or repeated ones are logged and left out. Only
        // the valid ids are passed to CleanUpUids.
        List<SaveableObjectStatic> cleanables = new List<SaveableObjectStatic>(GetComponentsInChildren<SaveableObjectStatic>());
        cleanables.Remove(this);
        List<string> uids = new List<string>();
        string uidString = string.Empty;
        for (int i = 0; i <= cleanables.Count - 1; i++)
        {
            uidString = cleanables[i].UniqueDataID;
            if (!uidHelper.IsUidValid(LocationTypeHelper.GetCurrentLocationId(), uidString))
            {
                Debug.LogError(cleanables[i].gameObject.name + " has invalid unique id.");
            }
            else if (uids.Contains(uidString))
            {
                Debug.LogError("Id of " + cleanables[i].gameObject.name + " is not unique.");
            }
            else
            {
                uids.Add(uidString);
            }
        }

        uidHelper.CleanUpUids(LocationTypeHelper.GetCurrentLocationId(), uids);
    }

    private void AssertGlobalManagerPresent()
    {
        // Reading Instance creates the global manager when it is missing, so this check also makes
        // sure one exists.
        if (LinkerGameGlobalManager.Instance == null)
        {
            Debug.Log("No global manager present...");
        }
    }
}
