// Stand-in for Unity's UnityEngine.Random: a seeded generator.
namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// The fixed starting seed gives the same sequence on every run, while Unity seeds from an
        /// arbitrary value at startup.
        /// </summary>
        static System.Random _random = new System.Random(12345);
        public static void InitState(int seed) => _random = new System.Random(seed);
        public static float value => (float)_random.NextDouble();
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : _random.Next(minInclusive, maxExclusive);
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)_random.NextDouble() * (maxInclusive - minInclusive);
        public static Vector3 insideUnitSphere { get { Vector3 v; do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f); return v; } }
    }
}
