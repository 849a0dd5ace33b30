using UnityEngine;

namespace MelriLor.Core
{
    /// <summary>
    /// The build's settings asset (Resources/ProjectConfig): the build version.
    /// </summary>
    public class ProjectConfig : ScriptableObject
    {
        /// <summary>
        /// Where the asset is loaded from under Resources.
        /// </summary>
        public const string ResourcePath = "ProjectConfig";

        private static ProjectConfig s_instance;

        /// <summary>
        /// The version of this build, e.g. "1.0.2".
        /// </summary>
        public string BuildVersion = string.Empty;

        /// <summary>
        /// The loaded asset; an empty one when the build ships none.
        /// </summary>
        public static ProjectConfig Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = Resources.Load<ProjectConfig>(ResourcePath);

                    if (s_instance == null)
                    {
                        s_instance = CreateInstance<ProjectConfig>();
                    }
                }
                return s_instance;
            }
        }
    }
}
