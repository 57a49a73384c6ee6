// Stand-in for the Unity engine's Application (UnityEngine), written for this project's callers.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static readonly List<string> levelNames = new List<string>();
        internal static LogCallback logCallback;
        internal static string pendingLevel;
        internal static AsyncOperation pendingLoad;
        internal static string lastUrl;
        internal static bool quitRequested;

        /// <summary>
        /// This always reports WindowsEditor, unlike Unity, which reports the platform it runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsEditor; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static string loadedLevelName { get; internal set; } = "";

        /// <summary>
        /// This is always false here, while Unity answers by the license in use.
        /// </summary>
        public static bool HasProLicense() { return false; }

        public static void LoadLevel(string name)
        {
            pendingLevel = name;
            pendingLoad = null;
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            LoadLevel(name);
            return pendingLoad = new AsyncOperation();
        }

        /// <summary>
        /// This only records the address. Unlike Unity, it opens no browser.
        /// </summary>
        public static void OpenURL(string url) { lastUrl = url; }

        public static void Quit() { quitRequested = true; }

        public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }

        internal static void PerformPendingLoad()
        {
            string name = pendingLevel;
            AsyncOperation op = pendingLoad;
            pendingLevel = null;
            pendingLoad = null;
            Engine.DestroyScene(false);
            loadedLevelName = name;
            if (!levelNames.Contains(name)) levelNames.Add(name);
            Time.timeSinceLevelLoad = 0f;
            if (EngineHost.SceneBuilder != null) EngineHost.SceneBuilder(name);
            if (op != null) { op.progress = 1f; op.isDone = true; }
            foreach (MonoBehaviour mb in Engine.behaviours.ToArray())
                if (Engine.IsLive(mb)) Engine.Call(mb, "OnLevelWasLoaded", true, levelNames.IndexOf(name));
        }

        internal static void Reset()
        {
            loadedLevelName = "";
            pendingLevel = lastUrl = null;
            pendingLoad = null;
            quitRequested = false;
            logCallback = null;
        }
    }
}
