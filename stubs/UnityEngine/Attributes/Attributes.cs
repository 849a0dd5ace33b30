// Stand-in for UnityEngine's inspector and component attributes and ISerializationCallbackReceiver (engine not present): markers read by reflection.
using System;

namespace UnityEngine
{
    /// <summary>Serializes a private field (the resource loader fills such fields).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    /// <summary>Hides a field from the inspector; it is still serialized.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    /// <summary>Runs the script's messages in the editor too (no effect here).</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    /// <summary>Places a script in the editor's component menu.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        /// <summary>Takes the menu path (the editor's only).</summary>
        public AddComponentMenu(string menuName)
        {
        }
    }

    /// <summary>Components that AddComponent adds first when they are missing.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>The required type.</summary>
        public Type m_Type0;

        /// <summary>Requires one component type.</summary>
        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    /// <summary>Base of attributes that change how a field is drawn in the inspector.</summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true)]
    public abstract class PropertyAttribute : Attribute
    {
    }

    /// <summary>A heading above a field in the inspector.</summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute
    {
        /// <summary>The heading text.</summary>
        public readonly string header;

        /// <summary>Records the heading.</summary>
        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    /// <summary>A hover text for a field in the inspector.</summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true)]
    public class TooltipAttribute : PropertyAttribute
    {
        /// <summary>The hover text.</summary>
        public readonly string tooltip;

        /// <summary>Records the text.</summary>
        public TooltipAttribute(string tooltip)
        {
            this.tooltip = tooltip;
        }
    }

    /// <summary>Limits a number field to a range in the inspector.</summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true)]
    public sealed class RangeAttribute : PropertyAttribute
    {
        /// <summary>Lowest value.</summary>
        public readonly float min;

        /// <summary>Highest value.</summary>
        public readonly float max;

        /// <summary>Records the range.</summary>
        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    /// <summary>Callbacks around serialization; the resource loader calls OnAfterDeserialize after filling the fields.</summary>
    public interface ISerializationCallbackReceiver
    {
        /// <summary>Called before the object's fields are written out.</summary>
        void OnBeforeSerialize();

        /// <summary>Called after the object's fields were read in.</summary>
        void OnAfterDeserialize();
    }
}
