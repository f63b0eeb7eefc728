// Stand-in for UnityEngine.Input (fed by the host), Application, Screen, Debug, their enums, and the script attributes (SerializeField, Header, Space, ...).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, Menu = 319, Mouse0 = 323, Mouse1, Mouse2
    }

    /// <summary>
    /// Reads no device: keys, mouse and touches change only through the host calls below, and
    /// EndFrame clears the one-frame sets, unlike Unity, which polls the hardware each frame.
    /// </summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(), release = new HashSet<KeyCode>();
        static readonly bool[] mHeld = new bool[3], mDown = new bool[3], mUp = new bool[3];
        static Touch[] cur = new Touch[0];

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButton(int button) => button >= 0 && button < 3 && mHeld[button];
        public static bool GetMouseButtonDown(int button) => button >= 0 && button < 3 && mDown[button];
        public static bool GetMouseButtonUp(int button) => button >= 0 && button < 3 && mUp[button];
        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => cur.Length;
        public static Touch[] touches => (Touch[])cur.Clone();
        public static Touch GetTouch(int index) => cur[index];

        /// <summary>Host: the key goes down this frame, is held, and is released on the next frame.</summary>
        public static void PressKey(KeyCode key) { if (held.Add(key)) down.Add(key); release.Add(key); }
        /// <summary>Host: holds or releases a key until told otherwise.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed) { if (held.Add(key)) down.Add(key); }
            else if (held.Remove(key)) up.Add(key);
        }
        /// <summary>Host: mouse button state and position for the coming frame(s).</summary>
        public static void SetMouse(bool pressed, Vector3 position, int button = 0)
        {
            mousePosition = position;
            if (pressed && !mHeld[button]) mDown[button] = true;
            if (!pressed && mHeld[button]) mUp[button] = true;
            mHeld[button] = pressed;
        }
        /// <summary>Host: the touches seen during the next frame only (set them again for each frame).</summary>
        public static void SetTouches(params Touch[] t) => cur = t ?? new Touch[0];

        internal static void EndFrame()
        {
            down.Clear(); up.Clear();
            foreach (var k in release) if (held.Remove(k)) up.Add(k);
            release.Clear();
            Array.Clear(mDown, 0, 3); Array.Clear(mUp, 0, 3);
            cur = new Touch[0];
        }
        internal static void Clear()
        {
            held.Clear(); down.Clear(); up.Clear(); release.Clear();
            Array.Clear(mHeld, 0, 3); Array.Clear(mDown, 0, 3); Array.Clear(mUp, 0, 3);
            cur = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian,
        Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish,
        Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
    }
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public static class Application
    {
        static string data;
        /// <summary>
        /// Settable and Android by default, unlike Unity, where platform is read-only and reports
        /// the player actually running.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        /// <summary>
        /// isEditor is always false and isPlaying always true here, while Unity reports whether the
        /// Editor is running and whether play mode is on.
        /// </summary>
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static string version { get; set; } = "1.0";
        public static string bundleIdentifier { get; set; } = "com.game.runner";
        public static string identifier { get => bundleIdentifier; set => bundleIdentifier = value; }
        public static string productName { get; set; } = "Runner";
        public static string companyName { get; set; } = "Company";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.NotReachable;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        /// <summary>A writable directory (default: a per-process temp directory).</summary>
        public static string persistentDataPath
        {
            // Settable here and pointing at a per-process temp folder, unlike Unity's read-only
            // per-application folder.
            get { if (data == null) data = Path.Combine(Path.GetTempPath(), "unity-persistent-" + Environment.ProcessId); Directory.CreateDirectory(data); return data; }
            set => data = value;
        }
        public static event LogCallback logMessageReceived;
        internal static void Raise(string c, string s, LogType t) => logMessageReceived?.Invoke(c, s, t);
        internal static void ResetLog() => logMessageReceived = null;

        /// <summary>
        /// Records the URL and writes it to the host's output instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url)
        {
            EngineLoop.Opened.Add(url);
            EngineLoop.Out?.WriteLine("OPEN " + url);
        }
        /// <summary>
        /// Only sets a flag for the host and saves PlayerPrefs; Unity ends the player.
        /// </summary>
        public static void Quit() { EngineLoop.QuitRequested = true; PlayerPrefs.Save(); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed, settable sizes, unlike Unity's read-only values that report the real display.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 420f;
    }

    public static class Debug
    {
        public static bool isDebugBuild { get; set; }
        static string S(object m) => m == null ? "Null" : m.ToString();
        public static void Log(object message) => EngineLoop.Write(S(message), "", LogType.Log);
        /// <summary>
        /// The context object is ignored here; Unity uses it to point at that object in the Editor.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => EngineLoop.Write(S(message), "", LogType.Warning);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => EngineLoop.Write(S(message), "", LogType.Error);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => EngineLoop.Write(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        public static void LogException(Exception exception, Object context) => LogException(exception);
        public static void Assert(bool condition) { if (!condition) EngineLoop.Write("Assertion failed", "", LogType.Assert); }
        public static void Assert(bool condition, object message) { if (!condition) EngineLoop.Write(S(message), "", LogType.Assert); }
        /// <summary>
        /// These draw nothing here; Unity draws the lines in the Editor's Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public abstract class PropertyAttribute : Attribute { public int order { get; set; } }
    public sealed class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    public sealed class SpaceAttribute : PropertyAttribute { public readonly float height; public SpaceAttribute() { height = 8f; } public SpaceAttribute(float height) { this.height = height; } }
    public sealed class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
        public int order { get; set; }
    }
}
