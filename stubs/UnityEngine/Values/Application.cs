// Stand-in for the Unity engine (UnityEngine): Application (paths, platform, Quit, OpenURL).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        // Set by Quit; the host's frame loop stops on it.
        internal static bool quitting;

        static Application()
        {
            Host.Resetting += () => quitting = false;
        }

        // $UNITY_PERSISTENT_DATA_PATH, else ~/.local/share/unity-standin; created when missing.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                    path = Path.Combine(home, ".local", "share", "unity-standin");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        // The folder that holds Resources/ (the build output).
        public static string dataPath
        {
            get { return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar); }
        }

        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            quitting = true;
        }

        // No browser here: the address is logged.
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }
    }
}
