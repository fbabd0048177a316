// Stand-in for Unity's Application, Debug (with its logger and log handler), Time and the
// inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18, tvOS = 31, Switch = 32
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
        Hungarian = 18
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Action quitting;

        internal static string dataPathSetting;
        /// <summary>
        /// The platform is the value of the TOWN_PLATFORM environment variable parsed as a
        /// RuntimePlatform name, and Android when that is unset or does not parse, where Unity
        /// reports the platform actually running.
        /// </summary>
        internal static RuntimePlatform platformSetting = ParsePlatform(Environment.GetEnvironmentVariable("TOWN_PLATFORM"));
        internal static NetworkReachability reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        internal static SystemLanguage language = SystemLanguage.English;
        internal static readonly List<string> openedUrls = new List<string>();
        internal static bool quitRequested;

        private static RuntimePlatform ParsePlatform(string s)
        {
            return Enum.TryParse(s, out RuntimePlatform p) ? p : RuntimePlatform.Android;
        }

        public static string persistentDataPath
        {
            get
            {
                // The path comes from dataPathSetting, then TOWN_DATA_PATH, then a "Town" folder
                // under the system temp path, and the folder is created on each read; Unity gives
                // a fixed per-application folder.
                string p = dataPathSetting ?? Environment.GetEnvironmentVariable("TOWN_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "Town");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        public static string temporaryCachePath { get { string p = Path.Combine(persistentDataPath, "cache"); Directory.CreateDirectory(p); return p; } }
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static RuntimePlatform platform { get { return platformSetting; } }
        /// <summary>
        /// isEditor is always false and isPlaying always true here, where Unity reports the real
        /// editor and play state.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return platformSetting == RuntimePlatform.Android || platformSetting == RuntimePlatform.IPhonePlayer; } }
        public static bool isFocused { get; internal set; } = true;
        public static NetworkReachability internetReachability { get { return reachability; } }
        public static SystemLanguage systemLanguage { get { return language; } }
        /// <summary>
        /// version, unityVersion, productName and companyName are fixed strings here; Unity takes
        /// them from the build's settings.
        /// </summary>
        public static string version { get { return "1.0"; } }
        public static string unityVersion { get { return "2019.4.0f1"; } }
        public static string identifier { get { return Environment.GetEnvironmentVariable("TOWN_APP_ID") ?? "com.town.street"; } }
        public static string productName { get { return "Town"; } }
        public static string companyName { get { return "Town"; } }
        /// <summary>
        /// targetFrameRate and runInBackground are only stored and change nothing here, where Unity
        /// uses them to pace frames and to keep running without focus.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        /// <summary>
        /// The URL is only appended to openedUrls and logged; unlike Unity, nothing is opened.
        /// </summary>
        public static void OpenURL(string url)
        {
            openedUrls.Add(url);
            Debug.Log("OpenURL: " + url);
        }

        /// <summary>
        /// Quit runs at most once per process. It raises quitting, broadcasts OnApplicationQuit and
        /// saves PlayerPrefs, but it does not end the process as Unity's Quit does in a player.
        /// </summary>
        public static void Quit()
        {
            if (quitRequested) return;
            quitRequested = true;
            quitting?.Invoke();
            Runtime.Broadcast("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
            // Both events fire synchronously on the logging thread for every message; Unity calls
            // logMessageReceived only for messages logged on the main thread.
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }

        internal static void ClearEvents()
        {
            logMessageReceived = null;
            logMessageReceivedThreaded = null;
            quitting = null;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// isDebugBuild is always true here; Unity gives true only in the editor and in development
        /// builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }

        internal static TextWriter output = Console.Out;

        private static readonly ILogHandler defaultHandler = new DebugLogHandler();

        public static ILogger unityLogger { get; } = new Logger(defaultHandler);

        internal static void ResetLogger()
        {
            unityLogger.logHandler = defaultHandler;
            unityLogger.logEnabled = true;
            unityLogger.filterLogType = LogType.Log;
        }

        // The default log handler: standard output and Application.logMessageReceived.
        private sealed class DebugLogHandler : ILogHandler
        {
            public void LogFormat(LogType logType, Object context, string format, params object[] args) { Write(logType, string.Format(format, args)); }
            public void LogException(Exception e, Object context) { Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace ?? ""); }
        }

        private static void Write(LogType type, string text, string stackTrace = "")
        {
            // Messages go to output, which is standard output unless replaced, with a "[Type] "
            // prefix on every type but Log; Unity writes to its player or editor log instead.
            string prefix = type == LogType.Log ? "" : "[" + type + "] ";
            output.WriteLine(prefix + text);
            output.Flush();
            Application.RaiseLog(text, stackTrace, type);
        }

        public static void Log(object message) { unityLogger.Log(LogType.Log, message); }
        public static void Log(object message, Object context) { unityLogger.Log(LogType.Log, message, context); }
        public static void LogFormat(string format, params object[] args) { unityLogger.LogFormat(LogType.Log, format, args); }
        public static void LogWarning(object message) { unityLogger.Log(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { unityLogger.Log(LogType.Warning, message, context); }
        public static void LogWarningFormat(string format, params object[] args) { unityLogger.LogFormat(LogType.Warning, format, args); }
        public static void LogError(object message) { unityLogger.Log(LogType.Error, message); }
        public static void LogError(object message, Object context) { unityLogger.Log(LogType.Error, message, context); }
        public static void LogErrorFormat(string format, params object[] args) { unityLogger.LogFormat(LogType.Error, format, args); }
        public static void LogException(Exception e) { unityLogger.LogException(e); }
        public static void LogException(Exception e, Object context) { unityLogger.LogException(e, context); }
        public static void Assert(bool condition) { if (!condition) unityLogger.Log(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) unityLogger.Log(LogType.Assert, message); }
    }

    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);
        void LogException(Exception exception, Object context);
    }

    public interface ILogger : ILogHandler
    {
        ILogHandler logHandler { get; set; }
        bool logEnabled { get; set; }
        LogType filterLogType { get; set; }
        bool IsLogTypeAllowed(LogType logType);
        void Log(LogType logType, object message);
        void Log(LogType logType, object message, Object context);
        void Log(object message);
        void LogWarning(string tag, object message);
        void LogError(string tag, object message);
        void LogFormat(LogType logType, string format, params object[] args);
        void LogException(Exception exception);
    }

    /// <summary>Filters by logEnabled and filterLogType, then hands on to its log handler.</summary>
    public class Logger : ILogger
    {
        public Logger(ILogHandler logHandler) { this.logHandler = logHandler; }

        public ILogHandler logHandler { get; set; }
        public bool logEnabled { get; set; } = true;
        public LogType filterLogType { get; set; } = LogType.Log;

        public bool IsLogTypeAllowed(LogType logType)
        {
            return logEnabled && (logType == LogType.Exception || filterLogType == LogType.Exception || logType <= filterLogType);
        }

        private static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        public void Log(LogType logType, object message) { Log(logType, message, null); }
        public void Log(LogType logType, object message, Object context) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, "{0}", Text(message)); }
        public void Log(object message) { Log(LogType.Log, message); }
        public void LogWarning(string tag, object message) { Log(LogType.Warning, tag + ": " + Text(message)); }
        public void LogError(string tag, object message) { Log(LogType.Error, tag + ": " + Text(message)); }
        public void LogFormat(LogType logType, string format, params object[] args) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, format, args); }
        public void LogFormat(LogType logType, Object context, string format, params object[] args) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, format, args); }
        public void LogException(Exception exception) { LogException(exception, null); }
        public void LogException(Exception exception, Object context) { if (logEnabled) logHandler.LogException(exception, context); }
    }

    public static class Time
    {
        /// <summary>
        /// Time stands still until the host calls Advance; no clock moves it as Unity's frame loop
        /// does.
        /// </summary>
        internal static float currentTime, currentDelta, currentUnscaledTime, currentUnscaledDelta;
        internal static int frame;

        public static float time { get { return currentTime; } }
        public static float deltaTime { get { return currentDelta; } }
        /// <summary>
        /// smoothDeltaTime is the raw deltaTime, with no smoothing as in Unity.
        /// </summary>
        public static float smoothDeltaTime { get { return currentDelta; } }
        public static float unscaledTime { get { return currentUnscaledTime; } }
        public static float unscaledDeltaTime { get { return currentUnscaledDelta; } }
        /// <summary>
        /// realtimeSinceStartup is the accumulated unscaled frame time, not wall-clock time as in
        /// Unity, and timeSinceLevelLoad equals time because no scene load resets it.
        /// </summary>
        public static float realtimeSinceStartup { get { return currentUnscaledTime; } }
        public static float timeSinceLevelLoad { get { return currentTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get { return frame; } }

        internal static void Advance(float dt)
        {
            frame++;
            currentUnscaledDelta = dt;
            currentUnscaledTime += dt;
            currentDelta = dt * timeScale;
            currentTime += currentDelta;
        }

        internal static void Reset()
        {
            currentTime = currentDelta = currentUnscaledTime = currentUnscaledDelta = 0f;
            frame = 0;
            timeScale = 1f;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// These attribute constructors discard their arguments, unlike Unity's, where for example
    /// HeaderAttribute keeps header and RangeAttribute keeps min and max.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method | AttributeTargets.Class)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Class | AttributeTargets.Method)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteAlways : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } public AddComponentMenu(string menuName, int order) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DefaultExecutionOrder : Attribute { public DefaultExecutionOrder(int order) { } }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } public ContextMenu(string itemName, bool isValidateFunction) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class ContextMenuItemAttribute : Attribute { public ContextMenuItemAttribute(string name, string function) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } public string fileName { get; set; } public int order { get; set; } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
        public string oldName { get; }
    }
}
