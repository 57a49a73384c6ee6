// Stand-in for the Unity engine's RuntimePlatform (UnityEngine), written for this project's callers.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8,
        Android = 11

    }
}
