// Stand-in for UnityEngine.UI.Graphic, MaskableGraphic, Text, Image and RawImage (engine not present): they hold their values; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Base of the drawable UI components: holds a colour.</summary>
    public abstract class Graphic : UIBehaviour
    {
        private Color m_color = Color.white;

        /// <summary>The tint colour.</summary>
        public virtual Color color
        {
            get { return m_color; }
            set { m_color = value; }
        }
    }

    /// <summary>A graphic that a Mask can clip.</summary>
    public abstract class MaskableGraphic : Graphic
    {
    }

    /// <summary>A text label.</summary>
    public class Text : MaskableGraphic
    {
        private string m_text = string.Empty;

        /// <summary>The shown string (null is kept as empty, as in Unity).</summary>
        public virtual string text
        {
            get { return m_text; }
            set { m_text = value ?? string.Empty; }
        }
    }

    /// <summary>A sprite image.</summary>
    public class Image : MaskableGraphic
    {
        private float m_fillAmount = 1.0f;

        /// <summary>The shown sprite (null: blank).</summary>
        public Sprite sprite
        {
            get;
            set;
        }

        /// <summary>How much of a filled image shows, clamped to 0..1.</summary>
        public float fillAmount
        {
            get { return m_fillAmount; }
            set { m_fillAmount = Mathf.Clamp01(value); }
        }
    }

    /// <summary>An image showing a texture.</summary>
    public class RawImage : MaskableGraphic
    {
        /// <summary>The shown texture (null: blank).</summary>
        public Texture texture
        {
            get;
            set;
        }
    }
}
