using UnityEngine;

namespace MelriLor.Core
{
    /// <summary>
    /// Base of every config asset that ConfigManager holds and finds by type.
    /// </summary>
    public class GenericConfigBase : ScriptableObject
    {
    }
}
