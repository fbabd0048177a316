// Stand-in for Unity's renderers, sprites, sorting layers and groups and the audio listener: plain
// holders of their state (colour, sorting, material, bounds), so the code that drives them runs
// and its effect can be read.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [NonSerialized] private Material instanced;
        private Bounds? fixedLocalBounds;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get { return SortingLayer.IDToName(sortingLayerID); } set { sortingLayerID = SortingLayer.NameToID(value); } }
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public Material sharedMaterial { get; set; }

        /// <summary>As Unity's: the first read gives the renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (sharedMaterial != null && sharedMaterial != instanced) sharedMaterial = instanced = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
                return sharedMaterial;
            }
            set { sharedMaterial = instanced = value; }
        }

        protected virtual Bounds DefaultLocalBounds { get { return new Bounds(Vector3.zero, Vector3.zero); } }
        public Bounds localBounds { get { return fixedLocalBounds ?? DefaultLocalBounds; } set { fixedLocalBounds = value; } }

        /// <summary>The world box around the local bounds.</summary>
        public Bounds bounds
        {
            get
            {
                Bounds lb = localBounds;
                Matrix4x4 m = transform.localToWorldMatrix;
                Bounds b = new Bounds(m.MultiplyPoint3x4(lb.min), Vector3.zero);
                for (int i = 0; i < 8; i++) b.Encapsulate(m.MultiplyPoint3x4(new Vector3((i & 1) == 0 ? lb.min.x : lb.max.x, (i & 2) == 0 ? lb.min.y : lb.max.y, (i & 4) == 0 ? lb.min.z : lb.max.z)));
                return b;
            }
        }
    }

    // A mesh renderer draws the unit quad of its object (the game's painting surfaces).
    public class MeshRenderer : Renderer
    {
        protected override Bounds DefaultLocalBounds { get { return new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f)); } }
    }

    public sealed class Sprite : Object
    {
        public Rect rect { get; set; }
        public Vector2 pivot { get; set; }
        public float pixelsPerUnit { get; set; } = 100f;
        public Texture2D texture { get; set; }
        public Vector4 border { get; set; }
        public Rect textureRect { get { return rect; } }
        public Bounds bounds { get { return new Bounds((rect.size * 0.5f - pivot) / pixelsPerUnit, rect.size / pixelsPerUnit); } }

        /// <summary>The pivot is given normalised and kept in pixels, as Unity's.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect, pivot = Vector2.Scale(pivot, rect.size), pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        protected override Bounds DefaultLocalBounds { get { return sprite == null ? base.DefaultLocalBounds : sprite.bounds; } }
    }

    /// <summary>The project's sorting layers in their order; StandIn.Engine.SortingLayers replaces them.</summary>
    public struct SortingLayer
    {
        internal static string[] names = DefaultNames();

        internal static string[] DefaultNames()
        {
            return new[] { "Default" }.Concat(Enumerable.Range(0, 90).Select(i => "Range_" + i.ToString("00"))).Concat(new[] { "FrontPlan", "Dock" }).ToArray();
        }

        // Ids differ from values, as in Unity; Default is 0.
        private static int IdOf(int value) { return value == 0 ? 0 : 1000 + value; }
        private static int ValueOf(int id) { int v = id == 0 ? 0 : id - 1000; return v >= 0 && v < names.Length && (v == 0) == (id == 0) ? v : -1; }

        public int id { get; private set; }
        public string name { get; private set; }
        public int value { get; private set; }

        public static SortingLayer[] layers { get { return names.Select((n, i) => new SortingLayer { id = IdOf(i), name = n, value = i }).ToArray(); } }
        public static int GetLayerValueFromID(int id) { return Math.Max(0, ValueOf(id)); }
        public static int GetLayerValueFromName(string name) { return Math.Max(0, Array.IndexOf(names, name)); }
        public static int NameToID(string name) { int i = Array.IndexOf(names, name); return i < 0 ? 0 : IdOf(i); }
        public static string IDToName(int id) { int v = ValueOf(id); return v < 0 ? "" : names[v]; }
        public static bool IsValid(int id) { return ValueOf(id) >= 0; }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}

namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get { return SortingLayer.IDToName(sortingLayerID); } set { sortingLayerID = SortingLayer.NameToID(value); } }
        public int sortingOrder { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    // Stand-in for Unity's EventSystem: the current one is the last enabled.
    public class EventSystem : Behaviour
    {
        public static EventSystem current { get; set; }
        public bool sendNavigationEvents { get; set; } = true;
        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
    }
}
