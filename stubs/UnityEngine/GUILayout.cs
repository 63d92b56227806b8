// Stand-in for Unity's engine (UnityEngine), written for this project: the immediate-mode GUI.
// Nothing is drawn: the texts drawn are kept for the host (EngineHost.GUIDrawn), and a button
// returns true once for a label the host queued with EngineHost.PressGUIButton.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal readonly string m_type;
        internal readonly object m_value;

        internal GUILayoutOption(string type, object value)
        {
            m_type = type;
            m_value = value;
        }
    }

    public static class GUI
    {
        internal static readonly List<string> s_drawn = new List<string>();
        internal static readonly List<string> s_pressed = new List<string>();

        public static bool enabled { get; set; } = true;
        public static Color color { get; set; } = Color.white;

        internal static void Reset()
        {
            s_drawn.Clear();
            s_pressed.Clear();
            enabled = true;
            color = Color.white;
        }

        internal static void Draw(string text) => s_drawn.Add(text ?? "");

        internal static bool DoButton(string text)
        {
            Draw(text);
            return enabled && s_pressed.Remove(text ?? "");
        }

        public static void Label(Rect position, string text) => Draw(text);
        public static void Box(Rect position, string text) => Draw(text);
        public static bool Button(Rect position, string text) => DoButton(text);
        public static bool Toggle(Rect position, bool value, string text) => DoButton(text) ? !value : value;
    }

    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) => GUI.DoButton(text);
        public static void Label(string text, params GUILayoutOption[] options) => GUI.Draw(text);
        public static void Box(string text, params GUILayoutOption[] options) => GUI.Draw(text);
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => GUI.DoButton(text) ? !value : value;
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static GUILayoutOption Width(float width) => new GUILayoutOption("Width", width);
        public static GUILayoutOption Height(float height) => new GUILayoutOption("Height", height);
        public static GUILayoutOption MinWidth(float minWidth) => new GUILayoutOption("MinWidth", minWidth);
        public static GUILayoutOption MinHeight(float minHeight) => new GUILayoutOption("MinHeight", minHeight);
        public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption("ExpandWidth", expand);
        public static GUILayoutOption ExpandHeight(bool expand) => new GUILayoutOption("ExpandHeight", expand);
    }
}
