/*
 * Holds everything persisted across the linked games: item data and hierarchies keyed by scene id,
 * the scene each animal type is on, the names of games that contributed data, and items left
 * orphaned by a removed game. Scene id 0 is the dock, which the dock helpers and AddDockedData use
 * directly. Save entry points store the hierarchy first, then add every item, and only afterwards
 * run ProcessAnimalData on the animals, because the relocation logic reads and edits the item
 * dictionaries just filled.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The actual data that gets saved. This is the root of the saved memory, it has mappings
/// of its saved objects.
/// </summary>
public class SaveDatabase {
    
    /// <summary>
    /// Key is sceneid
    /// and
    /// value refers to a dictionary of values containing the data for each item in the scene.
    /// </summary>
    public Dictionary<int, Dictionary<string,SaveData> > ItemData;
    
    /// <summary>
    /// Key is sceneid
    /// and
    /// value refers to data stored in each item in a hierarchical structure. This data governs
    /// the linking of items dependent on eachother.
    /// </summary>
    public Dictionary<int, HierarchyData> HierarchyData;
    
    /// <summary>
    /// Key is animal type
    /// and
    /// value refers to a sceneid on which the animal exists.
    /// </summary>
    public Dictionary<AnimalType, int> AnimalData;
    
    /// <summary>
    /// List of the games. Allthough most user saves will result in this List to contain one item,
    /// a history of different games is kept here nonetheless.
    /// </summary>
    public List<string> SavedGames;
    
    /// <summary>
    /// Orphins that have the game their native to saved as reference. A key that has a game
    /// which is not installed on the users device will have its value set here.
    /// </summary>
    public Dictionary<string, Dictionary<string, SaveData> > OrphanItems = new Dictionary<string, Dictionary<string, SaveData>>();
    
    /// <summary>
    /// Filled by SetSignature before writing. SaveDataManager compares its game field with the
    /// running game to detect changes made elsewhere.
    /// </summary>
    public SaveDataSignature signature;
    
    /// <summary>
    /// OrphanItems is created by its field initializer, and signature is not set here.
    /// </summary>
    public SaveDatabase() {
        ItemData = new Dictionary<int, Dictionary<string, SaveData>>();
        HierarchyData = new Dictionary<int, HierarchyData>();
        SavedGames = new List<string>();
        AnimalData = new Dictionary<AnimalType, int>();
    }

    /// <summary>
    /// Animals are collected during the loop and processed after it. This way, when
    /// ProcessAnimalData looks up scene item data, every item of this save is already stored.
    /// </summary>
    public void SaveScene(HierarchyData hierarchy, List<SaveData> savedata) {
        AddHierarchy(hierarchy);
        
        List<SaveData> animalData = new List<SaveData>();
        
        foreach(SaveData data in savedata) {
            if(data is AnimalSaveData) {
                animalData.Add(data);
            }
            AddData(data);
        }
        
        foreach(SaveData data in animalData) {
            ProcessAnimalData(data);
        }
    }
    
    /// <summary>
    /// Works like SaveScene, except that AddDockedData forces each item onto location 0. The
    /// animals processed afterwards therefore always have a new location of 0 and take the dock
    /// branches of ProcessAnimalData.
    /// </summary>
    public void SaveDock(HierarchyData hierarchy, List<SaveData> savedata) {
        AddHierarchy(hierarchy);
        
        List<SaveData> animalData = new List<SaveData>();
        
        foreach(SaveData data in savedata) {
            if(data is AnimalSaveData) {
                animalData.Add(data);
            }
            AddDockedData(data);
        }
        
        foreach(SaveData data in animalData) {
            ProcessAnimalData(data);
        }
    }
    
    /// <summary>
    /// AnimalData keeps one scene per animal type, and this method keeps that record in line with
    /// where the animal was just saved. An unknown type is simply recorded, and a known type saved
    /// to the same scene changes nothing. Otherwise the branch depends on whether the new location
    /// is a scene or the dock, and on which location is open.
    /// </summary>
    private void ProcessAnimalData(SaveData data) {
        if(data is AnimalSaveData) {
            int newAnimalSceneId = data.LocationId;
            AnimalSaveData animalData = data as AnimalSaveData;
            
            if(AnimalData.ContainsKey(animalData.animalType)) {
                if(newAnimalSceneId != AnimalData[animalData.animalType]) {
                    
                    //if object changed location from a scene away to a scene
                    if(newAnimalSceneId != 0) {
                        // Example: a type recorded on scene 4 is now saved on scene 7. The animal
                        // and what it holds are removed from scene 4's hierarchy and item data,
                        // and the record becomes 7.
                        HierarchyData oldRootHierarchy = GetSceneHierarchyData(AnimalData[animalData.animalType]);
                        Dictionary<string, SaveData> oldSceneData = GetSceneItemData(AnimalData[animalData.animalType]);

                        HierarchyHelper.RemoveItemFromHierarchy(oldRootHierarchy, data.UniqueId, ref oldSceneData, true);                        
                        AnimalData[animalData.animalType] = newAnimalSceneId;
                    }
                    //if object changed location from a scene to the dock
                    else if(LocationTypeHelper.GetCurrentLocationId() == AnimalData[animalData.animalType]) {
                        HierarchyData oldRootHierarchy = GetSceneHierarchyData(AnimalData[animalData.animalType]);
                        Dictionary<string, SaveData> oldSceneData = GetSceneItemData(AnimalData[animalData.animalType]);

                        HierarchyHelper.RemoveItemFromHierarchy(oldRootHierarchy, data.UniqueId, ref oldSceneData, true);                        
                        AnimalData[animalData.animalType] = newAnimalSceneId;
                    }
                    //if object teleports back from scene to scene.
                    else {                                                                                                
                        // The new location is the dock but another location is open, so the record
                        // is kept and the animal's data moves from the dock back into the recorded
                        // scene. Example: recorded on 4, current location 2, saved to 0. Scene 4
                        // keeps the animal, the dock loses it, and AnimalData still holds 4.
                        HierarchyData rootHierarchy = GetSceneHierarchyData(AnimalData[animalData.animalType]);
                        HierarchyData individualHierarchy = HierarchyHelper.GetHierarchyFromId(rootHierarchy, data.UniqueId);
                        
                        Dictionary<string, SaveData> sceneData = new Dictionary<string, SaveData>();
                        // Gathers the save data of every item under the animal in the recorded
                        // scene into sceneData, so those entries can be cleared below.
                        HierarchyHelper.GetSaveDataFromHierarchy(individualHierarchy, GetSceneItemData(AnimalData[animalData.animalType]), ref sceneData);
                        
                        //remove all the items inside the hierarchy of this animal in the scene from which he teleports so no residual locations occur.
                        foreach(string key in sceneData.Keys) {
                            if(key != data.UniqueId) {
                                // Items that sat under the animal in the old scene are dropped;
                                // the dock data copied in below takes their place.
                                GetSceneItemData(AnimalData[animalData.animalType]).Remove(key);
                            }
                            else {
                                //save the animal at this new location.
                                PositionData oldPosition = (GetSceneItemData(AnimalData[animalData.animalType])[key] as ItemSaveData).Position;
                                animalData.Position = oldPosition;
                                animalData.LocationId = GetSceneItemData(AnimalData[animalData.animalType])[key].LocationId;
                                GetSceneItemData(AnimalData[animalData.animalType])[key] = animalData;
                            }
                        }
                        
                        //remove the animal from the location it was saved on.
                        GetSceneItemData(newAnimalSceneId).Remove(data.UniqueId);

                        //update new hierarchy to reflect animal changes.
                        Dictionary<string, SaveData> updatedSceneData = GetSceneItemData(AnimalData[animalData.animalType]);
                        // newAnimalSceneId is 0 in this branch, so the removal above took the
                        // animal out of the dock's items, and the dock hierarchy supplies the
                        // animal's subtree here.
                        HierarchyData newHierarchy = GetSceneHierarchyData(newAnimalSceneId);
                        HierarchyData newIndividualHierarchy = HierarchyHelper.GetHierarchyFromId(newHierarchy, data.UniqueId);
                        // Grafts the dock subtree into the recorded scene's tree in place of the
                        // old node, then stores the result through AddHierarchy.
                        rootHierarchy = HierarchyHelper.UpdateItemFromHierarchy(rootHierarchy,data.UniqueId, newIndividualHierarchy);                
                        AddHierarchy(rootHierarchy);
 
                        // updatedSceneData is the recorded scene's own dictionary, so the dock
                        // subtree's save data is copied straight into ItemData.
                        HierarchyHelper.GetSaveDataFromHierarchy(newIndividualHierarchy, GetSceneItemData(newAnimalSceneId), ref updatedSceneData);   
                    }  
                }
            }
            else {
                AnimalData.Add(animalData.animalType, data.LocationId);
            }
        }
    }
    
    /// <summary>
    /// A new scene id gets its own dictionary. If the unique id already exists in that scene, the
    /// newer data overwrites it, a warning is logged, and the duplicate node is pruned from the
    /// scene's hierarchy.
    /// </summary>
    public void AddData(SaveData data) {          
        if(ItemData.ContainsKey(data.LocationId)) {
            if(ItemData[data.LocationId].ContainsKey(data.UniqueId) == false) {
                ItemData[data.LocationId].Add(data.UniqueId, data);
            }
            else {
                //housekeeping
                //its ok for something to have duplicate sibling values for itself in the same scene because if its already in the hierarchy, the saved data will be stored regardless.
                Debug.LogError("WARNING: Tried to save item with ID : " + data.UniqueId + " but this item already exist in the dictionary.");
                ItemData[data.LocationId][data.UniqueId] = data;
                HierarchyHelper.RemoveDuplicateItemFromHierarchy(GetSceneHierarchyData(data.LocationId), data.UniqueId, true);
            }            
        }
        else {
            Dictionary<string, SaveData> temp = new Dictionary<string, SaveData>();
            temp.Add(data.UniqueId, data);
            ItemData.Add(data.LocationId, temp);
        }
        
        // Recording NativeGame here makes SavedGames list each game that has stored an item.
        if(SavedGames.Contains(data.NativeGame) == false) {
            SavedGames.Add(data.NativeGame);
        }
    }
    
    public void AddDockedData(SaveData data) {
        //make sure data gets saved in the dock
        data.LocationId = 0;
        AddData(data);    
    }
    
    /// <summary>
    /// For each portal, the target animal's hierarchy is built and added under the target area node
    /// of the target scene, and the save data it produced is stored under that scene. The target
    /// scene must already have a hierarchy, because the dictionary indexer throws otherwise.
    /// </summary>
    public void AddPortalData(List<ActionAreaDoorPortal.PortalData> dataList) {
        foreach(ActionAreaDoorPortal.PortalData portal in dataList) {
            List<SaveData> container = new List<SaveData>();
        
            HierarchyData hierarchyFromId = HierarchyHelper.GetHierarchyFromId(HierarchyData[portal.targetSceneId],portal.targetSceneAreaID);
            hierarchyFromId.children.Add(HierarchyHelper.SaveHierarchy(portal.targetAnimal, ref container),0);
            HierarchyData[portal.targetSceneId] = HierarchyHelper.UpdateItemFromHierarchy(HierarchyData[portal.targetSceneId], portal.targetSceneAreaID, hierarchyFromId);
        
            List<SaveData> animalData = new List<SaveData>();
        
            foreach(SaveData data in container) {
                // Items gathered by SaveHierarchy are moved onto the target scene before storage,
                // so AddData files them there and ProcessAnimalData sees that scene as the new
                // location.
                data.LocationId = portal.targetSceneId;
                if(data is AnimalSaveData) {
                    animalData.Add(data);
                }
                AddData(data);
            }
        
            foreach(SaveData data in animalData) {
                ProcessAnimalData(data);
            }
        } 
    }
    
    /// <summary>
    /// Empties the dock's items but keeps its dictionary entry and the dock hierarchy.
    /// </summary>
    public void ClearDockData() {
        if(ItemData.ContainsKey(0)) {
            ItemData[0].Clear();
        }
    }
    
    /// <summary>
    /// Replaces the scene's whole dictionary rather than merging item by item. The game name is
    /// derived from the scene id, not from the items.
    /// </summary>
    public void AddSceneData(int sceneid, Dictionary<string,SaveData> itemData) {
        
        if(ItemData.ContainsKey(sceneid)) {
            ItemData[sceneid] = itemData;
        }
        else {
            ItemData.Add(sceneid,itemData);
        }
        
        string gameName = ItemTypeHelper.GetGameName(sceneid);
        
        if(SavedGames.Contains(gameName) == false) {
            SavedGames.Add(gameName);
        }
    }
    
    public void AddGameData(Dictionary<int,Dictionary<string, SaveData>> itemData) {
        foreach(KeyValuePair<int, Dictionary<string, SaveData>> singleSceneData in itemData) {
            AddSceneData(singleSceneData.Key, singleSceneData.Value);
        }
    }
    
    //can add as a continues hierarchy or overwrite existing with new item.
    public void AddHierarchy(HierarchyData hierarchy) {
        // The scene id is parsed from the root node's dataId, so a non-numeric dataId throws here.
        // An existing hierarchy for that scene is replaced whole.
        int sceneId = System.Convert.ToInt32(hierarchy.dataId);
        
        if(HierarchyData.ContainsKey(sceneId)) {
            HierarchyData[sceneId] = hierarchy;
        }
        else {
            HierarchyData.Add(sceneId, hierarchy);
        }
        
        string gameName = ItemTypeHelper.GetGameName(sceneId);
        
        if(SavedGames.Contains(gameName) == false) {
            SavedGames.Add(gameName);
        } 
    }
    
    /// <summary>
    /// Unlike AddHierarchy, this stores under 0 directly and leaves SavedGames unchanged.
    /// </summary>
    public void AddDockHierarchy(HierarchyData hierarchy) {
        if(HierarchyData.ContainsKey(0)) {
            HierarchyData[0] = hierarchy;
        }
        else {
            HierarchyData.Add(0, hierarchy);
        }
    }
    
    public HierarchyData GetDockHierarchy() {
        if(HierarchyData.ContainsKey(0)) {
            return HierarchyData[0];
        }
        
        return null;
    }
    
    public void AddGameHierarchy(Dictionary<int,HierarchyData> hierarchyData) {
        foreach(KeyValuePair<int, HierarchyData> sceneHierarchy in hierarchyData) {
            AddHierarchy(sceneHierarchy.Value);
        }
    }
  
    /// <summary>
    /// Selects the scenes whose id maps to gameId and merges their items into one new dictionary.
    /// Dictionary.Add throws if two of those scenes share a unique id.
    /// </summary>
    public Dictionary<string, SaveData> GetGameItemData(int gameId) {
        List<int> keys = new List<int>(ItemData.Keys);
        List<int> sceneIdsForGameId = keys.FindAll( delegate(int sceneid) { return (ItemTypeHelper.GetGameId(sceneid) == gameId); });
        
        Dictionary<string, SaveData> singleDictonary = new Dictionary<string, SaveData>();
        foreach(int sceneId in sceneIdsForGameId) {
            foreach(var kvp in ItemData[sceneId]) {
                singleDictonary.Add(kvp.Key, kvp.Value);
            }
        }
        
        return singleDictonary;
    }
    
    public Dictionary<string, SaveData> GetSceneItemData(int sceneId) {
        if(ItemData.ContainsKey(sceneId)) {
            return ItemData[sceneId];
        }
        return null;
    }

    public Dictionary<string, SaveData> GetDockItemData() {
        if(ItemData.ContainsKey(0)) {
            return ItemData[0];
        }
        return null;
    }

    public HierarchyData GetSceneHierarchyData(int sceneId) {
        if(HierarchyData.ContainsKey(sceneId)) {
            return HierarchyData[sceneId];
        }
        return null;
    }
    
    public void RemoveDataOfScene(int sceneId) {
        if(ItemData.ContainsKey(sceneId)) {
            ItemData.Remove(sceneId);
        }
    }

    /// <summary>
    /// Key lists are copied first so that entries can be removed while looping. Items native to the
    /// removed game are pruned through the hierarchy helper. Items of another game that currently
    /// sit in the removed game move to OrphanItems. Finally, every hierarchy whose scene id maps to
    /// that game is dropped.
    /// </summary>
    public void RemoveDataOfGame(string gameName) {
        List<int> itemKeys = new List<int>(ItemData.Keys);
        foreach(int key in itemKeys) {
            Dictionary<string, SaveData> item = ItemData[key];
            
            List<string> sceneKeys = new List<string>(ItemData[key].Keys);                 
            
            foreach(string valueKey in sceneKeys) {
                SaveData data = ItemData[key][valueKey];
                if(data.NativeGame == gameName) {                    
                    // item holds the scene's dictionary and is passed to the helper along with the
                    // item's location hierarchy, and the returned tree replaces the stored one.
                    HierarchyData[data.LocationId] = HierarchyHelper.RemoveItemFromHierarchy(HierarchyData[data.LocationId],data.UniqueId, ref item, false);
                }
                else if(data is ItemSaveData && (data as ItemSaveData).CurrentGame == gameName) {
                    ItemData[key].Remove(valueKey);
                    AddOrphinData(data);
                }
            }
        }

        List<int> keys = new List<int>(HierarchyData.Keys);
        foreach(int key in keys) {
            if(ItemTypeHelper.GetGameName(key) == gameName) {
                HierarchyData.Remove(key);
            }
        }
    }
    
    /// <summary>
    /// Orphans are grouped by native game. A second orphan with the same unique id in that game is
    /// ignored, so the first one is kept.
    /// </summary>
    public void AddOrphinData(SaveData orphin) {
        if(OrphanItems.ContainsKey(orphin.NativeGame)) {
            if(OrphanItems[orphin.NativeGame].ContainsKey(orphin.UniqueId) == false) {
                OrphanItems[orphin.NativeGame].Add(orphin.UniqueId,orphin);                                    
            }
        }
        else {
            Dictionary<string, SaveData> temp = new Dictionary<string, SaveData>();
            
            temp.Add(orphin.UniqueId,orphin);
            OrphanItems.Add(orphin.NativeGame,temp);
        }
    }
    
    public void RemoveOrphinData(SaveData orphin) {
        if(OrphanItems.ContainsKey(orphin.NativeGame)) {
            OrphanItems[orphin.NativeGame].Remove(orphin.UniqueId);
        }
    }
    
    /// <summary>
    /// Stamps the running game, the OS user name and the local time as
    /// month-day-hour:minute:second.millisecond, with no year.
    /// </summary>
    public void SetSignature() {
        signature.game = LinkerGameGlobalManager.GameName;
        signature.modifier = System.Environment.UserName;
        signature.timeStamp = System.DateTime.Now.ToString("MM-dd-HH:mm:ss.fff");                  
    }                    
}
