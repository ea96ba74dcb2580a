// Stand-in for Unity's Application (and RuntimePlatform, SystemLanguage, NetworkReachability, ThreadPriority,
// LogCallback), with the members the game calls: a Linux player whose data folder is under the user's home (or
// where UNITY_PERSISTENT_DATA_PATH points); OpenURL and Quit are recorded for the host rather than acted on.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17,
        PS4 = 25,
        XboxOne = 27,
        tvOS = 31,
        Switch = 32
    }

    public enum SystemLanguage
    {
        Afrikaans = 0,
        Arabic = 1,
        Basque = 2,
        Belarusian = 3,
        Bulgarian = 4,
        Catalan = 5,
        Chinese = 6,
        Czech = 7,
        Danish = 8,
        Dutch = 9,
        English = 10,
        Estonian = 11,
        Faroese = 12,
        Finnish = 13,
        French = 14,
        German = 15,
        Greek = 16,
        Hebrew = 17,
        Hungarian = 18,
        Hugarian = 18,
        Icelandic = 19,
        Indonesian = 20,
        Italian = 21,
        Japanese = 22,
        Korean = 23,
        Latvian = 24,
        Lithuanian = 25,
        Norwegian = 26,
        Polish = 27,
        Portuguese = 28,
        Romanian = 29,
        Russian = 30,
        SerboCroatian = 31,
        Slovak = 32,
        Slovenian = 33,
        Spanish = 34,
        Swedish = 35,
        Thai = 36,
        Turkish = 37,
        Ukrainian = 38,
        Vietnamese = 39,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Unknown = 42
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum ThreadPriority
    {
        Low = 0,
        BelowNormal = 1,
        Normal = 2,
        High = 4
    }

    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public static class Application
    {
        // The game's bundle version (Unity reads it from the project's player settings).
        public const string BundleVersion = "1.0";

        static readonly object gate = new object();
        static string persistentPath;
        static LogCallback logHandlers;
        static LogCallback threadedLogHandlers;
        static bool hooked;

        // Not in Unity: set by OpenURL and Quit for the host to read.
        public static string lastOpenedURL;
        public static bool quitRequested;
        public static int quitExitCode;

        public static int targetFrameRate = -1;
        public static bool runInBackground = true;
        public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;
        /// <summary>
        /// A plain settable field that starts at English, unlike Unity, where systemLanguage is
        /// read-only and comes from the operating system's language.
        /// </summary>
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        /// <summary>
        /// Starts at LAN reachability and never changes on its own, unlike Unity, which checks the
        /// device's network state each time it is read.
        /// </summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        // Settable here (read-only in Unity): the names the default data folder is made of.
        public static string companyName { get; set; } = "DefaultCompany";
        public static string productName { get; set; } = "YoutubersLife";

        public static string version
        {
            get { return BundleVersion; }
        }

        public static string unityVersion
        {
            get { return "2019.4.40f1"; }
        }

        public static string identifier
        {
            get { return "com." + companyName + "." + productName; }
        }

        public static RuntimePlatform platform
        {
            // Always reports LinuxPlayer, whatever the host OS is, unlike Unity, which reports the
            // platform the player actually runs on.
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isMobilePlatform
        {
            get { return false; }
        }

        public static bool isConsolePlatform
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isFocused
        {
            // Always true in this stub, even when the window has lost focus, unlike Unity, which
            // tracks the player's focus.
            get { return true; }
        }

        public static bool isShowingSplashScreen
        {
            get { return false; }
        }

        public static bool genuine
        {
            get { return true; }
        }

        // UNITY_PERSISTENT_DATA_PATH, else ~/.local/share/<companyName>/<productName>; created on first use.
        // Settable here (read-only in Unity) to point it elsewhere.
        public static string persistentDataPath
        {
            get
            {
                lock (gate)
                {
                    if (persistentPath == null)
                    {
                        string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                        if (string.IsNullOrEmpty(path))
                        {
                            string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                            if (string.IsNullOrEmpty(home))
                            {
                                home = Path.GetTempPath();
                            }
                            path = Path.Combine(home, ".local", "share", companyName, productName);
                        }
                        Directory.CreateDirectory(path);
                        persistentPath = path;
                    }
                    return persistentPath;
                }
            }
            set
            {
                lock (gate)
                {
                    persistentPath = null;
                    if (!string.IsNullOrEmpty(value))
                    {
                        Directory.CreateDirectory(value);
                        persistentPath = value;
                    }
                }
                PlayerPrefs.Unload();
            }
        }

        // UNITY_DATA_PATH, else <productName>_Data beside the running program.
        public static string dataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(AppContext.BaseDirectory, productName + "_Data");
                }
                return path;
            }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPath, "StreamingAssets"); }
        }

        public static string temporaryCachePath
        {
            get
            {
                string path = Path.Combine(Path.GetTempPath(), companyName, productName);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static event LogCallback logMessageReceived
        {
            add
            {
                Hook();
                lock (gate)
                {
                    logHandlers += value;
                }
            }
            remove
            {
                lock (gate)
                {
                    logHandlers -= value;
                }
            }
        }

        public static event LogCallback logMessageReceivedThreaded
        {
            add
            {
                Hook();
                lock (gate)
                {
                    threadedLogHandlers += value;
                }
            }
            remove
            {
                lock (gate)
                {
                    threadedLogHandlers -= value;
                }
            }
        }

        static void Hook()
        {
            lock (gate)
            {
                if (hooked)
                {
                    return;
                }
                hooked = true;
            }
            Debug.logged += OnLogged;
        }

        /// <summary>
        /// Handlers run on whatever thread raises Debug.logged, threaded ones first and then the
        /// others, so logMessageReceived handlers can run off the main thread, unlike Unity, which
        /// calls them only on the main thread.
        /// </summary>
        static void OnLogged(string condition, string stackTrace, LogType type)
        {
            LogCallback handlers;
            LogCallback threaded;
            lock (gate)
            {
                handlers = logHandlers;
                threaded = threadedLogHandlers;
            }
            if (threaded != null)
            {
                threaded(condition, stackTrace, type);
            }
            if (handlers != null)
            {
                handlers(condition, stackTrace, type);
            }
        }

        // Opens nothing: writes the URL to standard error and keeps it in lastOpenedURL.
        public static void OpenURL(string url)
        {
            lastOpenedURL = url;
            Console.Error.WriteLine("Application.OpenURL: " + url);
        }

        // Quits nothing: sets quitRequested (and quitExitCode) for the host to act on.
        public static void Quit()
        {
            Quit(0);
        }

        public static void Quit(int exitCode)
        {
            quitExitCode = exitCode;
            quitRequested = true;
        }

        public static bool CanStreamedLevelBeLoaded(string levelName)
        {
            // Returns true for any name, even a scene that does not exist, unlike Unity, which
            // returns false for a scene that is not in the build.
            return true;
        }
    }
}
