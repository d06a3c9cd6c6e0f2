// Stand-in for UnityEngine.Debug and LogType: each message is written to standard output as one
// line and raised through Application.logMessageReceived. This stands in for a debug build.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Warning = 2, Log = 3 }

    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { Write(message, "", LogType.Log); }

        public static void LogWarning(object message) { Write(message, "", LogType.Warning); }

        public static void LogError(object message) { Write(message, Environment.StackTrace, LogType.Error); }

        static void Write(object message, string stackTrace, LogType type)
        {
            string line = message == null ? "Null" : message.ToString();
            Console.WriteLine(line);
            Application.RaiseLogMessage(line, stackTrace, type);
        }
    }
}
