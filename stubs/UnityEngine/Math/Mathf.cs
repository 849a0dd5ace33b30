// Stand-in for UnityEngine.Mathf (engine not present): float helpers as Unity defines them.
using System;

namespace UnityEngine
{
    /// <summary>Float math helpers with Unity's rounding and clamping rules.</summary>
    public static class Mathf
    {
        /// <summary>Pi.</summary>
        public const float PI = (float)Math.PI;

        /// <summary>Degrees to radians factor.</summary>
        public const float Deg2Rad = PI / 180f;

        /// <summary>Smallest positive float.</summary>
        public static readonly float Epsilon = float.Epsilon;

        /// <summary>Absolute value.</summary>
        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        /// <summary>Absolute value.</summary>
        public static int Abs(int value)
        {
            return Math.Abs(value);
        }

        /// <summary>Clamps value into [min, max].</summary>
        public static float Clamp(float value, float min, float max)
        {
            if (value < min)
            {
                return min;
            }
            return value > max ? max : value;
        }

        /// <summary>Clamps value into [min, max].</summary>
        public static int Clamp(int value, int min, int max)
        {
            if (value < min)
            {
                return min;
            }
            return value > max ? max : value;
        }

        /// <summary>Clamps value into [0, 1].</summary>
        public static float Clamp01(float value)
        {
            return Clamp(value, 0f, 1f);
        }

        /// <summary>Interpolates from a to b, t clamped to [0, 1].</summary>
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp01(t);
        }

        /// <summary>Where value lies between a and b, clamped to [0, 1]; 0 when a equals b.</summary>
        public static float InverseLerp(float a, float b, float value)
        {
            if (a == b)
            {
                return 0f;
            }
            return Clamp01((value - a) / (b - a));
        }

        /// <summary>Larger of two values.</summary>
        public static float Max(float a, float b)
        {
            return a > b ? a : b;
        }

        /// <summary>Larger of two values.</summary>
        public static int Max(int a, int b)
        {
            return a > b ? a : b;
        }

        /// <summary>Smaller of two values.</summary>
        public static float Min(float a, float b)
        {
            return a < b ? a : b;
        }

        /// <summary>Smaller of two values.</summary>
        public static int Min(int a, int b)
        {
            return a < b ? a : b;
        }

        /// <summary>f raised to p.</summary>
        public static float Pow(float f, float p)
        {
            return (float)Math.Pow(f, p);
        }

        /// <summary>Square root.</summary>
        public static float Sqrt(float f)
        {
            return (float)Math.Sqrt(f);
        }

        /// <summary>Sine of an angle in radians.</summary>
        public static float Sin(float f)
        {
            return (float)Math.Sin(f);
        }

        /// <summary>Cosine of an angle in radians.</summary>
        public static float Cos(float f)
        {
            return (float)Math.Cos(f);
        }

        /// <summary>Rounds to the nearest integer (halves to even, as Unity does).</summary>
        public static int RoundToInt(float f)
        {
            return (int)Math.Round(f);
        }

        /// <summary>Largest integer not above f.</summary>
        public static int FloorToInt(float f)
        {
            return (int)Math.Floor(f);
        }

        /// <summary>Smallest integer not below f.</summary>
        public static int CeilToInt(float f)
        {
            return (int)Math.Ceiling(f);
        }

        /// <summary>True when a and b are equal within a small relative tolerance.</summary>
        public static bool Approximately(float a, float b)
        {
            return Abs(b - a) < Max(1E-06f * Max(Abs(a), Abs(b)), Epsilon * 8f);
        }
    }
}
