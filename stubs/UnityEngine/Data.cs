// Stand-in for Unity's data access: PlayerPrefs (a JSON file under Application.persistentDataPath),
// Resources (objects the host registers, else files shipped in the output folder "Resources/"),
// TextAsset, JsonUtility (public and [SerializeField] fields through Newtonsoft.Json) and
// RemoteSettings (values from a settings file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        private static Store store;
        private static string loadedFrom;

        /// <summary>
        /// PlayerPrefs live in a playerprefs.json file under persistentDataPath, not in the
        /// platform storage that Unity uses. The data is reloaded whenever that path changes, and
        /// changes reach the file only through Save.
        /// </summary>
        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        // Reloads whenever the persistent data folder has changed.
        private static Store Data
        {
            get
            {
                string path = FilePath;
                if (store == null || loadedFrom != path)
                {
                    store = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) ?? new Store() : new Store();
                    loadedFrom = path;
                }
                return store;
            }
        }

        private static void Remove(string key) { Store s = Data; s.ints.Remove(key); s.floats.Remove(key); s.strings.Remove(key); }

        public static void SetInt(string key, int value) { Remove(key); Data.ints[key] = value; }
        public static void SetFloat(string key, float value) { Remove(key); Data.floats[key] = value; }
        public static void SetString(string key, string value) { Remove(key); Data.strings[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return Data.ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Data.floats.TryGetValue(key, out float v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Data.strings.TryGetValue(key, out string v) ? v : defaultValue; }
        public static bool HasKey(string key) { Store s = Data; return s.ints.ContainsKey(key) || s.floats.ContainsKey(key) || s.strings.ContainsKey(key); }
        public static void DeleteKey(string key) { Remove(key); }
        public static void DeleteAll() { store = new Store(); loadedFrom = FilePath; }

        public static void Save()
        {
            if (store != null && loadedFrom != null) File.WriteAllText(loadedFrom, JsonConvert.SerializeObject(store, Formatting.Indented));
        }

        internal static void Forget() { store = null; loadedFrom = null; }
    }

    public class TextAsset : Object
    {
        private readonly byte[] data;

        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { data = bytes; }

        public string text { get { return Encoding.UTF8.GetString(data); } }
        public byte[] bytes { get { return (byte[])data.Clone(); } }
        public override string ToString() { return text; }
    }

    public sealed class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        private static readonly string[] ImageExtensions = { ".png", ".jpg", ".jpeg" };
        internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

        internal static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        /// <summary>
        /// Objects the host registers under the exact path are tried first. After that, the files
        /// whose name is the last path part plus any extension are tried in sorted order, and the
        /// first one that fits the type is returned.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (registered.TryGetValue(path, out Object o) && o != null)
            {
                if (systemTypeInstance.IsInstanceOfType(o)) return o;
                if (o is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
            }
            string dir = Path.GetDirectoryName(Path.Combine(Folder, path));
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f))
            {
                Object asset = FromFile(file, systemTypeInstance);
                if (asset != null) return asset;
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string prefix = path.TrimEnd('/');
            List<Object> found = registered.Where(r => (prefix.Length == 0 || r.Key == prefix || r.Key.StartsWith(prefix + "/")) && systemTypeInstance.IsInstanceOfType(r.Value)).Select(r => r.Value).ToList();
            string dir = Path.Combine(Folder, prefix);
            if (Directory.Exists(dir))
            {
                foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f))
                {
                    Object asset = FromFile(file, systemTypeInstance);
                    if (asset != null) found.Add(asset);
                }
            }
            return found.ToArray();
        }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The load runs at once and the request completes before it is returned, unlike Unity,
            // where the request finishes over later frames.
            ResourceRequest request = new ResourceRequest { asset = Load(path, type) };
            request.Complete();
            return request;
        }

        // Images give a blank texture of the file's size (or a sprite of it); any other file is a TextAsset.
        private static Object FromFile(string file, Type type)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            Object asset;
            if (ImageExtensions.Contains(Path.GetExtension(file).ToLowerInvariant()))
            {
                Vector2Int size = ImageSize(file);
                Texture2D tex = new Texture2D(size.x, size.y) { name = name };
                asset = type == typeof(Sprite) ? Sprite.Create(tex, new Rect(0, 0, size.x, size.y), new Vector2(0.5f, 0.5f)) : (Object)tex;
            }
            else asset = new TextAsset(File.ReadAllBytes(file));
            asset.name = name;
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        /// <summary>
        /// Only a PNG header gives the real size; any other image is treated as 1 by 1. The
        /// texture's pixels are never loaded, unlike an imported Unity texture, which carries the
        /// image data.
        /// </summary>
        private static Vector2Int ImageSize(string file)
        {
            byte[] h = new byte[24];
            using (FileStream s = File.OpenRead(file)) s.ReadAtLeast(h, h.Length, false);
            bool png = h[0] == 0x89 && h[1] == 'P';
            return png ? new Vector2Int((h[16] << 24) | (h[17] << 16) | (h[18] << 8) | h[19], (h[20] << 24) | (h[21] << 16) | (h[22] << 8) | h[23]) : new Vector2Int(1, 1);
        }
    }

    public static class JsonUtility
    {
        // Unity's serializer: instance fields that are public or [SerializeField], not [NonSerialized].
        private sealed class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                {
                    members.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))));
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        /// <summary>
        /// Newtonsoft.Json serializes types such as dictionaries and top-level arrays that Unity's
        /// JsonUtility does not.
        /// </summary>
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            return obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            try
            {
                return JsonConvert.DeserializeObject(json, type, settings);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (!string.IsNullOrEmpty(json)) JsonConvert.PopulateObject(json, objectToOverwrite, settings);
        }
    }

    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();

        public static event UpdatedEventHandler Updated;

        private static JObject values;
        internal static bool fetched;

        // The settings file: env TOWN_REMOTE_SETTINGS, else Resources/remotesettings.json in the output folder.
        private static JObject Values
        {
            get
            {
                if (values == null)
                {
                    // Values come from a local JSON file instead of Unity's server fetch.
                    // ForceUpdate raises Updated synchronously.
                    string path = Environment.GetEnvironmentVariable("TOWN_REMOTE_SETTINGS") ?? Path.Combine(Resources.Folder, "remotesettings.json");
                    values = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
                }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values[key] != null; }
        public static int GetInt(string key, int defaultValue = 0) { return HasKey(key) ? Values[key].Value<int>() : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return HasKey(key) ? Values[key].Value<float>() : defaultValue; }
        public static bool GetBool(string key, bool defaultValue = false) { return HasKey(key) ? Values[key].Value<bool>() : defaultValue; }

        public static string GetString(string key, string defaultValue = "")
        {
            JToken v = Values[key];
            return v == null ? defaultValue : v.Type == JTokenType.String ? v.Value<string>() : v.ToString(Formatting.None);
        }

        /// <summary>Reads the settings file again and reports the update, as a fetch from the server does.</summary>
        public static void ForceUpdate()
        {
            values = null;
            fetched = true;
            Updated?.Invoke();
        }

        internal static void Reset()
        {
            values = null;
            fetched = false;
            Updated = null;
        }
    }
}
