// Stand-in for UnityEngine.RectTransform, RectTransformUtility, DrivenRectTransformTracker and DrivenTransformProperties (engine not present): Unity's anchor layout rules, no drawing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A transform with a rectangle laid out against the parent's rectangle by anchors, as in Unity.</summary>
    public sealed class RectTransform : Transform
    {
        /// <summary>A rect transform with Unity's defaults: centred anchors and pivot, 100x100.</summary>
        public RectTransform()
        {
            anchorMin = new Vector2(0.5f, 0.5f);
            anchorMax = new Vector2(0.5f, 0.5f);
            pivot = new Vector2(0.5f, 0.5f);
            sizeDelta = new Vector2(100f, 100f);
        }

        /// <summary>Lower-left anchor, relative to the parent's rectangle.</summary>
        public Vector2 anchorMin { get; set; }

        /// <summary>Upper-right anchor, relative to the parent's rectangle.</summary>
        public Vector2 anchorMax { get; set; }

        /// <summary>Pivot, relative to this rectangle.</summary>
        public Vector2 pivot { get; set; }

        /// <summary>Size beyond the distance between the anchors.</summary>
        public Vector2 sizeDelta { get; set; }

        /// <summary>The pivot's position from the anchors' reference point (kept in localPosition).</summary>
        public Vector2 anchoredPosition
        {
            get
            {
                Vector3 p = localPosition;
                Vector2 r = AnchorReference();
                return new Vector2(p.x - r.x, p.y - r.y);
            }
            set
            {
                Vector2 r = AnchorReference();
                localPosition = new Vector3(r.x + value.x, r.y + value.y, localPosition.z);
            }
        }

        /// <summary>The rectangle in local space, around the pivot.</summary>
        public Rect rect
        {
            get
            {
                Vector2 parentSize = ParentRect().size;
                float w = parentSize.x * (anchorMax.x - anchorMin.x) + sizeDelta.x;
                float h = parentSize.y * (anchorMax.y - anchorMin.y) + sizeDelta.y;
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }

        /// <summary>Fills the four world corners: bottom-left, top-left, top-right, bottom-right.</summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = ToWorld(r.xMin, r.yMin);
            fourCornersArray[1] = ToWorld(r.xMin, r.yMax);
            fourCornersArray[2] = ToWorld(r.xMax, r.yMax);
            fourCornersArray[3] = ToWorld(r.xMax, r.yMin);
        }

        private Vector3 ToWorld(float x, float y)
        {
            return position + rotation * Vector3.Scale(lossyScale, new Vector3(x, y, 0f));
        }

        private Rect ParentRect()
        {
            RectTransform p = parent as RectTransform;
            return p != null ? p.rect : new Rect();
        }

        private Vector2 AnchorReference()
        {
            Rect pr = ParentRect();
            float ax = anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x;
            float ay = anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y;
            return new Vector2(pr.xMin + pr.width * ax, pr.yMin + pr.height * ay);
        }
    }

    /// <summary>Conversions between world and screen space.</summary>
    public static class RectTransformUtility
    {
        /// <summary>The screen pixel of a world point through the camera (the point's x and y without a camera).</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null)
            {
                return new Vector2(worldPoint.x, worldPoint.y);
            }
            return cam.WorldToScreenPoint(worldPoint);
        }
    }

    /// <summary>Which RectTransform values a component drives.</summary>
    [Flags]
    public enum DrivenTransformProperties
    {
        /// <summary>Nothing.</summary>
        None = 0,

        /// <summary>Scale x.</summary>
        ScaleX = 1 << 10,

        /// <summary>Scale y.</summary>
        ScaleY = 1 << 11,

        /// <summary>Scale z.</summary>
        ScaleZ = 1 << 12,

        /// <summary>Scale.</summary>
        Scale = ScaleX | ScaleY | ScaleZ,

        /// <summary>Size x.</summary>
        SizeDeltaX = 1 << 13,

        /// <summary>Size y.</summary>
        SizeDeltaY = 1 << 14,

        /// <summary>Size.</summary>
        SizeDelta = SizeDeltaX | SizeDeltaY,
    }

    /// <summary>Records which RectTransform values a component drives (the editor locks them; here they are only recorded).</summary>
    public struct DrivenRectTransformTracker
    {
        private List<KeyValuePair<RectTransform, DrivenTransformProperties>> m_driven;

        /// <summary>Records that driver drives these values of rectTransform.</summary>
        public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties)
        {
            if (m_driven == null)
            {
                m_driven = new List<KeyValuePair<RectTransform, DrivenTransformProperties>>();
            }
            m_driven.Add(new KeyValuePair<RectTransform, DrivenTransformProperties>(rectTransform, drivenProperties));
        }

        /// <summary>Forgets every recorded value.</summary>
        public void Clear()
        {
            if (m_driven != null)
            {
                m_driven.Clear();
            }
        }
    }
}
