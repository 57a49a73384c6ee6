// Stand-in for the Unity engine's AudioSource and its enums (UnityEngine), written for this project's callers.
using System;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1 }

    public enum AudioVelocityUpdateMode { Auto = 0, Fixed = 1, Dynamic = 2 }

    public enum FFTWindow { Rectangular = 0 }

    // No sound is made. After Play the source is playing until Stop or Pause, or, for a clip with a
    // length that does not loop, until that length has passed in Time.time.
    public class AudioSource : Behaviour
    {
        bool started;
        bool paused;
        float startTime;
        float pausedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public int priority { get; set; } = 128;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public AudioVelocityUpdateMode velocityUpdateMode { get; set; }
        public bool playOnAwake { get; set; } = true;

        float Length { get { return clip != null ? clip.length : 0f; } }

        public bool isPlaying
        {
            get
            {
                if (!started || paused || Time.time < startTime) return false;
                return loop || Length <= 0f || Time.time - startTime < Length;
            }
        }

        // Seconds into the clip.
        public float time
        {
            get
            {
                if (!started) return 0f;
                float t = paused ? pausedAt : Mathf.Max(0f, Time.time - startTime);
                if (Length <= 0f) return t;
                return loop ? Mathf.Repeat(t, Length) : Mathf.Min(t, Length);
            }
            set
            {
                if (paused) pausedAt = value;
                else startTime = Time.time - value;
            }
        }

        public void Play()
        {
            if (paused && started) startTime = Time.time - pausedAt;
            else startTime = Time.time;
            started = true;
            paused = false;
        }

        public void PlayDelayed(float delay)
        {
            started = true;
            paused = false;
            startTime = Time.time + delay;
        }

        public void Pause()
        {
            if (!started || paused) return;
            pausedAt = Mathf.Max(0f, Time.time - startTime);
            paused = true;
        }

        public void Stop()
        {
            started = false;
            paused = false;
        }

        /// <summary>
        /// This stub only zeroes every entry of samples and ignores channel and window, whereas
        /// Unity fills the array with the spectrum of the audio that is playing.
        /// </summary>
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            Array.Clear(samples, 0, samples.Length);
        }
    }
}
