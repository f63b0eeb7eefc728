// Stand-in for UnityEngine.Random: one deterministic generator, seed 0 until InitState/seed.
namespace UnityEngine
{
    public static class Random
    {
        static int s;
        /// <summary>
        /// Unity seeds at startup and uses an xorshift generator, so sequences here differ from
        /// Unity's.
        /// </summary>
        static System.Random rng = new System.Random(0);

        public static void InitState(int seed) { s = seed; rng = new System.Random(seed); }
        public static int seed { get => s; set => InitState(value); }
        public static float value => rng.Next(0x1000001) / (float)0x1000000;
        public static float Range(float min, float max) => min + (max - min) * value;
        public static int Range(int min, int max) => min < max ? min + rng.Next(max - min) : min > max ? min - rng.Next(min - max) : min;
    }
}
