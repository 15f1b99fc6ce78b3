// Stand-in for the Unity engine's console (UnityEngine.Debug): messages go to the process console,
// and to Debug.logged for the host to read.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Writes each message to the process console, prefixed by its type unless it is a plain Log,
    /// and then raises logged.
    /// </summary>
    public static class Debug
    {
        /// <summary>Raised for every message logged, with its type.</summary>
        public static event Action<string, LogType> logged;

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            if (type == LogType.Log)
                Console.WriteLine(text);
            else
                Console.WriteLine(type + ": " + text);
            logged?.Invoke(text, type);
        }

        public static void Log(object message)
        {
            Write(LogType.Log, message);
        }

        /// <summary>
        /// The context is ignored here, unlike in Unity's editor console.
        /// </summary>
        public static void Log(object message, Object context)
        {
            Write(LogType.Log, message);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message);
        }

        public static void LogWarning(object message, Object context)
        {
            Write(LogType.Warning, message);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message);
        }

        public static void LogError(object message, Object context)
        {
            Write(LogType.Error, message);
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception);
        }
    }

    public enum LogType
    {
        Error,
        Warning,
        Log,
        Exception
    }
}
