// Stand-in for Unity's engine: immediate-mode GUI (OnGUI). Nothing is drawn; a button is true once for the
// label that the host clicked, and labels and text fields keep what they are given.
using System;

namespace UnityEngine
{
    public sealed partial class GUILayoutOption { }

    public static partial class GUILayout
    {
        static string clicked;

        internal static void Click(string label) => clicked = label;
        internal static void EndFrame() => clicked = null;

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return clicked != null && clicked == text;
        }
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static string TextField(string text, params GUILayoutOption[] options) => text;
        public static void Space(float pixels) { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
        public static GUILayoutOption Height(float height) => new GUILayoutOption();
        public static GUILayoutOption MinHeight(float height) => new GUILayoutOption();
        public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption();
    }
}
