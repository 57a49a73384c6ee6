// Stand-in for the Unity engine's immediate-mode GUI (UnityEngine), written for this project's callers.
using System.Collections.Generic;

namespace UnityEngine
{
    // Nothing is drawn: each control records its text for the host, and a button (or toggle) the
    // host clicked through EngineHost.ClickGUI answers true (or flips) once in the next OnGUI pass;
    // the text fields of that pass take the texts typed through EngineHost.TypeGUI, in drawing order.
    public static class GUI
    {
        internal static readonly List<string> pendingClicks = new List<string>(), pendingTyping = new List<string>();
        static readonly List<string> clicks = new List<string>(), typing = new List<string>();
        internal static List<string> drawn = new List<string>(), lastDrawn = new List<string>();

        internal static void BeginPass()
        {
            clicks.Clear();
            clicks.AddRange(pendingClicks);
            pendingClicks.Clear();
            typing.Clear();
            typing.AddRange(pendingTyping);
            pendingTyping.Clear();
            drawn = new List<string>();
        }

        internal static void EndPass()
        {
            lastDrawn = drawn;
            clicks.Clear();
        }

        internal static void Record(string text) { drawn.Add(text ?? ""); }

        static bool TakeClick(string text) { return clicks.Remove(text ?? ""); }

        static string Typed(string text)
        {
            if (typing.Count == 0) return text;
            text = typing[0];
            typing.RemoveAt(0);
            return text;
        }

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

        public static string TextField(Rect position, string text) { return Typed(text); }

        public static string PasswordField(Rect position, string password, char maskChar) { return Typed(password); }

        public static float HorizontalScrollbar(Rect position, float value, float size, float leftValue, float rightValue) { return value; }
    }
}
