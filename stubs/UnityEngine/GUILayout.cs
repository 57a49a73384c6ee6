// Stand-in for the Unity engine's GUILayout (UnityEngine), written for this project's callers.
namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    // Layout is not computed; Label records its text like GUI.Label.
    public static class GUILayout
    {
        public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption(); }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }

        public static void EndScrollView() { }

        public static void Label(string text, params GUILayoutOption[] options) { GUI.Record(text); }
    }
}
