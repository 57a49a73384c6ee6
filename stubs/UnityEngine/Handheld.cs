// Stand-in for the Unity engine's Handheld and its movie enums (UnityEngine), written for this project's callers.
namespace UnityEngine
{
    public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }

    public enum FullScreenMovieScalingMode { None = 0, AspectFit = 1, AspectFill = 2, Fill = 3 }

    // Nothing vibrates and no movie is shown; the host can read what was asked.
    public static class Handheld
    {
        public static int vibrationCount { get; private set; }
        public static string lastMoviePath { get; private set; }

        public static void Vibrate() { vibrationCount++; }

        public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            PlayFullScreenMovie(path, bgColor, controlMode, FullScreenMovieScalingMode.AspectFit);
        }

        public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            lastMoviePath = path;
        }
    }
}
