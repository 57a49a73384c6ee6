// Stand-in for the Unity engine's Handheld and its movie enums (UnityEngine), written for this project's callers.
namespace UnityEngine
{
    public enum FullScreenMovieControlMode { Full = 0, CancelOnInput = 2 }

    public enum FullScreenMovieScalingMode { None = 0, AspectFit = 1 }

    // Nothing vibrates and no movie is shown.
    public static class Handheld
    {
        public static void Vibrate() { }

        public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            PlayFullScreenMovie(path, bgColor, controlMode, FullScreenMovieScalingMode.AspectFit);
        }

        public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) { }
    }
}
