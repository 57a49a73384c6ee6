// Stand-in for the Unity engine's StackTraceUtility (UnityEngine), written for this project's callers.
namespace UnityEngine
{
    public static class StackTraceUtility
    {
        public static string ExtractStackTrace()
        {
            return new System.Diagnostics.StackTrace(1, true).ToString();
        }
    }
}
