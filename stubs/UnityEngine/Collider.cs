// Stand-in for the Unity engine's Collider and BoxCollider (UnityEngine), written for this project's callers.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider { }
}
