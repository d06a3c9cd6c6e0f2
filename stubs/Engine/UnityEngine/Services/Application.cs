// Stand-in for UnityEngine.Application and RuntimePlatform. Settings (environment variables,
// read on each use): APP_VERSION (default "1.0.0"), UNITY_PLATFORM (a RuntimePlatform name such
// as "Android" or "IPhonePlayer"; default LinuxPlayer), PERSISTENT_DATA_PATH (default a folder
// in the temp dir). OpenURL prints "OpenURL: <url>".
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static string version
        {
            get
            {
                string v = Environment.GetEnvironmentVariable("APP_VERSION");
                return string.IsNullOrEmpty(v) ? "1.0.0" : v;
            }
        }

        public static RuntimePlatform platform
        {
            get
            {
                string v = Environment.GetEnvironmentVariable("UNITY_PLATFORM");
                RuntimePlatform p;
                if (!string.IsNullOrEmpty(v) && Enum.TryParse(v.Trim(), true, out p)) return p;
                return RuntimePlatform.LinuxPlayer;
            }
        }

        public static bool isEditor { get { return false; } }

        // Created when asked for.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "engine-standin-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }

        internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null) handler(condition, stackTrace, type);
        }
    }
}
