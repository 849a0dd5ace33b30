using System.Collections.Generic;
using UnityEngine;

namespace MelriLor.Core
{
    /// <summary>
    /// The asset (Resources/ConfigManagerData) listing the config assets ConfigManager serves.
    /// </summary>
    public class ConfigManagerAsset : ScriptableObject
    {
        /// <summary>
        /// Every config held; never null.
        /// </summary>
        public List<GenericConfigBase> AllConfigs = new List<GenericConfigBase>();
    }
}
