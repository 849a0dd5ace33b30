// Stand-in for UnityEngine.Debug (engine not present): log lines go to the console (unless Engine.Quiet) and to Engine.LogMessage.
using System;

namespace UnityEngine
{
    /// <summary>Logging, as the engine's console.</summary>
    public static class Debug
    {
        /// <summary>False: the stand-in runs as a release build.</summary>
        public static bool isDebugBuild
        {
            get { return false; }
        }

        /// <summary>Logs a message.</summary>
        public static void Log(object message)
        {
            Engine.Write("Log", Text(message));
        }

        /// <summary>Logs a message (the context object is not used).</summary>
        public static void Log(object message, Object context)
        {
            Log(message);
        }

        /// <summary>Logs a warning.</summary>
        public static void LogWarning(object message)
        {
            Engine.Write("Warning", Text(message));
        }

        /// <summary>Logs a warning (the context object is not used).</summary>
        public static void LogWarning(object message, Object context)
        {
            LogWarning(message);
        }

        /// <summary>Logs an error.</summary>
        public static void LogError(object message)
        {
            Engine.Write("Error", Text(message));
        }

        /// <summary>Logs an error (the context object is not used).</summary>
        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        /// <summary>Logs an exception with its stack.</summary>
        public static void LogException(Exception exception)
        {
            Engine.Write("Exception", exception == null ? "Null" : exception.ToString());
        }

        /// <summary>Logs an exception (the context object is not used).</summary>
        public static void LogException(Exception exception, Object context)
        {
            LogException(exception);
        }

        /// <summary>Logs "Assertion failed" as an error when the condition is false.</summary>
        public static void Assert(bool condition)
        {
            if (!condition)
            {
                Engine.Write("Error", "Assertion failed");
            }
        }

        /// <summary>Logs the message as an assertion error when the condition is false.</summary>
        public static void Assert(bool condition, object message)
        {
            if (!condition)
            {
                Engine.Write("Error", Text(message));
            }
        }

        /// <summary>Would pause the editor; here it only logs that it was reached.</summary>
        public static void DebugBreak()
        {
            Engine.Write("Warning", "Debug.DebugBreak reached");
        }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }
}
