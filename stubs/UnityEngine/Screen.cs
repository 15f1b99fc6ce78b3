// Stand-in for the Unity engine's display information (UnityEngine.Screen, ScreenOrientation,
// SystemInfo): a fixed 1280x720 landscape screen and this machine's description.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// Fixed here, unlike Unity, which reports the actual screen or window size.
        /// </summary>
        public static int width
        {
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }

        public static float dpi
        {
            get { return 96f; }
        }

        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
    }

    /// <summary>
    /// Only two of Unity's orientation values are defined here.
    /// </summary>
    public enum ScreenOrientation
    {
        LandscapeLeft = 3,
        AutoRotation = 5
    }

    public static class SystemInfo
    {
        public static string deviceModel
        {
            get { return Environment.MachineName; }
        }

        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription; }
        }

        public static string processorType
        {
            get { return RuntimeInformation.ProcessArchitecture.ToString(); }
        }

        public static int processorCount
        {
            get { return Environment.ProcessorCount; }
        }

        // Megabytes.
        public static int systemMemorySize
        {
            get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
        }

        /// <summary>
        /// Always 0 here, where Unity reports the graphics card's memory.
        /// </summary>
        public static int graphicsMemorySize
        {
            get { return 0; }
        }

        public static int graphicsPixelFillrate
        {
            get { return -1; }
        }
    }
}
