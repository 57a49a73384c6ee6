// Stand-in for the Unity engine's AudioClip (UnityEngine), written for this project's callers.
namespace UnityEngine
{
    // Sound is not played here; a clip only carries the values scripts read.
    public class AudioClip : Object
    {
        public float length { get; }
        public int frequency { get; } = 44100;
    }
}
