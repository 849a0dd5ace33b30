// Stand-in for UnityEngine.UI.Shadow, Outline and CanvasScaler (engine not present): they hold their settings only.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Base of the mesh effects on a graphic.</summary>
    public abstract class BaseMeshEffect : UIBehaviour
    {
    }

    /// <summary>A drop shadow on a graphic.</summary>
    public class Shadow : BaseMeshEffect
    {
        private Color m_effectColor = new Color(0.0f, 0.0f, 0.0f, 0.5f);

        /// <summary>The shadow colour.</summary>
        public Color effectColor
        {
            get { return m_effectColor; }
            set { m_effectColor = value; }
        }
    }

    /// <summary>An outline on a graphic.</summary>
    public class Outline : Shadow
    {
    }

    /// <summary>Scales a canvas to the screen (settings kept only).</summary>
    public class CanvasScaler : UIBehaviour
    {
        private Vector2 m_referenceResolution = new Vector2(800.0f, 600.0f);

        /// <summary>The resolution the UI was designed for.</summary>
        public Vector2 referenceResolution
        {
            get { return m_referenceResolution; }
            set { m_referenceResolution = value; }
        }

        /// <summary>0: match width, 1: match height.</summary>
        public float matchWidthOrHeight
        {
            get;
            set;
        }
    }
}
