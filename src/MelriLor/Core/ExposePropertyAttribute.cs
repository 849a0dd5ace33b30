using System;

namespace MelriLor.Core
{
    /// <summary>
    /// Marks a property to be shown and edited in the inspector like a field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ExposePropertyAttribute : Attribute
    {
    }
}
