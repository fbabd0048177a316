/*
 * Reads and writes the one SaveDatabase stored in a shared folder, and keeps the last loaded or
 * saved instance in a static cache. LoadData parses the save file and falls back to an empty
 * database. It then merges in the bundled default data when the running game has none yet, and
 * prunes data of games the linker reports as not installed. SaveData stamps the signature before
 * writing. Default data is a per-game text resource, cached as raw text and parsed anew on every
 * LoadDefaultData call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manager in charge about saving and loading.
/// </summary>
public class SaveDataManager {
    private static string groupIdentifier = "group.com.zenletix.town";
    private static string saveDataName = "savedata.json";

    private static string defaultDataLocation = "Assets/Resources/";
    private static string defaultDataName = "defaultsavedata";

    /// <summary>
    /// Holds the raw text of the default resource, not a parsed object; an empty string means it
    /// has not been read yet.
    /// </summary>
    private static string defaultDatabaseCache = string.Empty;
    
    private static SaveDatabase saveDatabaseCache = null;
        
    public SaveDataManager() {
    }

    /// <summary>
    /// With reload false, a cached database is returned without touching the disk, so every caller
    /// shares and may change the same instance. A missing or unparsable file makes the cast yield
    /// null, and an empty database is used instead.
    /// </summary>
    public static SaveDatabase LoadData(bool reload = false) {
        if(saveDatabaseCache != null && reload == false) {
            return saveDatabaseCache;
        }
        
        Debug.Log("Reading savedata...");
        
        saveDatabaseCache = DataStorage.LoadObjectFromFile(GetSavePath(), typeof(SaveDatabase)) as SaveDatabase;
        
        if(saveDatabaseCache == null) {
            saveDatabaseCache = new SaveDatabase();
        }

        // Defaults are merged before the filter runs, so the running game's data is in place
        // before data of other games is pruned.
        AssureDatabaseContainsNativeGameData(saveDatabaseCache);

        FilterOutInvalidGameData(saveDatabaseCache);

        return saveDatabaseCache;
    }

    public static void SaveData(SaveDatabase saveData) {
        Debug.Log("Writing savedata...");
        
        saveData.SetSignature();     
        DataStorage.StoreObjectToFile(saveData,GetSavePath());
        // The instance just written becomes the cache, so the next LoadData without reload returns
        // it as it is.
        saveDatabaseCache = saveData;
    }

    public static void DeleteSaveData() {
        Debug.Log("Deleting local savedata...");
        DataStorage.DeleteFile(GetSavePath());
        
        // With the cache cleared, the next LoadData reads from disk again.
        saveDatabaseCache = null;
    }

    public static SaveDatabase LoadDefaultData(bool reload = false) {
        // Only the resource text is cached. Each call deserializes it again, so every caller gets
        // a separate database it can change without affecting later calls.
        if(string.IsNullOrEmpty(defaultDatabaseCache) || reload) {
            defaultDatabaseCache = Resources.Load<TextAsset>(defaultDataName + LinkerGameGlobalManager.GameName).text;
        }
        
        SaveDatabase database = DataStorage.LoadObjectFromString(defaultDatabaseCache, typeof(SaveDatabase)) as SaveDatabase;
        
        if(database == null) {
            Debug.LogError("Error: No default data found of this game.");
            database = new SaveDatabase();
        }
        
        return database;
    }
    
    public static void SaveDefaultData(SaveDatabase defaultData) {
        Debug.Log("Writing default savedata...");
                
        defaultData.SetSignature();     
        // Writes under the project's Resources folder with a .json extension. LoadDefaultData
        // finds the same asset by name without the extension.
        DataStorage.StoreObjectToFile(defaultData, defaultDataLocation + defaultDataName + LinkerGameGlobalManager.GameName + ".json");
    }

    /// <summary>
    /// Returns true only when the file parses and its signature names a game other than the running
    /// one. A missing or unreadable file counts as unmodified.
    /// </summary>
    public static bool IsDataModifiedOutside() {
        SaveDatabase database = DataStorage.LoadObjectFromFile(GetSavePath(), typeof(SaveDatabase)) as SaveDatabase;
        return (database == null || database.signature.game == LinkerGameGlobalManager.GameName) ? false : true;
    }

    private static string GetSavePath() {
        string tempPath = DPApplicationLinkerManager.GetSharedFolderPath(groupIdentifier);
        string saveFilePath = tempPath + "/" + saveDataName;
        Debug.Log(saveFilePath);
        return saveFilePath;
    }

    private static void AssureDatabaseContainsNativeGameData(SaveDatabase database) {
        if(database.SavedGames.Contains(LinkerGameGlobalManager.GameName.ToString()) == false) {
            Debug.Log("Savedata does not possess native game data.");
            LoadDefaultGameData(database);
        }
    }

    /// <summary>
    /// Copies the default database into the loaded one. The signature is taken over, and scene item
    /// data and hierarchies replace any scenes with the same id. Each default animal location
    /// overwrites or adds its entry, so the defaults win on every key they contain.
    /// </summary>
    private static void LoadDefaultGameData(SaveDatabase database) {
        Debug.Log("Loading in default game data.");
        SaveDatabase defaultDatabase = LoadDefaultData();
        
        if(defaultDatabase == null) {
            Debug.Log("Error, missing default gamedata."); 
            return;
        }

        database.signature = defaultDatabase.signature;
        database.AddGameData(defaultDatabase.ItemData);
        database.AddGameHierarchy(defaultDatabase.HierarchyData);
        
        foreach(KeyValuePair<AnimalType, int> data in defaultDatabase.AnimalData) {
            if(database.AnimalData.ContainsKey(data.Key) == false) {
                database.AnimalData.Add(data.Key, data.Value);
            }
            else {
                database.AnimalData[data.Key] = data.Value;
            }
        }
    }

    /// <summary>
    /// Only keep saveData from applications that exist. Users might have removed certain
    /// Applications from their device and thus broken links would occur so when we encounter
    /// and app that has been removed we remove all references to it in our savedata.
    /// </summary>
    private static void FilterOutInvalidGameData(SaveDatabase database) {
        List<string> savedGames = database.SavedGames;
        
        // Entries for the running game and for the Shared name are kept whatever the install
        // state. Every other name is checked against the installed applications.
        foreach(string gameName in savedGames) {
            //ignore native data
            if(gameName.Equals(LinkerGameGlobalManager.GameName.ToString()) ||
               gameName.Equals(Enum.GetName(typeof(Games),Games.Shared))) {
                continue;
            }
            
            //if savedataGame doesnt equal local gameName or Shared, remove it from database.
            bool isInstalled = DPApplicationLinkerManager.HasApplicationInstalled(gameName);
            if(isInstalled == false) {
                Debug.Log("User does not have game " + gameName + ", removing relevant data from savefile.");
                database.RemoveDataOfGame(gameName);
            }            
        }
    }
}
