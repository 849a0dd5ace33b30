namespace MelriLor.Core
{
    /// <summary>
    /// The library's logging, handed on to the engine log.
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Logs a debugging message.
        /// </summary>
        public static void Debug(string message)
        {
            UnityEngine.Debug.Log("[Debug] " + message);
        }

        /// <summary>
        /// Logs an informational message.
        /// </summary>
        public static void Info(string message)
        {
            UnityEngine.Debug.Log("[Info] " + message);
        }
    }
}
