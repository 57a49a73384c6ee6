// Stand-in for the Unity engine's Input and Touch (UnityEngine), written for this project's callers.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only fingerId and position exist in this stub; Unity's Touch also carries phase,
    /// deltaPosition, tapCount and more.
    /// </summary>
    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
    }

    // State set through EngineHost; a change shows from the next frame on.
    public static class Input
    {
        internal static readonly Dictionary<KeyCode, bool> pendingKeys = new Dictionary<KeyCode, bool>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
        internal static Touch[] pendingTouches;
        static Touch[] currentTouches = new Touch[0];
        internal static Vector3 accelerationValue;

        // Unity numbers mouse buttons as key codes from 323 (Mouse0) on.
        internal const int Mouse0 = 323;

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return released.Contains(key); }
        public static bool GetMouseButton(int button) { return held.Contains((KeyCode)(Mouse0 + button)); }
        public static bool anyKey { get { return held.Count > 0; } }

        /// <summary>
        /// An axis never set through axes gives 0 in this stub, where Unity throws an
        /// ArgumentException for an axis not set up in the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float v;
            return axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        /// <summary>
        /// Always an empty array in this stub; Unity lists the names of the connected joysticks.
        /// </summary>
        public static string[] GetJoystickNames() { return new string[0]; }

        public static Vector3 acceleration { get { return accelerationValue; } }

        public static Touch[] touches { get { return (Touch[])currentTouches.Clone(); } }

        internal static void BeginFrame()
        {
            pressed.Clear();
            released.Clear();
            foreach (var p in pendingKeys)
            {
                if (p.Value && held.Add(p.Key)) pressed.Add(p.Key);
                if (!p.Value && held.Remove(p.Key)) released.Add(p.Key);
            }
            pendingKeys.Clear();
            if (pendingTouches != null) currentTouches = pendingTouches;
            pendingTouches = null;
        }

        internal static void Reset()
        {
            pendingKeys.Clear();
            axes.Clear();
            held.Clear();
            pressed.Clear();
            released.Clear();
            pendingTouches = null;
            currentTouches = new Touch[0];
            accelerationValue = new Vector3(0f, 0f, 0f);
        }
    }
}
