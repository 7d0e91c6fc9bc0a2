// Stand-in for UnityEngine.Random (Unity engine): seedable, deterministic.
namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// Seeded with 0, so every run gives the same sequence unless InitState is called. Unity
        /// seeds itself differently each run.
        /// </summary>
        static System.Random rng = new System.Random(0);

        public static void InitState(int seed) { rng = new System.Random(seed); }

        public static float value { get { return (float)rng.NextDouble(); } }

        public static float Range(float minInclusive, float maxInclusive) { return minInclusive + (float)rng.NextDouble() * (maxInclusive - minInclusive); }

        public static int Range(int minInclusive, int maxExclusive) { return maxExclusive <= minInclusive ? minInclusive : rng.Next(minInclusive, maxExclusive); }

    }
}
