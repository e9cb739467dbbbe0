// Stand-in for Unity: Random, a seedable source of random numbers.
namespace UnityEngine
{
    public static class Random
    {
        private static int s_Seed = System.Environment.TickCount;
        private static System.Random s_Generator = new System.Random(s_Seed);

        /// <summary>Setting the seed restarts the sequence, so the same seed gives the same numbers.</summary>
        public static int seed
        {
            get { return s_Seed; }
            set
            {
                s_Seed = value;
                s_Generator = new System.Random(value);
            }
        }

        /// <summary>A number in [0, 1].</summary>
        public static float value { get { return (float)s_Generator.NextDouble(); } }

        /// <summary>A point on the sphere of radius 1, evenly spread.</summary>
        public static Vector3 onUnitSphere
        {
            get
            {
                float z = 2f * value - 1f;
                float angle = 2f * Mathf.PI * value;
                float r = Mathf.Sqrt(1f - z * z);
                return new Vector3(r * Mathf.Cos(angle), r * Mathf.Sin(angle), z);
            }
        }

        /// <summary>A float in [min, max].</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        /// <summary>An int in [min, max); min when max equals min.</summary>
        public static int Range(int min, int max)
        {
            if (min == max)
            {
                return min;
            }
            if (min < max)
            {
                return s_Generator.Next(min, max);
            }
            return s_Generator.Next(max + 1, min + 1);
        }
    }
}
