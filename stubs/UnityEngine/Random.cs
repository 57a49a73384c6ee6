// Stand-in for the Unity engine's Random (UnityEngine), written for this project's callers.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random rng = new System.Random();

        public static float Range(float min, float max) { return min + (max - min) * (float)rng.NextDouble(); }

        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
    }
}
