// Host side of the engine stand-in (UnityEngine): what the Unity player does around the scripts.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    // Frame order: time advances; Input takes the host's changes; pending Starts; FixedUpdate (as many
    // fixed steps as the scaled time allows); Update; coroutines (null, WaitForSeconds, nested,
    // AsyncOperation); Invokes; LateUpdate; OnGUI once; WaitForEndOfFrame coroutines; Destroys that
    // are due; then a LoadLevel requested during the frame is carried out, so its scene is in place
    // when the next frame starts (Unity: "at the next frame").
    // Scene objects: a GameObject made inactive before its components are added gets Awake only on
    // SetActive(true), so the host can fill inspector fields first, as a saved scene would.
    public static class EngineHost
    {
        static float fixedClock;

        public static Action<string> SceneBuilder;
        public static float FrameTime = 1f / 30f;

        public static bool QuitRequested { get { return Application.quitRequested; } }
        public static string LastOpenedUrl { get { return Application.lastUrl; } }
        public static IList<string> GUITexts { get { return GUI.lastDrawn.AsReadOnly(); } }

        public static Vector3 Acceleration { get { return Input.accelerationValue; } set { Input.accelerationValue = value; } }

        public static void SetKey(KeyCode key, bool down) { Input.pendingKeys[key] = down; }
        public static void SetMouseButton(int button, bool down) { Input.pendingKeys[(KeyCode)(Input.Mouse0 + button)] = down; }
        public static void SetAxis(string name, float value) { Input.axes[name] = value; }
        public static void SetTouches(params Touch[] touches) { Input.pendingTouches = (Touch[])touches.Clone(); }
        public static void ClickGUI(string buttonText) { GUI.pendingClicks.Add(buttonText); }
        public static void TypeGUI(params string[] texts) { GUI.pendingTyping.AddRange(texts); }

        // A prefab: kept out of the scene (no callbacks, not found, survives loads) until Instantiated.
        public static GameObject CreatePrefab(string name) { return new GameObject(name) { isAssetRoot = true }; }

        // A ScriptableObject asset whose saved values setup fills in before Awake/OnEnable run.
        public static T CreateAsset<T>(Action<T> setup) where T : ScriptableObject
        {
            return (T)ScriptableObject.Create(typeof(T), so => { if (setup != null) setup((T)so); });
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++) RunFrame();
        }

        public static void RunFrame()
        {
            Debug.mainThread = Thread.CurrentThread.ManagedThreadId;
            Time.frameCount++;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            Time.realtimeSinceStartup += FrameTime;
            Input.BeginFrame();
            Debug.DeliverOtherThreadLogs();

            MonoBehaviour[] scripts = Engine.behaviours.ToArray();
            StartPending();

            float frameDelta = Time.deltaTime;
            Time.deltaTime = Time.fixedDeltaTime;
            for (fixedClock += frameDelta; Time.fixedDeltaTime > 0f && fixedClock >= Time.fixedDeltaTime; fixedClock -= Time.fixedDeltaTime)
                Send(scripts, "FixedUpdate");
            Time.deltaTime = frameDelta;

            Send(scripts, "Update");
            Coroutines.Resume(false);
            Engine.RunInvokes();
            Send(scripts, "LateUpdate");
            GUI.BeginPass();
            Send(scripts, "OnGUI");
            GUI.EndPass();
            Coroutines.Resume(true);
            Engine.ProcessDestroys();
            if (Application.pendingLevel == null) return;
            // Scripts made during the frame get their Start (Unity's delayed calls) before the old scene goes.
            StartPending();
            Application.PerformPendingLoad();
        }

        static void StartPending()
        {
            foreach (MonoBehaviour mb in Engine.behaviours.ToArray())
                if (!mb.started && Engine.IsLive(mb))
                {
                    mb.started = true;
                    Engine.Call(mb, "Start");
                }
        }

        static void Send(MonoBehaviour[] scripts, string callback)
        {
            foreach (MonoBehaviour mb in scripts)
                if (mb.started && Engine.IsLive(mb)) Engine.Call(mb, callback);
        }

        public static void Reset()
        {
            // OnDestroy handlers may make new objects; sweep until nothing is left.
            for (int i = 0; i < 5 && (Engine.objects.Count > 0 || Engine.scriptables.Count > 0); i++) Engine.DestroyScene(true);
            Coroutines.Clear();
            Resources.Clear();
            Time.Reset();
            fixedClock = 0f;
            Application.Reset();
            Input.Reset();
            GUI.pendingClicks.Clear();
            GUI.pendingTyping.Clear();
            GUI.lastDrawn = new List<string>();
        }
    }
}
