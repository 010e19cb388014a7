// Stand-in for the engine: the log, written to the console (warnings and errors prefixed).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Prints to the console instead of Unity's log and ignores the context object; LogException
    /// also records the exception.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogWarning(object message, Object context)
        {
            LogWarning(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        // Also kept in EngineLoop.Exceptions.
        public static void LogException(Exception exception)
        {
            EngineLoop.Exceptions.Add(exception);
            Console.WriteLine("Exception: " + exception);
        }
    }
}
