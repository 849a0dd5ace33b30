// Stand-in for UnityEngine.Random (engine not present): Unity's static random source over a seeded System.Random.
namespace UnityEngine
{
    /// <summary>Static random numbers; setting seed restarts the sequence.</summary>
    public static class Random
    {
        private static int s_seed = System.Environment.TickCount;
        private static System.Random s_random = new System.Random(s_seed);

        /// <summary>The seed of the current sequence; setting it restarts the sequence.</summary>
        public static int seed
        {
            get { return s_seed; }
            set
            {
                s_seed = value;
                s_random = new System.Random(value);
            }
        }

        /// <summary>An int in [min, max) (min when max is not above min).</summary>
        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            return s_random.Next(min, max);
        }

        /// <summary>A float in [min, max], both ends included.</summary>
        public static float Range(float min, float max)
        {
            float t = (float)(s_random.Next(0, 0x1000001) / (double)0x1000000);
            return min + (max - min) * t;
        }
    }
}
