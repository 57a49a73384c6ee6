// Stand-in for the Unity engine's AudioClip (UnityEngine), written for this project's callers.
namespace UnityEngine
{
    // Sound is not played here; a clip only carries the values scripts read (the host may set them).
    public class AudioClip : Object
    {
        public float length { get; set; }
        public int frequency { get; set; } = 44100;
    }
}
