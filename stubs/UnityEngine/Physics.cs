// Stand-in for the Unity engine's Physics queries, RaycastHit and LayerMask (UnityEngine), written for this project's callers.
using System;

namespace UnityEngine
{
    // Physics is not simulated here: the scene has no collision shapes, so every query finds nothing.
    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; }
        public Vector3 normal { get; }
        public float distance { get; }
        public Transform transform { get { return null; } }
    }

    [Serializable]
    public struct LayerMask
    {
        // The engine's built-in layers, by index.
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water" };

        public int value;

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            return Array.IndexOf(names, layerName);
        }
    }
}
