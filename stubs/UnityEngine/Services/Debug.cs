// Stand-in for Unity's Debug (engine not available on .NET): log calls print to standard output; drawing is a no-op.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message ?? "Null");
        }

        /// <summary>
        /// The context is dropped; Unity uses it to link the console entry to that object.
        /// </summary>
        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + (message ?? "Null"));
            Application.Report(message + "", "", LogType.Error);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
            Application.Report(exception.Message, exception.StackTrace, LogType.Exception);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }
}
