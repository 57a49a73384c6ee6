// Stand-in for the Unity engine's ParticleSystem and ParticleEmitter (UnityEngine), written for this project's callers.
namespace UnityEngine
{
    // No particles are made. A played system counts as playing until Stop, or, when it does not
    // loop, until its one-second duration has passed in Time.time.
    public class ParticleSystem : Component
    {
        bool playing;
        float startTime;

        public bool loop { get; set; }

        public bool isPlaying { get { return playing && (loop || Time.time - startTime < 1f); } }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Affected(withChildren))
            {
                ps.playing = true;
                ps.startTime = Time.time;
            }
        }

        public void Stop() { Stop(true); }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem ps in Affected(withChildren)) ps.playing = false;
        }

        ParticleSystem[] Affected(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        }
    }

    public class ParticleEmitter : Component
    {
        public bool emit { get; set; } = true;
    }
}
