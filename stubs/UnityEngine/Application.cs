// Stand-in for the Unity engine's Application (UnityEngine): data folder, version, log event; OpenURL and Quit are logged.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static string persistentDataPath
        {
            get
            {
                // The folder comes from GAME_DATA_PATH or sits beside the program, unlike Unity's
                // per-platform user data folder.
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(AppContext.BaseDirectory, "PersistentData");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string version => "1.0.0";

        public static bool isEditor => false;

        public static int targetFrameRate { get; set; } = -1;

        public static SystemLanguage systemLanguage => SystemLanguage.English;

        public static void OpenURL(string url)
        {
            // Only logs the address, whereas Unity opens it with the system's handler.
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.QuitRequested = true;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }
}
