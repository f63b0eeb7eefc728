// Stand-in for UnityEngine.GUI, GUIStyle, GUIStyleState, TextAnchor, FontStyle, Gizmos and TextMesh: nothing drawn, values kept (GUI keeps the last frame's labels for the host).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        static readonly List<string> drawn = new List<string>();
        /// <summary>Host: the labels drawn by the last frame's OnGUI calls, in order.</summary>
        public static IReadOnlyList<string> Labels => drawn;
        internal static void BeginFrame() => drawn.Clear();
        public static void Label(Rect position, string text) => drawn.Add(text);
        public static void Label(Rect position, string text, GUIStyle style) => drawn.Add(text);
        public static void Box(Rect position, string text) { }
        /// <summary>
        /// Button never reports a click here, so code guarded by it never runs. In Unity it returns
        /// true on the frame the button is clicked.
        /// </summary>
        public static bool Button(Rect position, string text) => false;
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
    }
}
