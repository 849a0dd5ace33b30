// Stand-in for UnityEngine.Color and UnityEngine.Color32 (engine not present): RGBA colours as Unity defines them.
using System;

namespace UnityEngine
{
    /// <summary>An RGBA colour with float components in [0, 1].</summary>
    [Serializable]
    public struct Color : IEquatable<Color>
    {
        /// <summary>Red.</summary>
        public float r;

        /// <summary>Green.</summary>
        public float g;

        /// <summary>Blue.</summary>
        public float b;

        /// <summary>Alpha.</summary>
        public float a;

        /// <summary>Makes a colour from its components.</summary>
        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        /// <summary>Makes an opaque colour.</summary>
        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1f;
        }

        /// <summary>Opaque white.</summary>
        public static Color white
        {
            get { return new Color(1f, 1f, 1f, 1f); }
        }

        /// <summary>Opaque black.</summary>
        public static Color black
        {
            get { return new Color(0f, 0f, 0f, 1f); }
        }

        /// <summary>Interpolates from a to b, t clamped to [0, 1].</summary>
        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        /// <summary>Component-wise product.</summary>
        public static Color operator *(Color a, Color b)
        {
            return new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a);
        }

        /// <summary>Every component scaled.</summary>
        public static Color operator *(Color a, float f)
        {
            return new Color(a.r * f, a.g * f, a.b * f, a.a * f);
        }

        /// <summary>True when the colours are equal within a small tolerance.</summary>
        public static bool operator ==(Color lhs, Color rhs)
        {
            float dr = lhs.r - rhs.r, dg = lhs.g - rhs.g, db = lhs.b - rhs.b, da = lhs.a - rhs.a;
            return dr * dr + dg * dg + db * db + da * da < 1E-10f;
        }

        /// <summary>Negation of ==.</summary>
        public static bool operator !=(Color lhs, Color rhs)
        {
            return !(lhs == rhs);
        }

        /// <summary>Bytes from rounded components.</summary>
        public static implicit operator Color32(Color c)
        {
            return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
        }

        /// <summary>Exact component equality.</summary>
        public bool Equals(Color other)
        {
            return r.Equals(other.r) && g.Equals(other.g) && b.Equals(other.b) && a.Equals(other.a);
        }

        /// <summary>Exact component equality.</summary>
        public override bool Equals(object other)
        {
            return other is Color && Equals((Color)other);
        }

        /// <summary>Hash of the components.</summary>
        public override int GetHashCode()
        {
            return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1);
        }

        /// <summary>"RGBA(r, g, b, a)" with three decimals, as Unity prints it.</summary>
        public override string ToString()
        {
            return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }

        private static byte ToByte(float f)
        {
            return (byte)Math.Round(Mathf.Clamp01(f) * 255f);
        }
    }

    /// <summary>An RGBA colour with byte components.</summary>
    [Serializable]
    public struct Color32
    {
        /// <summary>Red.</summary>
        public byte r;

        /// <summary>Green.</summary>
        public byte g;

        /// <summary>Blue.</summary>
        public byte b;

        /// <summary>Alpha.</summary>
        public byte a;

        /// <summary>Makes a colour from its components.</summary>
        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        /// <summary>Float components from bytes.</summary>
        public static implicit operator Color(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }
    }
}
