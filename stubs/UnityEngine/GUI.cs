// Stand-in for Unity's engine: immediate-mode GUI (OnGUI). Nothing is drawn; a button is true once for the
// label that the host clicked, and a text field drawn after the label that the host typed into returns the typed text once.
using System;

namespace UnityEngine
{
    public sealed partial class GUILayoutOption { }

    public static partial class GUILayout
    {
        static string clicked, lastLabel, typedLabel, typedText;
        internal static bool Typed { get; private set; }

        internal static void Click(string label) => clicked = label;
        internal static void Type(string label, string text) { typedLabel = label; typedText = text; Typed = false; }
        internal static void EndFrame() => clicked = typedLabel = null;

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return clicked != null && clicked == text;
        }
        public static void Label(string text, params GUILayoutOption[] options) => lastLabel = text;
        public static string TextField(string text, params GUILayoutOption[] options)
        {
            if (typedLabel == null || lastLabel == null || lastLabel.Trim() != typedLabel) return text;
            typedLabel = null;
            Typed = true;
            return typedText;
        }
        public static void Space(float pixels) { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
    }
}
