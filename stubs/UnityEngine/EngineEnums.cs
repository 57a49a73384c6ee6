// Stand-in for the Unity engine's SendMessageOptions and Space enums (UnityEngine).
namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public enum Space { World, Self }
}
