/*
 * Keeps one global object that is created on first access to Instance and survives scene loads. It
 * saves the current scene when the app pauses or quits, and it asks the scene manager to save and
 * clean up before a scene switch. When the app resumes and the save data was changed outside, it
 * calls the callback given to Initialize.
 */
using UnityEngine;

public class LinkerGameGlobalManager : MonoBehaviour
{
    private static LinkerGameGlobalManager instance;
    public static LinkerGameGlobalManager Instance
    {
        get
        {
            if (instance == null)
            {
                CreateInstance();
            }
            return instance;
        }
    }

    public static Games GameName = Games.Street;
    /// <summary>
    /// The scene id is the game's enum value plus the scene's enum value.
    /// </summary>
    public static int MainSceneId = (int)Games.Street + (int)StreetScenes.HOUSE_1;
    public static RuntimePlatform TargetPlatform { get { return Application.platform; } }

    private static void CreateInstance()
    {
        if (instance != null)
            return;

        GameObject go = new GameObject("GlobalManager");
        // DontDestroyOnLoad keeps this object, and with it the cached instance, alive across scene
        // loads.
        instance = go.AddComponent<LinkerGameGlobalManager>();

        DontDestroyOnLoad(go);
    }

    public delegate void OnDataChangedCallback();
    public event OnDataChangedCallback onDataChanged;

    public void Initialize(OnDataChangedCallback datachangecallback)
    {
        ItemDraggablePoolManager.Instance.Initialize();
        // This is plain assignment, not +=, so the callback replaces any handler set before.
        onDataChanged = datachangecallback;
    }

    /// <summary>
    /// Unity calls this both when the app pauses and when it resumes.
    /// </summary>
    public void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            TrySaveGameState();
        }
        else
        {
            if (SaveDataManager.IsDataModifiedOutside())
            {
                HandleModifiedGameData();
            }
        }
    }

    public void OnApplicationQuit()
    {
        TrySaveGameState();
    }

    /// <summary>
    /// Called when switching to another scene from this one
    /// </summary>
    public void HandleSwitchingScene()
    {
        LocalSceneManager localSceneManager = LocalSceneManager.Instance;
        if (localSceneManager != null)
        {
            // Saving comes before cleaning, so the pooled items are still in the tree when it is
            // written. As on pause and quit, sandbox mode saves nothing.
            if (!localSceneManager.SandBoxMode)
                localSceneManager.SaveSceneData();
            localSceneManager.CleanDynamicItems();
        }
    }

    private void TrySaveGameState()
    {
        LocalSceneManager localSceneManager = LocalSceneManager.Instance;
        // Nothing is saved when no scene manager exists or sandbox mode is on.
        if (localSceneManager != null && !localSceneManager.SandBoxMode)
        {
            localSceneManager.SaveSceneData();
        }
    }

    private void HandleModifiedGameData()
    {
        if (onDataChanged != null)
            onDataChanged();
    }
}
