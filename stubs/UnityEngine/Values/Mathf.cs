// Stand-in for the Unity engine (UnityEngine): Mathf, float maths.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public static readonly float Epsilon = float.Epsilon;

        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static float Ceil(float f)
        {
            return (float)Math.Ceiling(f);
        }

        public static float Clamp01(float value)
        {
            if (value < 0f) return 0f;
            if (value > 1f) return 1f;
            return value;
        }

        // t is clamped to [0, 1].
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp01(t);
        }

        // Halves go to the even number, as Unity's (Math.Round).
        public static int RoundToInt(float f)
        {
            return (int)Math.Round(f);
        }
    }
}
