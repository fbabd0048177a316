/*
 * Restores a location's objects from a SaveDatabase. Initialize caches the LocalSceneManager,
 * loads the default save data and maps the current location's default hierarchy into a DataMap. It
 * must run before any orphan is returned, because ReturnOrphanToParent reads both the map and the
 * default data. SetUpSceneFromDataBase first rebuilds the location's hierarchy under the scene
 * manager, then rebuilds animals saved in other locations under the animal dock, and finally
 * places orphaned items of this location back into their default parents. SetUpHierarchy walks a
 * HierarchyData tree recursively, matching each child to an existing static object or to a pooled
 * dynamic item.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using read.scene;
using read.systems.save;
using read.draggable;
using sgm.managers;
using read.common;

/// <summary>
/// Builds the data base and restores state based of saved data.
/// </summary>
public class SceneBuilder : MonoBehaviour, IInitializeable
{
    /// <summary>
    /// Receives, in its first saveable area, every animal whose saved location is another scene.
    /// </summary>
    [SerializeField] private AnimalDock animalDock;

    private LocalSceneManager localSceneManager;
    /// <summary>
    /// Kept after Initialize so ReturnOrphanToParent can read default positions and default states.
    /// </summary>
    private SaveDatabase defaultDataCache;
    /// <summary>
    /// Maps a data id to the chain of area indices and object ids that held it in the default
    /// hierarchy; filled by Initialize.
    /// </summary>
    private DataMap sceneDefaultDataMap;

    public void Initialize()
    {
        localSceneManager = LocalSceneManager.Instance;
        defaultDataCache = SaveDataManager.LoadDefaultData();
        InitializeDataMap();
    }

    private void InitializeDataMap()
    {
       HierarchyData hierarchy = defaultDataCache.GetSceneHierarchyData(LocationTypeHelper.GetCurrentLocationId());

       sceneDefaultDataMap = DefaultDataMapper.GetDataMapFromHierarchy(hierarchy);
    }

    public void SetUpSceneFromDataBase(SaveDatabase database)
    {
        // Falls back to the singleton when Initialize has not run, but orphan handling below still
        // needs the data map that Initialize builds.
        if (localSceneManager == null)
        {
            localSceneManager = LocalSceneManager.Instance;
        }

        int id = LocationTypeHelper.GetCurrentLocationId();
        var dictionary = database.GetSceneItemData(id);


        HierarchyData hierarchydata = database.GetSceneHierarchyData(id);

        if (hierarchydata != null)
        {
            // Without hierarchy data for this location no scene objects are restored, but the dock
            // and orphans are still handled.
            SetUpHierarchy(localSceneManager, hierarchydata, dictionary);
        }


        // set up animal dock.             
        Dictionary<string, SaveData> saveDataToSend = new Dictionary<string, SaveData>();

        // A synthetic root with id "0" groups the animals, and each child maps an animal subtree
        // to area index 0, so all of them land in the dock's first saveable area.
        HierarchyData animalDockHierarchyData = new HierarchyData();
        animalDockHierarchyData.dataId = "0";
        animalDockHierarchyData.children = new Dictionary<HierarchyData, int>();

        foreach (KeyValuePair<AnimalType, int> animalLocation in database.AnimalData)
        {
            // Only animals saved in another location are moved into the dock.
            if (animalLocation.Value == id)
            {
                continue;
            }

            Dictionary<string, SaveData> otherSceneData = database.GetSceneItemData(animalLocation.Value);

            AnimalSaveData animalSaveData = null;

            // If several entries match the animal type, the last one enumerated wins.
            foreach (SaveData data in otherSceneData.Values)
            {
                if (data is AnimalSaveData)
                {
                    if ((data as AnimalSaveData).animalType == animalLocation.Key)
                    {
                        animalSaveData = data as AnimalSaveData;
                    }
                }
            }

            if (animalSaveData == null)
            {
                Debug.LogError("Cannot find animalData for animal  " + animalLocation.Key + " in scene " + ItemTypeHelper.GetSceneName(animalLocation.Value) + ", please re-save the default data of this scene.");
                continue;
            }

            HierarchyData otherSceneHierarchyData = database.GetSceneHierarchyData(animalLocation.Value);
            HierarchyData animalHierarchyData = HierarchyHelper.GetHierarchyFromId(otherSceneHierarchyData, animalSaveData.UniqueId);

            if (animalHierarchyData == null)
            {
                Debug.LogError("Cannot find hierarchyData for animal with ID: " + animalLocation.Key + ", please DeleteDefaultAnimalLocationCache and resave every scene default data.");
                continue;
            }

            // saveDataToSend is shared by all animals and becomes the item lookup for the dock's
            // SetUpHierarchy call, so it must hold the data for every id in the collected
            // subtrees.
            HierarchyHelper.GetSaveDataFromHierarchy(animalHierarchyData, otherSceneData, ref saveDataToSend);
            animalDockHierarchyData.children.Add(animalHierarchyData, 0);
        }

        SetUpHierarchy(animalDock, animalDockHierarchyData, saveDataToSend);

        // Handle orphan items

        List<SaveData> unSavedOrphans = SetUpOrphanItems(database);
        // Orphans that were placed back are removed from the database only after SetUpOrphanItems
        // has finished enumerating.
        unSavedOrphans.ForEach(it => {database.RemoveOrphinData(it); });
    }

    private List<SaveData> SetUpOrphanItems(SaveDatabase database)
    {
        List<SaveData> unSavedOrphan = new List<SaveData>();

        Dictionary<string,SaveData> gameData = null;

        // Orphans are grouped per game under the game name. If this game has no entry, nothing is
        // restored and the list stays empty.
        if (database.OrphanItems.TryGetValue(LinkerGameGlobalManager.GameName.ToString(), out gameData))
        {
            foreach (SaveData orphan in gameData.Values)
            {
                // Only orphans whose default location is the current one are handled; the others
                // stay in the database untouched.
                if (orphan.DefaultLocationId == LocationTypeHelper.GetCurrentLocationId())
                {
                    ItemDraggable item = ItemDraggablePoolManager.Instance.GetItem((orphan as ItemSaveData).ItemId);
                    item.Initialize();
                    item.ApplySaveData(orphan);

                    // Wearable items keep the orphan state just applied. Every other item is reset
                    // to its default save data inside ReturnOrphanToParent.
                    bool toDefaultState = !(item is ItemWearable); // Visualy FixOrphanedItems with animal 

                    // Only orphans that some parent area accepted are returned for removal;
                    // rejected ones stay orphaned in the database.
                    if (ReturnOrphanToParent(item, toDefaultState))
                    {
                        unSavedOrphan.Add(orphan);
                    }
                }
            }
        }
        return unSavedOrphan;
    }

    /// <summary>
    /// Recursive: pair.Value indexes the parent's saveable areas, and each restored child becomes
    /// the parent for its own children. Example: child A in area 1 of the scene, with child B in
    /// area 0 of A, restores A first and then recurses with A as parent to place B.
    /// </summary>
    private void SetUpHierarchy(SaveableObject parent, HierarchyData hierarchydata, Dictionary<string, SaveData> itemDatabase)
    {
        if (hierarchydata.children != null)
        {
            List<ActionAreaAttach> attachAreas = parent.GetSaveableAreas();

            foreach (KeyValuePair<HierarchyData, int> pair in hierarchydata.children)
            {
                string id = pair.Key.dataId;

                SaveableObject objectID = null;
                // Static objects already exist in the scene, so they are looked up in the area
                // rather than created. Their save data is applied only when they are marked for
                // saving, and the id must then be in itemDatabase or the indexer throws.
                if (SaveDataHelper.IsStaticID(id))
                {
                    // static item

                    objectID = attachAreas[pair.Value].GetPossessedObjectWithID(id);
                    // The explicit cast requires the found object to be a SaveableObjectStatic; a
                    // null result stays null.
                    SaveableObjectStatic itemStatic = (SaveableObjectStatic)objectID;

                    if (itemStatic != null && itemStatic.MarkedForSaving())
                    {
                        // apply saved state
                        SaveData saveData = itemDatabase[id];
                        objectID.ApplySaveData(saveData);

                    }

                }
                else if (itemDatabase.ContainsKey(id))
                {
                    // dynamic Item (instantiated)
                    ItemSaveData saveData = (ItemSaveData)itemDatabase[id];

                    ItemDraggable resultItem = (ItemDraggable)ItemDraggablePoolManager.Instance.GetItem(saveData.ItemId);
                    resultItem.gameObject.SetActive(true);
                    resultItem.Initialize();
                
                    resultItem.ToggleObject(true);
                    resultItem.ApplySaveData(saveData);                

                    Vector3 pos = saveData.Position.position;

                    // A saved local position overrides the world position only when it was
                    // recorded relative to this same parent, so the item follows the parent's
                    // current transform. Example: a parent at (10, 0) with no rotation or scale
                    // and a local position of (1, 2) give (11, 2).
                    if (saveData.LocalPosition != null && parent.UniqueDataID == saveData.LocalPosition.parentId)
                    {
                        pos = parent.transform.TransformPoint(saveData.LocalPosition.localPosition);
                    }

                    attachAreas[pair.Value].ForceTriggerAction(resultItem, pos);
                    objectID = resultItem;
                }

                // A child found neither as a static object nor in itemDatabase is logged, and its
                // whole subtree is skipped.
                if (objectID != null)
                    SetUpHierarchy(objectID, pair.Key, itemDatabase);
                else
                {
                    Debug.LogError("SceneBuilder : unable to find scene-area with ID : " + id + ", probably due to a change in static id in the scene. Please re-save default data or remove hierarchydata with this id from the defaultdata.");

                }
            }
        }
        else
        {
            // A node with no children map only logs, and the recursion ends here.
            Debug.Log("This hierarchy is empty, ID : " + hierarchydata.dataId);
        }
    }

    /// <summary>
    /// Walks the orphan's default path from the scene manager's areas down through nested objects,
    /// collecting each area reached and stopping at the first object that is no longer present. It
    /// then tries the collected areas from deepest to shallowest until one accepts the orphan at
    /// its default position. Example: for the path scene area 2, object A area 1, object B area 0
    /// with B missing, it tries A's area 1 first, then scene area 2. Returns false when the id has
    /// no path or no area accepts.
    /// </summary>
    public bool ReturnOrphanToParent(ItemDraggable orphan, bool toDefaultState = true)
    {
        bool success = false;
        List<DataMap.DataMapNode> parentFinder = sceneDefaultDataMap.Get(orphan.UniqueDataID);

        if (parentFinder != null)
        {
            SaveableObject areaSaveable = localSceneManager;
            List<ActionAreaAttach> parentAreas = new List<ActionAreaAttach>();
            // The first node indexes the scene manager's own areas; each later node names an
            // object inside the previous area and an area on that object.
            parentAreas.Add(areaSaveable.GetSaveableAreas()[parentFinder[0].objectAreaId]);

            for (int i = 1; i < parentFinder.Count; i++)
            {
                SaveableObject item = parentAreas[parentAreas.Count - 1].GetPossessedObjectWithID(parentFinder[i].objectId);
                if (item != null)
                {
                    parentAreas.Add(item.GetSaveableAreas()[parentFinder[i].objectAreaId]);
                }
                else
                {
                    break;
                }
            }

            if (parentAreas.Count > 0)
            {
                Dictionary<string, SaveData> itemData = defaultDataCache.GetSceneItemData(LocationTypeHelper.GetCurrentLocationId());
                // The orphan's id must exist in the current location's default item data, or the
                // indexer throws.
                Vector3 pos = ((ItemSaveData)itemData[orphan.UniqueDataID]).Position.position;

                orphan.gameObject.SetActive(true);
                orphan.ToggleObject(true);

                // When false, the orphan keeps the save data already applied to it and takes only
                // its position from the default data.
                if (toDefaultState)
                {
                    orphan.ApplySaveData(itemData[orphan.UniqueDataID]);
                }

                for (int i = (parentAreas.Count - 1); i >= 0; i--)
                {
                    if (parentAreas[i].ForceTriggerAction(orphan, pos))
                    {
                        success = true;
                        break;
                    }
                }
            }
        }

        return success;
    }
}
