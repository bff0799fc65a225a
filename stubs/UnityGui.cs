// Stand-in for Unity's immediate-mode GUI and editor gizmos (UnityEngine: GUI, Gizmos). Gizmos draw
// nothing; GUI.Label "renders" as text: it prints "[gui] <text>" when the text at that Rect changes.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public static class GUI
    {
        private static readonly Dictionary<Rect, string> s_labels = new Dictionary<Rect, string>();
        private static int s_lastFrame;

        public static Color color { get; set; } = Color.white;
        public static int depth { get; set; }

        public static void Label(Rect position, string text)
        {
            // A frame count that went back means Engine.Reset: forget what was shown.
            if (Engine.frameCount < s_lastFrame) s_labels.Clear();
            s_lastFrame = Engine.frameCount;
            if (s_labels.TryGetValue(position, out string shown) && shown == text) return;
            s_labels[position] = text;
            Engine.Print("[gui] " + text);
        }

        public static void DrawTexture(Rect position, Texture image) { }
    }
}
