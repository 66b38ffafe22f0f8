// Stand-in for UnityEngine.Random: seeded xorshift128 generator with the engine's range rules.
namespace UnityEngine
{
    public static class Random
    {
        const int DefaultSeed = 0;
        static uint s0, s1, s2, s3;

        /// <summary>
        /// The generator always starts from DefaultSeed, so every run gives the same sequence
        /// unless InitState is called. Unity seeds its generator differently at startup.
        /// </summary>
        static Random() => InitState(DefaultSeed);

        public static void InitState(int seed)
        {
            s0 = (uint)seed;
            s1 = s0 * 1812433253u + 1u;
            s2 = s1 * 1812433253u + 1u;
            s3 = s2 * 1812433253u + 1u;
        }

        internal static void ResetState() => InitState(DefaultSeed);

        static uint Next()
        {
            var t = s0 ^ (s0 << 11);
            s0 = s1; s1 = s2; s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        /// <summary>0..1, both ends included.</summary>
        public static float value => (Next() & 0x7FFFFFu) / 8388607f;

        /// <summary>min..max, both ends included.</summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        /// <summary>min..max-1; for min &gt; max a value in max+1..min; min when they are equal.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive) return (int)(minInclusive + (long)(Next() % (uint)((long)maxExclusive - minInclusive)));
            if (minInclusive > maxExclusive) return (int)(minInclusive - (long)(Next() % (uint)((long)minInclusive - maxExclusive)));
            return minInclusive;
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                var angle = value * 2f * Mathf.PI;
                var radius = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
            }
        }
    }
}
