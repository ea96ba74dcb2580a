// Stand-in for Unity's Screen, Resolution, FullScreenMode and SleepTimeout, with the members the game calls: a
// 1920x1080 full-screen display at 96 dpi whose resolution SetResolution changes and keeps.
namespace UnityEngine
{
    public enum FullScreenMode
    {
        ExclusiveFullScreen = 0,
        FullScreenWindow = 1,
        MaximizedWindow = 2,
        Windowed = 3
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5,
        Landscape = 3
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        static int screenWidth = 1920;
        static int screenHeight = 1080;
        static FullScreenMode mode = FullScreenMode.FullScreenWindow;

        public static int sleepTimeout = SleepTimeout.SystemSetting;
        public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait;
        public static bool autorotateToPortraitUpsideDown;
        public static bool autorotateToLandscapeLeft = true;
        public static bool autorotateToLandscapeRight = true;

        public static int width
        {
            get { return screenWidth; }
        }

        public static int height
        {
            get { return screenHeight; }
        }

        public static float dpi
        {
            // This is fixed in this stub. Unity reports the display's real dpi, or 0 when it can't
            // be found.
            get { return 96f; }
        }

        public static bool fullScreen
        {
            get { return mode != FullScreenMode.Windowed; }
            set
            {
                if (value != fullScreen)
                {
                    mode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed;
                }
            }
        }

        public static FullScreenMode fullScreenMode
        {
            get { return mode; }
            set { mode = value; }
        }

        // The desktop's resolution.
        public static Resolution currentResolution
        {
            get { return Make(1920, 1080); }
        }

        public static Resolution[] resolutions
        {
            get
            {
                return new Resolution[]
                {
                    Make(1024, 768),
                    Make(1280, 720),
                    Make(1366, 768),
                    Make(1600, 900),
                    Make(1920, 1080),
                    Make(2560, 1440)
                };
            }
        }

        public static Rect safeArea
        {
            get { return new Rect(0f, 0f, screenWidth, screenHeight); }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            SetResolution(width, height, fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed);
        }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            // The refresh rate is ignored in this stub, as it is in the other overload that takes
            // one.
            SetResolution(width, height, fullscreen);
        }

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            if (width > 0 && height > 0)
            {
                // The new size shows in width and height at once. In Unity the switch takes effect
                // only at the end of the current frame.
                screenWidth = width;
                screenHeight = height;
            }
            mode = fullscreenMode;
        }

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode, int preferredRefreshRate)
        {
            SetResolution(width, height, fullscreenMode);
        }

        static Resolution Make(int w, int h)
        {
            Resolution r = new Resolution();
            r.width = w;
            r.height = h;
            r.refreshRate = 60;
            return r;
        }
    }
}
