using UnityEngine;

/// <summary>
/// Loads shipped assets and prefabs by their path under Resources.
/// </summary>
public static class ResourceManager
{
    /// <summary>
    /// Logs an error and returns null when nothing of that type is at the path.
    /// </summary>
    public static T GetObject<T>(string path) where T : Object
    {
        T result = Resources.Load<T>(path);
        if (result == null)
        {
            Debug.LogError("ResourceManager: no " + typeof(T).Name + " at " + path);
        }
        return result;
    }
}
