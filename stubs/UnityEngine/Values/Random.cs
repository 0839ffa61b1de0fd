// Stand-in for the Unity engine (UnityEngine): Random, a seeded generator shared by the game.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random generator = new System.Random(Environment.TickCount);

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        // In [0, 1], both ends included.
        public static float value
        {
            get { return (float)(generator.Next(0, (1 << 24) + 1) / (double)(1 << 24)); }
        }

        // In [min, max], both ends included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // In [min, max): max is excluded; min when they are equal; (max, min] when min > max.
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                return (int)generator.NextInt64(min, max);
            }
            if (min > max)
            {
                return (int)(min - generator.NextInt64(0, (long)min - max));
            }
            return min;
        }

        // A point on the sphere of radius 1, evenly spread.
        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f);
                double angle = 2.0 * Math.PI * generator.NextDouble();
                float r = (float)Math.Sqrt(Math.Max(0.0, 1.0 - z * z));
                return new Vector3(r * (float)Math.Cos(angle), r * (float)Math.Sin(angle), z);
            }
        }
    }
}
