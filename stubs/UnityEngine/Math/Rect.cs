// Stand-in for UnityEngine.Rect, Bounds, Ray and RaycastHit (engine not present): plain geometry values.
using System;

namespace UnityEngine
{
    /// <summary>A 2D rectangle from a corner (x, y) and a size.</summary>
    [Serializable]
    public struct Rect
    {
        [SerializeField]
        private float m_XMin;

        [SerializeField]
        private float m_YMin;

        [SerializeField]
        private float m_Width;

        [SerializeField]
        private float m_Height;

        /// <summary>Makes a rectangle from its corner and size.</summary>
        public Rect(float x, float y, float width, float height)
        {
            m_XMin = x;
            m_YMin = y;
            m_Width = width;
            m_Height = height;
        }

        /// <summary>Left edge (moving it keeps the size).</summary>
        public float x
        {
            get { return m_XMin; }
            set { m_XMin = value; }
        }

        /// <summary>Bottom edge (moving it keeps the size).</summary>
        public float y
        {
            get { return m_YMin; }
            set { m_YMin = value; }
        }

        /// <summary>Width.</summary>
        public float width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        /// <summary>Height.</summary>
        public float height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        /// <summary>Width and height.</summary>
        public Vector2 size
        {
            get { return new Vector2(m_Width, m_Height); }
        }

        /// <summary>Left edge (setting it keeps the right edge).</summary>
        public float xMin
        {
            get { return m_XMin; }
            set
            {
                float oldXMax = xMax;
                m_XMin = value;
                m_Width = oldXMax - m_XMin;
            }
        }

        /// <summary>Right edge (setting it keeps the left edge).</summary>
        public float xMax
        {
            get { return m_XMin + m_Width; }
            set { m_Width = value - m_XMin; }
        }

        /// <summary>Bottom edge (setting it keeps the top edge).</summary>
        public float yMin
        {
            get { return m_YMin; }
            set
            {
                float oldYMax = yMax;
                m_YMin = value;
                m_Height = oldYMax - m_YMin;
            }
        }

        /// <summary>Top edge (setting it keeps the bottom edge).</summary>
        public float yMax
        {
            get { return m_YMin + m_Height; }
            set { m_Height = value - m_YMin; }
        }

        /// <summary>"(x:.., y:.., width:.., height:..)" as Unity prints it.</summary>
        public override string ToString()
        {
            return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", m_XMin, m_YMin, m_Width, m_Height);
        }
    }

    /// <summary>An axis-aligned box.</summary>
    public struct Bounds
    {
        /// <summary>Makes a box from its centre and full size.</summary>
        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        /// <summary>Centre of the box.</summary>
        public Vector3 center { get; set; }

        /// <summary>Full size of the box.</summary>
        public Vector3 size { get; set; }

        /// <summary>Lowest corner.</summary>
        public Vector3 min
        {
            get { return center - size * 0.5f; }
        }

        /// <summary>Highest corner.</summary>
        public Vector3 max
        {
            get { return center + size * 0.5f; }
        }

        /// <summary>Whether the ray hits the box; distance is along the ray from its origin (0 when it starts inside).</summary>
        public bool IntersectRay(Ray ray, out float distance)
        {
            float near = 0f;
            float far = float.MaxValue;
            float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] dir = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { min.x, min.y, min.z };
            float[] hi = { max.x, max.y, max.z };
            distance = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dir[i]) < 1E-08f)
                {
                    if (origin[i] < lo[i] || origin[i] > hi[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[i] - origin[i]) / dir[i];
                float t2 = (hi[i] - origin[i]) / dir[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far)
                {
                    return false;
                }
            }
            distance = near;
            return true;
        }
    }

    /// <summary>A half-line from an origin along a unit direction.</summary>
    public struct Ray
    {
        private Vector3 m_Origin;
        private Vector3 m_Direction;

        /// <summary>Makes a ray; the direction is normalized.</summary>
        public Ray(Vector3 origin, Vector3 direction)
        {
            m_Origin = origin;
            m_Direction = direction.normalized;
        }

        /// <summary>Start point.</summary>
        public Vector3 origin
        {
            get { return m_Origin; }
        }

        /// <summary>Unit direction.</summary>
        public Vector3 direction
        {
            get { return m_Direction; }
        }

        /// <summary>The point at a distance along the ray.</summary>
        public Vector3 GetPoint(float distance)
        {
            return m_Origin + m_Direction * distance;
        }
    }

    /// <summary>One hit of a ray cast.</summary>
    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal float m_Distance;
        internal Vector3 m_Point;

        /// <summary>The collider hit.</summary>
        public Collider collider
        {
            get { return m_Collider; }
        }

        /// <summary>Distance from the ray origin.</summary>
        public float distance
        {
            get { return m_Distance; }
        }

        /// <summary>Where the ray hit.</summary>
        public Vector3 point
        {
            get { return m_Point; }
        }
    }
}
