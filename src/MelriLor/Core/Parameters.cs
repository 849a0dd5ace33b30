namespace MelriLor.Core
{
    /// <summary>
    /// Values about the running application that the game reports or shows.
    /// </summary>
    public static class Parameters
    {
        /// <summary>
        /// What a parameter reads when its value is not known.
        /// </summary>
        public const string UnknownParamString = "unknown";

        /// <summary>
        /// The application version, or UnknownParamString when the build does not name one.
        /// </summary>
        public static string AppVersion
        {
            get
            {
                string version = ProjectConfig.Instance.BuildVersion;
                return string.IsNullOrEmpty(version) ? UnknownParamString : version;
            }
        }

        /// <summary>
        /// The security flags of this session (a bitmask kept by SecurityScore).
        /// </summary>
        public static int SecurityScore { get; set; }
    }
}
