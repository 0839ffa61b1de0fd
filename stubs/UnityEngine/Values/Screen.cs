// Stand-in for the Unity engine (UnityEngine): Screen, Resolution, QualitySettings, SystemInfo: plain values.
using System;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        static Resolution current;
        static bool full;

        static Screen()
        {
            Reset();
            Host.Resetting += Reset;
        }

        static void Reset()
        {
            // Starts at a fixed 1920x1080 full screen, not the real display's mode.
            current = Make(1920, 1080);
            full = true;
        }

        static Resolution Make(int width, int height)
        {
            Resolution resolution = new Resolution();
            resolution.width = width;
            resolution.height = height;
            return resolution;
        }

        public static Resolution currentResolution { get { return current; } }

        public static bool fullScreen
        {
            get { return full; }
            set { full = value; }
        }

        // The sizes a common desktop monitor offers, smallest first.
        public static Resolution[] resolutions
        {
            get
            {
                return new Resolution[]
                {
                    Make(1280, 720), Make(1366, 768), Make(1600, 900), Make(1920, 1080), Make(2560, 1440)
                };
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // Applies at once; in Unity the switch happens only when the current frame finishes.
            current = Make(width, height);
            full = fullscreen;
        }
    }

    public static class QualitySettings
    {
        static int level = 3;

        static QualitySettings()
        {
            Host.Resetting += () => level = 3;
        }

        public static int GetQualityLevel()
        {
            return level;
        }

        public static void SetQualityLevel(int index)
        {
            level = index;
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Always Desktop here, whatever the machine.
        /// </summary>
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
    }
}
