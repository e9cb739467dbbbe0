// Stand-in for Unity: the screen size the host sets, the device's settings kept as values, and the device type the host reports (a desktop unless it reports a handheld).
namespace UnityEngine
{
    public enum DeviceType
    {
        Handheld = 1,
        Desktop = 3
    }

    public enum ScreenOrientation
    {
        LandscapeLeft = 3,
        AutoRotation = 5
    }

    /// <summary>
    /// Values for Screen.sleepTimeout.
    /// </summary>
    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// The size stays 1024 by 768 until the host sets it, whereas Unity reports the real screen
        /// or window size.
        /// </summary>
        internal static int s_Width = 1024;
        internal static int s_Height = 768;

        public static int width
        {
            get { return s_Width; }
        }

        public static int height
        {
            get { return s_Height; }
        }

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

        public static bool autorotateToPortrait { get; set; } = true;

        public static bool autorotateToPortraitUpsideDown { get; set; } = true;

        public static bool autorotateToLandscapeLeft { get; set; } = true;

        public static bool autorotateToLandscapeRight { get; set; } = true;

        internal static void Reset()
        {
            s_Width = 1024;
            s_Height = 768;
            sleepTimeout = SleepTimeout.SystemSetting;
            orientation = ScreenOrientation.LandscapeLeft;
            autorotateToPortrait = true;
            autorotateToPortraitUpsideDown = true;
            autorotateToLandscapeLeft = true;
            autorotateToLandscapeRight = true;
            SystemInfo.s_DeviceType = DeviceType.Desktop;
        }
    }

    public static class SystemInfo
    {
        internal static DeviceType s_DeviceType = DeviceType.Desktop;

        public static DeviceType deviceType
        {
            get { return s_DeviceType; }
        }
    }
}
