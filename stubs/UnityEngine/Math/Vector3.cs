// Stand-in for UnityEngine.Vector3 (engine not present): a 3D float vector with Unity's operators.
using System;

namespace UnityEngine
{
    /// <summary>A 3D vector or point.</summary>
    [Serializable]
    public struct Vector3 : IEquatable<Vector3>
    {
        /// <summary>X component.</summary>
        public float x;

        /// <summary>Y component.</summary>
        public float y;

        /// <summary>Z component.</summary>
        public float z;

        /// <summary>Makes a vector from its components.</summary>
        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        /// <summary>Makes a vector with z = 0.</summary>
        public Vector3(float x, float y)
        {
            this.x = x;
            this.y = y;
            z = 0f;
        }

        /// <summary>(0, 0, 0).</summary>
        public static Vector3 zero
        {
            get { return new Vector3(0f, 0f, 0f); }
        }

        /// <summary>(1, 1, 1).</summary>
        public static Vector3 one
        {
            get { return new Vector3(1f, 1f, 1f); }
        }

        /// <summary>(1, 0, 0).</summary>
        public static Vector3 right
        {
            get { return new Vector3(1f, 0f, 0f); }
        }

        /// <summary>(0, 0, 1).</summary>
        public static Vector3 forward
        {
            get { return new Vector3(0f, 0f, 1f); }
        }

        /// <summary>Length of the vector.</summary>
        public float magnitude
        {
            get { return Mathf.Sqrt(x * x + y * y + z * z); }
        }

        /// <summary>This vector with length 1 (zero when too short).</summary>
        public Vector3 normalized
        {
            get
            {
                float m = magnitude;
                return m > 1E-05f ? this / m : zero;
            }
        }

        /// <summary>Makes this vector length 1 (zero when too short).</summary>
        public void Normalize()
        {
            this = normalized;
        }

        /// <summary>Interpolates from a to b, t clamped to [0, 1].</summary>
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        /// <summary>Component-wise product.</summary>
        public static Vector3 Scale(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        /// <summary>Sum.</summary>
        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        /// <summary>Difference.</summary>
        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        /// <summary>Negation.</summary>
        public static Vector3 operator -(Vector3 a)
        {
            return new Vector3(-a.x, -a.y, -a.z);
        }

        /// <summary>Scale by a number.</summary>
        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        /// <summary>Scale by a number.</summary>
        public static Vector3 operator *(float d, Vector3 a)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        /// <summary>Divide by a number.</summary>
        public static Vector3 operator /(Vector3 a, float d)
        {
            return new Vector3(a.x / d, a.y / d, a.z / d);
        }

        /// <summary>True when the vectors are within Unity's small tolerance.</summary>
        public static bool operator ==(Vector3 lhs, Vector3 rhs)
        {
            return (lhs - rhs).magnitude < 1E-05f;
        }

        /// <summary>Negation of ==.</summary>
        public static bool operator !=(Vector3 lhs, Vector3 rhs)
        {
            return !(lhs == rhs);
        }

        /// <summary>Exact component equality.</summary>
        public bool Equals(Vector3 other)
        {
            return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z);
        }

        /// <summary>Exact component equality.</summary>
        public override bool Equals(object other)
        {
            return other is Vector3 && Equals((Vector3)other);
        }

        /// <summary>Hash of the components.</summary>
        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
        }

        /// <summary>"(x, y, z)" with one decimal, as Unity prints it.</summary>
        public override string ToString()
        {
            return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z);
        }
    }
}
