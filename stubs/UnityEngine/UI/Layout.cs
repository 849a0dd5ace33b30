// Stand-in for the UnityEngine.UI layout types (engine not present): layout interfaces, LayoutUtility, grid layout settings; no layout is computed on its own.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>A component that reports layout sizes.</summary>
    public interface ILayoutElement
    {
        /// <summary>Computes the horizontal sizes.</summary>
        void CalculateLayoutInputHorizontal();
        /// <summary>Computes the vertical sizes.</summary>
        void CalculateLayoutInputVertical();
        /// <summary>Minimum width.</summary>
        float minWidth { get; }
        /// <summary>Preferred width.</summary>
        float preferredWidth { get; }
        /// <summary>Flexible width.</summary>
        float flexibleWidth { get; }
        /// <summary>Minimum height.</summary>
        float minHeight { get; }
        /// <summary>Preferred height.</summary>
        float preferredHeight { get; }
        /// <summary>Flexible height.</summary>
        float flexibleHeight { get; }
        /// <summary>Priority among the elements of one object.</summary>
        int layoutPriority { get; }
    }

    /// <summary>A component that can take its object out of its parent's layout.</summary>
    public interface ILayoutIgnorer
    {
        /// <summary>True: the parent layout skips this object.</summary>
        bool ignoreLayout { get; }
    }

    /// <summary>Reads layout sizes from an object's ILayoutElement components.</summary>
    public static class LayoutUtility
    {
        /// <summary>The preferred width: after computing the horizontal input, the largest of minWidth and preferredWidth among the highest-priority elements.</summary>
        public static float GetPreferredWidth(RectTransform rect)
        {
            List<ILayoutElement> elements = Elements(rect);
            foreach (ILayoutElement element in elements)
            {
                element.CalculateLayoutInputHorizontal();
            }
            return Largest(elements, e => Mathf.Max(e.minWidth, e.preferredWidth));
        }

        /// <summary>The preferred height: after computing the vertical input, the largest of minHeight and preferredHeight among the highest-priority elements.</summary>
        public static float GetPreferredHeight(RectTransform rect)
        {
            List<ILayoutElement> elements = Elements(rect);
            foreach (ILayoutElement element in elements)
            {
                element.CalculateLayoutInputVertical();
            }
            return Largest(elements, e => Mathf.Max(e.minHeight, e.preferredHeight));
        }

        private static List<ILayoutElement> Elements(RectTransform rect)
        {
            List<ILayoutElement> elements = new List<ILayoutElement>();
            if (rect == null)
            {
                return elements;
            }
            foreach (Component component in rect.GetComponents<Component>())
            {
                ILayoutElement element = component as ILayoutElement;
                Behaviour behaviour = component as Behaviour;
                if (element != null && (behaviour == null || behaviour.isActiveAndEnabled))
                {
                    elements.Add(element);
                }
            }
            return elements;
        }

        private static float Largest(List<ILayoutElement> elements, System.Func<ILayoutElement, float> size)
        {
            float result = 0.0f;
            int priority = int.MinValue;
            foreach (ILayoutElement element in elements)
            {
                if (element.layoutPriority > priority)
                {
                    priority = element.layoutPriority;
                    result = size(element);
                }
                else if (element.layoutPriority == priority)
                {
                    result = Mathf.Max(result, size(element));
                }
            }
            return result;
        }
    }

    /// <summary>Base of the layout groups.</summary>
    public abstract class LayoutGroup : UIBehaviour
    {
    }

    /// <summary>Grid layout settings (kept only).</summary>
    public class GridLayoutGroup : LayoutGroup
    {
        /// <summary>How the grid's rows or columns are limited.</summary>
        public enum Constraint
        {
            /// <summary>As many as fit.</summary>
            Flexible = 0,
            /// <summary>A fixed number of columns.</summary>
            FixedColumnCount = 1,
            /// <summary>A fixed number of rows.</summary>
            FixedRowCount = 2
        }

        private Vector2 m_cellSize = new Vector2(100.0f, 100.0f);

        /// <summary>The size of each cell.</summary>
        public Vector2 cellSize
        {
            get { return m_cellSize; }
            set { m_cellSize = value; }
        }

        /// <summary>The space between cells.</summary>
        public Vector2 spacing
        {
            get;
            set;
        }

        /// <summary>The row/column constraint.</summary>
        public Constraint constraint
        {
            get;
            set;
        }
    }
}
