// Stand-in for Unity's Input: touches, mouse and keys fed by the host (StandIn/InputFeed.cs) and
// turned into per-frame state at the start of each frame: Began on the frame a finger goes down,
// Moved/Stationary after, Ended on the frame it lifts, then gone. Touches also drive the mouse,
// as Unity's simulateMouseWithTouches does.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Mouse0 = 323, Mouse1, Mouse2
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private const float TapInterval = 0.5f, TapDistance = 50f;

        private sealed class Finger
        {
            public int id;
            public Vector2 pos, framePos;
            public bool began, ending;
            public int taps;
            public TouchPhase phase;
        }

        // Pointer ids: fingers are >= 0, mouse buttons are -1 - button.
        private static readonly List<(int id, int kind, Vector2 pos)> pending = new List<(int, int, Vector2)>();
        private static readonly List<Finger> pointers = new List<Finger>();
        private static readonly Dictionary<int, (float time, Vector2 pos, int taps)> lastTaps = new Dictionary<int, (float, Vector2, int)>();
        private static readonly List<(KeyCode key, bool down)> pendingKeys = new List<(KeyCode, bool)>();
        private static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        private static Touch[] current = new Touch[0];
        private static Vector2 lastMousePosition;

        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;
        /// <summary>
        /// Fixed at true here; Unity reports whether the device running the game supports touch.
        /// </summary>
        public static bool touchSupported { get { return true; } }
        public static int touchCount { get { return current.Length; } }
        public static Touch[] touches { get { return (Touch[])current.Clone(); } }
        public static Touch GetTouch(int index) { return current[index]; }

        public static Vector3 mousePosition
        {
            get
            {
                Finger m = pointers.FirstOrDefault(p => p.id < 0);
                if (m != null) return m.pos;
                return simulateMouseWithTouches && current.Length > 0 ? current[0].position : lastMousePosition;
            }
        }

        private static TouchPhase? MousePhase(int button)
        {
            Finger m = pointers.FirstOrDefault(p => p.id == -1 - button);
            if (m != null) return m.phase;
            if (button == 0 && simulateMouseWithTouches && current.Length > 0) return current[0].phase;
            return null;
        }

        public static bool GetMouseButton(int button) { TouchPhase? p = MousePhase(button); return p.HasValue && p != TouchPhase.Ended && p != TouchPhase.Canceled; }
        public static bool GetMouseButtonDown(int button) { return MousePhase(button) == TouchPhase.Began; }
        public static bool GetMouseButtonUp(int button) { return MousePhase(button) == TouchPhase.Ended; }

        public static bool GetKey(KeyCode key) { return keysHeld.Contains(key) || (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2 && GetMouseButton(key - KeyCode.Mouse0)); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key) || (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2 && GetMouseButtonDown(key - KeyCode.Mouse0)); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key) || (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2 && GetMouseButtonUp(key - KeyCode.Mouse0)); }

        // ---- Host feed ----

        internal static void Feed(int id, int kind, Vector2 pos) { pending.Add((id, kind, pos)); }
        internal static void FeedKey(KeyCode key, bool down) { pendingKeys.Add((key, down)); }

        internal static void BeginFrame()
        {
            keysDown.Clear();
            keysUp.Clear();
            foreach (var k in pendingKeys)
            {
                if (k.down && keysHeld.Add(k.key)) keysDown.Add(k.key);
                else if (!k.down && keysHeld.Remove(k.key)) keysUp.Add(k.key);
            }
            pendingKeys.Clear();

            pointers.RemoveAll(p => p.phase == TouchPhase.Ended || p.phase == TouchPhase.Canceled);
            // A pointer changes state (down or up) at most once a frame; later events wait.
            HashSet<int> changed = new HashSet<int>();
            List<(int, int, Vector2)> waiting = new List<(int, int, Vector2)>();
            foreach (var e in pending)
            {
                if (changed.Contains(e.id)) { waiting.Add(e); continue; }
                Finger f = pointers.FirstOrDefault(p => p.id == e.id);
                if (e.kind == 0 && f == null && (multiTouchEnabled || e.id < 0 || !pointers.Any(p => p.id >= 0)))
                {
                    pointers.Add(new Finger { id = e.id, pos = e.pos, framePos = e.pos, began = true });
                    changed.Add(e.id);
                }
                else if (f == null && e.kind == 1 && e.id < 0) lastMousePosition = e.pos;
                else if (f != null && e.kind != 0)
                {
                    f.pos = e.pos;
                    if (e.kind == 2) { f.ending = true; changed.Add(e.id); }
                }
            }
            pending.Clear();
            pending.AddRange(waiting);

            List<Touch> touchList = new List<Touch>();
            foreach (Finger f in pointers)
            {
                if (f.began)
                {
                    f.phase = TouchPhase.Began;
                    f.began = false;
                    f.taps = lastTaps.TryGetValue(f.id, out var last) && Time.unscaledTime - last.time <= TapInterval && Vector2.Distance(last.pos, f.pos) <= TapDistance ? last.taps + 1 : 1;
                }
                else if (f.ending)
                {
                    f.phase = TouchPhase.Ended;
                    lastTaps[f.id] = (Time.unscaledTime, f.pos, f.taps);
                }
                else f.phase = f.pos != f.framePos ? TouchPhase.Moved : TouchPhase.Stationary;
                Vector2 delta = f.phase == TouchPhase.Began ? Vector2.zero : f.pos - f.framePos;
                f.framePos = f.pos;
                if (f.id < 0) { lastMousePosition = f.pos; continue; }
                touchList.Add(new Touch { fingerId = f.id, position = f.pos, deltaPosition = delta, tapCount = f.taps, phase = f.phase });
            }
            current = touchList.ToArray();
            if (simulateMouseWithTouches && current.Length > 0) lastMousePosition = current[0].position;
        }

        internal static void Reset()
        {
            pending.Clear();
            pointers.Clear();
            lastTaps.Clear();
            pendingKeys.Clear();
            keysHeld.Clear();
            keysDown.Clear();
            keysUp.Clear();
            current = new Touch[0];
            lastMousePosition = Vector2.zero;
            multiTouchEnabled = true;
            simulateMouseWithTouches = true;
        }
    }
}
