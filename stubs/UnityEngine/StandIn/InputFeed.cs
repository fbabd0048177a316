// The engine stand-in's host API (not Unity's) for the screen and the input: the host feeds
// touches, mouse and keys, which Input turns into per-frame state on the next Step.
namespace UnityEngine.StandIn
{
    public static partial class Engine
    {
        public static void SetScreen(int width, int height, float dpi = 0f)
        {
            Screen.screenWidth = width;
            Screen.screenHeight = height;
            Screen.screenDpi = dpi;
        }

        public static void TouchDown(int fingerId, Vector2 position) { Input.Feed(fingerId, 0, position); }
        public static void TouchMove(int fingerId, Vector2 position) { Input.Feed(fingerId, 1, position); }
        public static void TouchUp(int fingerId, Vector2 position) { Input.Feed(fingerId, 2, position); }

        public static void MouseDown(Vector2 position, int button = 0) { Input.Feed(-1 - button, 0, position); }
        public static void MouseMove(Vector2 position) { Input.Feed(-1, 1, position); }
        public static void MouseUp(Vector2 position, int button = 0) { Input.Feed(-1 - button, 2, position); }

        public static void KeyDown(KeyCode key) { Input.FeedKey(key, true); }
        public static void KeyUp(KeyCode key) { Input.FeedKey(key, false); }

        /// <summary>Presses and releases a key over two frames.</summary>
        public static void PressKey(KeyCode key)
        {
            KeyDown(key);
            Step();
            KeyUp(key);
            Step();
        }

        /// <summary>A finger goes down at a screen point for one frame and lifts on the next.</summary>
        public static void Tap(float x, float y, int fingerId = 0)
        {
            TouchDown(fingerId, new Vector2(x, y));
            Step();
            TouchUp(fingerId, new Vector2(x, y));
            Step();
        }

        /// <summary>A finger goes down, moves over the given number of frames in even steps, and lifts.</summary>
        public static void Drag(float x1, float y1, float x2, float y2, int frames = 10, int fingerId = 0)
        {
            DragThrough(frames, fingerId, new Vector2(x1, y1), new Vector2(x2, y2));
        }

        /// <summary>A finger goes down at the first point, moves through each next point in turn over the given number of frames a leg, and lifts at the last.</summary>
        public static void DragThrough(int frames, int fingerId, params Vector2[] points)
        {
            TouchDown(fingerId, points[0]);
            Step();
            for (int leg = 1; leg < points.Length; leg++)
            {
                for (int i = 1; i <= frames; i++)
                {
                    TouchMove(fingerId, Vector2.Lerp(points[leg - 1], points[leg], (float)i / Mathf.Max(1, frames)));
                    Step();
                }
            }
            TouchUp(fingerId, points[points.Length - 1]);
            Step();
        }
    }
}
