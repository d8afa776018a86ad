// Stand-ins for Time, Debug, Application, Screen, PlayerPrefs and the small runtime settings
// classes. Time advances by the player loop's fixed step; Debug writes to the console;
// Application's folders come from the setting UNITY_DATA_DIR (default ./data); Application.Quit
// ends the loop; internetReachability follows the device's `net on|off`.
using System;
using System.Collections.Generic;
using System.IO;
using StandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        /// <summary>
        /// Unscaled, real and since-level-load time all return the scaled clock, so, unlike Unity,
        /// they run at timeScale's rate and timeSinceLevelLoad does not restart when a scene loads.
        /// </summary>
        public static float unscaledTime => time;
        public static float realtimeSinceStartup => time;
        public static float timeSinceLevelLoad => time;
        public static float deltaTime => Engine.FrameTime * timeScale;
        public static float unscaledDeltaTime => Engine.FrameTime;
        /// <summary>
        /// Not smoothed here and always equal to deltaTime; Unity smooths it over recent frames.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            time += dt * timeScale;
            frameCount++;
        }

        internal static void Reset()
        {
            time = 0;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        static readonly object s_Lock = new object();
        public static bool isDebugBuild => true;

        static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            lock (s_Lock)
            {
                switch (type)
                {
                    case LogType.Log: Console.WriteLine(text); break;
                    case LogType.Warning: Console.WriteLine("Warning: " + text); break;
                    default: Console.WriteLine(type + ": " + text); break;
                }
            }
            // Log listeners get an empty stack trace here, where Unity passes the call's stack
            // trace.
            Application.RaiseLog(text, "", type);
        }

        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception e) => Write(LogType.Exception, e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        public static void LogException(Exception e, Object context) => LogException(e);
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        /// <summary>
        /// Does nothing in this stub; Unity pauses the editor.
        /// </summary>
        public static void Break() { }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8,
        Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum UserAuthorization { WebCam = 1, Microphone = 2 }

    public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, Unknown = 42 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static LogCallback s_LogCallback;
        static readonly HashSet<UserAuthorization> s_Granted = new HashSet<UserAuthorization>();

        /// <summary>The folder the setting UNITY_DATA_DIR names (default ./data), made on first use.</summary>
        public static string DataRoot
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("UNITY_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "data");
                return Path.GetFullPath(dir);
            }
        }

        static string Folder(string sub)
        {
            string p = Path.Combine(DataRoot, sub);
            Directory.CreateDirectory(p);
            return p.Replace('\\', '/');
        }

        public static string persistentDataPath => Folder("persistent");
        public static string streamingAssetsPath => Folder("StreamingAssets");
        public static string dataPath => Folder("Assets");
        public static string temporaryCachePath => Folder("cache");

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isEditor => false;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static bool isPlaying => true;
        public static bool isFocused => true;
        public static string version => "1.0";
        public static string productName => "Game";
        public static string identifier => "com.example.game";
        public static string unityVersion => "stand-in";
        /// <summary>
        /// Always Chinese (Simplified) here; Unity reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage => SystemLanguage.ChineseSimplified;
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Set by the device's `net on|off`.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void Quit() => Engine.RequestQuit();
        /// <summary>
        /// The exit code is ignored, and the loop is asked to stop just as with Quit().
        /// </summary>
        public static void Quit(int exitCode) => Engine.RequestQuit();

        /// <summary>
        /// Only logs the address; Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);

        public static void RegisterLogCallback(LogCallback handler) => s_LogCallback = handler;

        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string text, string stack, LogType type)
        {
            s_LogCallback?.Invoke(text, stack, type);
            logMessageReceived?.Invoke(text, stack, type);
        }

        public static bool HasUserAuthorization(UserAuthorization mode) => s_Granted.Contains(mode);

        /// <summary>The device grants what is asked at once.</summary>
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
        {
            s_Granted.Add(mode);
            return new AsyncOperation();
        }
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        /// <summary>
        /// A fixed 96 here; Unity reports the display's DPI, or 0 when it is unknown.
        /// </summary>
        public static float dpi => 96f;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool fullScreen { get; set; }
        public static int sleepTimeout { get; set; }
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class QualitySettings
    {
        public static int pixelLightCount { get; set; } = 4;
        public static int vSyncCount { get; set; }
        public static int antiAliasing { get; set; }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => "stand-in-device";
        public static string deviceModel => "stand-in";
        public static string operatingSystem => Environment.OSVersion.ToString();
    }

    /// <summary>Kept in a file under the data folder, as the device keeps them.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_Values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int i = line.IndexOf('=');
                        if (i > 0) s_Values[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
                    }
                return s_Values;
            }
        }

        public static void Save()
        {
            var lines = new List<string>();
            foreach (var kv in Values) lines.Add(Uri.EscapeDataString(kv.Key) + "=" + Uri.EscapeDataString(kv.Value));
            File.WriteAllLines(FilePath, lines);
        }

        /// <summary>
        /// SetString, SetInt, SetFloat, DeleteKey and DeleteAll each rewrite the whole file at
        /// once, while Unity holds changes in memory until Save or a normal quit.
        /// </summary>
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static string GetString(string key, string def = "") => Values.TryGetValue(key, out string v) ? v : def;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        public static int GetInt(string key, int def = 0) => int.TryParse(GetString(key, null), out int v) ? v : def;
        public static void SetFloat(string key, float value) => SetString(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public static float GetFloat(string key, float def = 0) => float.TryParse(GetString(key, null), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float v) ? v : def;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }
}
