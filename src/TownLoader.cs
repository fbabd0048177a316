using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Changes the scene: the scene left is saved and its dynamic items go back to the pool, the new
/// scene is loaded by name, and a frame after it is loaded its LocalSceneManager builds it from the
/// saved data.
/// </summary>
public static class TownLoader
{
    private static bool isLoading;

    public static bool IsLoading()
    {
        return isLoading;
    }

    public static void LoadStartScene()
    {
        Load(LocationTypeHelper.StartSceneName, true);
    }

    public static void LoadSceneWithId(int id)
    {
        string sceneName = LocationTypeHelper.GetSceneName(id);
        if (sceneName == null)
        {
            Debug.LogError("TownLoader: no scene has the id " + id + ".");
            return;
        }
        Load(sceneName, true);
    }

    /// <summary>
    /// A load asked for while another runs, or of a scene that the build lacks, is ignored.
    /// </summary>
    private static void Load(string sceneName, bool saveCurrentScene)
    {
        if (isLoading)
        {
            return;
        }

        Debug.Log("TownLoader: loading " + sceneName + ".");
        AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName);
        if (operation == null)
        {
            return;
        }
        isLoading = true;
        operation.completed += loaded => LinkerGameGlobalManager.Instance.StartCoroutine(InitializeSceneNextFrame(sceneName));

        // The scene left stays until the load ends, so it is saved and emptied now.
        LocalSceneManager current = Object.FindObjectOfType<LocalSceneManager>();
        if (current != null)
        {
            if (saveCurrentScene)
            {
                LinkerGameGlobalManager.Instance.HandleSwitchingScene();
            }
            else
            {
                current.CleanDynamicItems();
            }
        }
    }

    /// <summary>
    /// What the scene left destroyed goes only at the end of the frame (such as the dock's
    /// DPScrollViewChild on an animal carried over, whose OnDestroy would undo the new dock's set-up),
    /// so the new scene is built a frame later.
    /// </summary>
    private static IEnumerator InitializeSceneNextFrame(string sceneName)
    {
        yield return null;
        InitializeScene(sceneName);
    }

    private static void InitializeScene(string sceneName)
    {
        isLoading = false;
        foreach (GameObject root in SceneManager.GetSceneByName(sceneName).GetRootGameObjects())
        {
            LocalSceneManager localSceneManager = root.GetComponentInChildren<LocalSceneManager>(true);
            if (localSceneManager != null)
            {
                LinkerGameGlobalManager.Instance.Initialize(ReloadChangedScene);
                localSceneManager.Initialize();
                return;
            }
        }
    }

    /// <summary>
    /// Another game wrote the save: the scene is built again from that save, without saving this
    /// one over it.
    /// </summary>
    private static void ReloadChangedScene()
    {
        Debug.Log("TownLoader: the save was changed by another game, reloading the scene.");
        SaveDataManager.LoadData(true);
        Load(LocationTypeHelper.GetCurrentSceneName(), false);
    }
}
