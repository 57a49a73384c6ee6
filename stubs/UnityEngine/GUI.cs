// Stand-in for the Unity engine's immediate-mode GUI (UnityEngine), written for this project's callers.
using System.Collections.Generic;

namespace UnityEngine
{
    // Nothing is drawn: each control records its text for the host, and a button (or toggle) the
    // host clicked through EngineHost.ClickGUI answers true (or flips) once in the next OnGUI pass.
    public static class GUI
    {
        internal static readonly List<string> pendingClicks = new List<string>();
        static readonly List<string> clicks = new List<string>();
        internal static List<string> drawn = new List<string>(), lastDrawn = new List<string>();

        internal static void BeginPass()
        {
            clicks.Clear();
            clicks.AddRange(pendingClicks);
            pendingClicks.Clear();
            drawn = new List<string>();
        }

        internal static void EndPass()
        {
            lastDrawn = drawn;
            clicks.Clear();
        }

        internal static void Record(string text) { drawn.Add(text ?? ""); }

        static bool TakeClick(string text) { return clicks.Remove(text ?? ""); }

        public static void Label(Rect position, string text) { Record(text); }

        public static void Box(Rect position, string text) { Record(text); }

        public static bool Button(Rect position, string text)
        {
            Record(text);
            return TakeClick(text);
        }

        public static bool Toggle(Rect position, bool value, string text)
        {
            Record(text);
            return TakeClick(text) ? !value : value;
        }

        public static string TextField(Rect position, string text) { return text; }

        public static string PasswordField(Rect position, string password, char maskChar) { return password; }

        public static float HorizontalScrollbar(Rect position, float value, float size, float leftValue, float rightValue) { return value; }
    }
}
