// Stand-in for the Unity engine's Animation, AnimationClip and Animator (UnityEngine), written for this project's callers.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    // Nothing is animated: a played clip counts as playing until Stop or until its length has passed in Time.time.
    public class Animation : Behaviour
    {
        bool started;
        float startTime;

        public AnimationClip clip { get; set; }

        public bool isPlaying
        {
            get { return started && clip != null && Time.time - startTime < clip.length; }
        }

        public bool Play()
        {
            if (clip == null) return false;
            started = true;
            startTime = Time.time;
            return true;
        }

        public void Stop() { started = false; }
    }

    public class Animator : Behaviour
    {
        public string playingState { get; private set; }

        public void Play(string stateName) { playingState = stateName; }

        public void CrossFade(string stateName, float transitionDuration) { playingState = stateName; }
    }
}
