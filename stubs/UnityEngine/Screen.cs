// Stand-in for the Unity engine's Screen, Resolution, ScreenOrientation, SleepTimeout and QualitySettings (UnityEngine), written for this project's callers.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public enum ScreenOrientation { Unknown = 0, LandscapeLeft = 3 }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed values here; Unity reports the real window size and display dpi.
        /// </summary>
        public static int width { get; } = 1280;
        public static int height { get; } = 720;
        public static float dpi { get; } = 96f;
        public static ScreenOrientation orientation { get; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static Resolution currentResolution
        {
            get { return new Resolution { width = width, height = height }; }
        }
    }

    public static class QualitySettings
    {
        public static int masterTextureLimit { get; set; }
    }
}
