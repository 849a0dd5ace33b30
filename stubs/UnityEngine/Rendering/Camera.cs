// Stand-in for UnityEngine.Camera, Canvas, CanvasGroup, Collider and Physics (engine not present): plain values and the projection maths; nothing is drawn or simulated.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A camera: projection values and the screen/world conversions they imply (looking along its local +z).</summary>
    public class Camera : Behaviour
    {
        private float m_aspect = -1f;

        /// <summary>Orthographic (true) or perspective projection.</summary>
        public bool orthographic { get; set; }

        /// <summary>Half the view height in world units, for orthographic projection.</summary>
        public float orthographicSize { get; set; } = 5f;

        /// <summary>Vertical field of view in degrees, for perspective projection.</summary>
        public float fieldOfView { get; set; } = 60f;

        /// <summary>Width over height: the screen's unless set.</summary>
        public float aspect
        {
            get { return m_aspect > 0f ? m_aspect : Screen.width / (float)Screen.height; }
            set { m_aspect = value; }
        }

        /// <summary>The ray from the camera through a screen pixel.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float nx = position.x / Screen.width * 2f - 1f;
            float ny = position.y / Screen.height * 2f - 1f;
            Quaternion rot = transform.rotation;
            if (orthographic)
            {
                Vector3 offset = new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, 0f);
                return new Ray(transform.position + rot * offset, rot * Vector3.forward);
            }
            float tanHalf = Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Ray(transform.position, rot * new Vector3(nx * tanHalf * aspect, ny * tanHalf, 1f));
        }

        /// <summary>The screen pixel of a world point (z is its distance in front of the camera).</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight;
            if (orthographic)
            {
                halfHeight = orthographicSize;
            }
            else
            {
                halfHeight = local.z * Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
            }
            float nx = local.x / (halfHeight * aspect);
            float ny = local.y / halfHeight;
            return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, local.z);
        }
    }

    /// <summary>The root of a UI hierarchy (its RectTransform holds the screen size).</summary>
    public sealed class Canvas : Behaviour
    {
    }

    /// <summary>Input flags for a UI subtree.</summary>
    public sealed class CanvasGroup : Behaviour
    {
        /// <summary>Whether the subtree's controls take input.</summary>
        public bool interactable { get; set; } = true;

        /// <summary>Whether the subtree blocks pointer rays.</summary>
        public bool blocksRaycasts { get; set; } = true;
    }

    /// <summary>A shape that rays can hit: here a box of the object's world scale around its position.</summary>
    public class Collider : Component
    {
        private static readonly List<Collider> s_all = new List<Collider>();

        /// <summary>A collider, known to ray casts while it lives.</summary>
        public Collider()
        {
            s_all.Add(this);
        }

        /// <summary>Whether rays can hit it.</summary>
        public bool enabled { get; set; } = true;

        /// <summary>The world box: the object's position, the size of its world scale.</summary>
        public Bounds bounds
        {
            get { return new Bounds(transform.position, transform.lossyScale); }
        }

        internal static List<Collider> Live()
        {
            s_all.RemoveAll(c => c == null);
            return s_all;
        }
    }

    /// <summary>Ray casts against the colliders of active objects.</summary>
    public static class Physics
    {
        /// <summary>Every enabled collider of an active object that the ray hits, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Collider.Live())
            {
                float distance;
                if (c.enabled && c.gameObject.activeInHierarchy && c.bounds.IntersectRay(ray, out distance))
                {
                    RaycastHit hit = new RaycastHit();
                    hit.m_Collider = c;
                    hit.m_Distance = distance;
                    hit.m_Point = ray.GetPoint(distance);
                    hits.Add(hit);
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }
    }
}
