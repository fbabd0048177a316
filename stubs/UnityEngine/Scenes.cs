// Stand-in for UnityEngine.SceneManagement: scenes are registered by the host with the code that
// builds their objects (scene files are not written); loading runs that code, additively or not.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public enum UnloadSceneOptions { None, UnloadAllEmbeddedSceneObjects }

    public struct Scene
    {
        internal readonly SceneData data;

        internal Scene(SceneData data) { this.data = data; }

        public string name { get { return data == null ? null : data.name; } }
        public string path { get { return data == null ? null : data.path; } }
        public int buildIndex { get { return data == null ? -1 : data.buildIndex; } }
        public int handle { get { return data == null ? 0 : data.handle; } }
        public bool isLoaded { get { return data != null && data.isLoaded; } }
        public int rootCount { get { return data == null ? 0 : data.roots.Count; } }
        public bool IsValid() { return data != null; }
        public GameObject[] GetRootGameObjects() { return data == null ? new GameObject[0] : data.roots.Where(g => !g.destroyed).ToArray(); }
        public void GetRootGameObjects(List<GameObject> roots) { roots.Clear(); roots.AddRange(GetRootGameObjects()); }
        public static bool operator ==(Scene a, Scene b) { return a.data == b.data; }
        public static bool operator !=(Scene a, Scene b) { return a.data != b.data; }
        public override bool Equals(object o) { return o is Scene s && s.data == data; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        internal sealed class Registered
        {
            public string name;
            public int buildIndex;
            public Action<Scene> builder;
        }

        internal static readonly List<Registered> buildSettings = new List<Registered>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        internal static void ClearEvents()
        {
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }

        internal static void RaiseLoaded(Scene s, LoadSceneMode mode) { sceneLoaded?.Invoke(s, mode); }
        internal static void RaiseUnloaded(Scene s) { sceneUnloaded?.Invoke(s); }

        public static int sceneCount { get { return Runtime.scenes.Count(s => s.isLoaded); } }
        public static int sceneCountInBuildSettings { get { return buildSettings.Count; } }

        public static Scene GetActiveScene() { return new Scene(Runtime.activeScene); }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            Scene old = GetActiveScene();
            Runtime.activeScene = scene.data;
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }

        public static Scene GetSceneAt(int index) { return new Scene(Runtime.scenes.Where(s => s.isLoaded).ElementAt(index)); }
        public static Scene GetSceneByName(string name) { return new Scene(Runtime.scenes.FirstOrDefault(s => s.isLoaded && (s.name == name || s.path == name))); }
        public static Scene GetSceneByBuildIndex(int index) { return new Scene(Runtime.scenes.FirstOrDefault(s => s.isLoaded && s.buildIndex == index)); }

        private static Registered Find(string name)
        {
            // Paths match only under Assets/Scenes with the .unity extension. Unity matches the
            // path a scene has in the build settings, wherever it lies.
            Registered r = buildSettings.FirstOrDefault(x => x.name == name || "Assets/Scenes/" + x.name + ".unity" == name);
            if (r == null) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            return r;
        }

        private static Registered Find(int index)
        {
            Registered r = buildSettings.FirstOrDefault(x => x.buildIndex == index);
            if (r == null) Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings.");
            return r;
        }

        // Loading happens at the end of the current frame, as Unity's does.
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(Find(sceneName), mode); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Queue(Find(sceneBuildIndex), mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Queue(Find(sceneName), LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Queue(Find(sceneBuildIndex), LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(Find(sceneName), mode); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return Queue(Find(sceneBuildIndex), mode); }

        private static AsyncOperation Queue(Registered r, LoadSceneMode mode)
        {
            if (r == null) return null;
            AsyncOperation op = new AsyncOperation();
            op.currentProgress = 0.9f;
            Runtime.pendingSceneOps.Add(() =>
            {
                Runtime.BuildScene(r.name, r.buildIndex, r.builder, mode);
                op.Complete();
            });
            return op;
        }

        internal static void LoadNow(int buildIndex, LoadSceneMode mode)
        {
            Registered r = Find(buildIndex);
            if (r != null) Runtime.BuildScene(r.name, r.buildIndex, r.builder, mode);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) { return Unload(GetSceneByName(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) { return Unload(GetSceneByBuildIndex(sceneBuildIndex)); }
        public static AsyncOperation UnloadSceneAsync(Scene scene) { return Unload(scene); }
        /// <summary>
        /// The options are ignored here. In Unity they decide whether the scene's embedded objects
        /// are unloaded too.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene, UnloadSceneOptions options) { return Unload(scene); }

        private static AsyncOperation Unload(Scene scene)
        {
            // This stub also lets the last loaded scene be unloaded, which Unity refuses.
            if (!scene.isLoaded)
            {
                Debug.LogError("Scene to unload is invalid");
                return null;
            }
            AsyncOperation op = new AsyncOperation();
            Runtime.pendingSceneOps.Add(() =>
            {
                if (scene.data.isLoaded)
                {
                    Runtime.DestroyScene(scene.data);
                    RaiseUnloaded(scene);
                }
                op.Complete();
            });
            return op;
        }
    }
}
