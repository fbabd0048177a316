// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, styles, skin). Nothing is drawn: each
// OnGUI pass records the texts of its controls (StandIn.Engine.GUIShown), and a control whose text
// the host clicked (StandIn.Engine.ClickGUI) answers true, as a pressed button does.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public sealed class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
        public Texture2D background { get; set; }
    }

    public sealed class GUIStyle
    {
        public GUIStyle() { }

        /// <summary>
        /// Copies only the alignment, the font size and the four text colours, so backgrounds stay
        /// null in the copy; Unity's copy constructor copies every setting of the style.
        /// </summary>
        public GUIStyle(GUIStyle other)
        {
            alignment = other.alignment;
            fontSize = other.fontSize;
            normal.textColor = other.normal.textColor;
            active.textColor = other.active.textColor;
            focused.textColor = other.focused.textColor;
            hover.textColor = other.hover.textColor;
        }

        public static GUIStyle none { get { return new GUIStyle(); } }
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; } = new GUIStyleState();
        public GUIStyleState active { get; } = new GUIStyleState();
        public GUIStyleState focused { get; } = new GUIStyleState();
        public GUIStyleState hover { get; } = new GUIStyleState();
        public float lineHeight { get { return (fontSize == 0 ? 13 : fontSize) * 1.15f; } }

        // About half a character height per letter, plus the padding of Unity's default button.
        public Vector2 CalcSize(GUIContent content)
        {
            int size = fontSize == 0 ? 13 : fontSize;
            return new Vector2((content.text ?? "").Length * size * 0.55f + 12f, lineHeight + 6f);
        }
    }

    public class GUIContent
    {
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
        public string text { get; set; }
    }

    public sealed class GUISkin : Object
    {
        public GUIStyle box { get; set; } = new GUIStyle();
        public GUIStyle button { get; set; } = new GUIStyle { alignment = TextAnchor.MiddleCenter };
        public GUIStyle toggle { get; set; } = new GUIStyle();
        public GUIStyle label { get; set; } = new GUIStyle();
        public GUIStyle verticalScrollbarThumb { get; set; } = new GUIStyle();
    }

    public sealed class GUILayoutOption { }

    public static class GUI
    {
        internal static readonly List<string> clicks = new List<string>();
        internal static List<string> shown = new List<string>(), lastShown = new List<string>();

        public static GUISkin skin { get; set; } = new GUISkin();
        public static bool enabled { get; set; } = true;
        public static Color color { get; set; } = Color.white;

        // Records a control; true when the host clicked its text and the GUI is enabled.
        internal static bool Control(string text)
        {
            shown.Add(text);
            return enabled && clicks.Remove(text);
        }

        internal static void EndFrame()
        {
            lastShown = shown;
            shown = new List<string>();
            clicks.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            lastShown.Clear();
            skin = new GUISkin();
            enabled = true;
            color = Color.white;
        }

        public static bool Button(Rect position, string text) { return Control(text); }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }

        public static void BeginArea(Rect screenRect, GUIStyle style) { }
        public static void EndArea() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        /// <summary>
        /// Gives back the position it was passed, so scrolling never moves here; Unity returns the
        /// new position after the user drags or wheels the view.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }

        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Control(text); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Control(text); }
        /// <summary>
        /// A host click makes this true for one pass only, since Control removes the click; Unity's
        /// RepeatButton stays true on every pass while the button is held.
        /// </summary>
        public static bool RepeatButton(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Control(text); }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return GUI.Control(text) ? !value : value; }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Control(text); }
    }
}
