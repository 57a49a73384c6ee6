// Stand-in for the Unity engine's Random (UnityEngine), written for this project's callers.
namespace UnityEngine
{
    public static class Random
    {
        static int currentSeed = System.Environment.TickCount;
        static System.Random rng = new System.Random(currentSeed);

        // Setting the seed makes the following draws repeatable (tests set it).
        public static int seed
        {
            get { return currentSeed; }
            set { currentSeed = value; rng = new System.Random(value); }
        }

        public static float Range(float min, float max) { return min + (max - min) * (float)rng.NextDouble(); }

        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
    }
}
