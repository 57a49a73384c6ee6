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
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    [Serializable]
    public struct LayerMask
    {
        // Layer names by index; the host names the project's layers (e.g. Names[8] = "Ground").
        public static readonly string[] Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water",
            "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

        public int value;

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            return Array.IndexOf(Names, layerName);
        }

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }
}
