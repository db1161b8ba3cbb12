// Stand-in for Unity's engine: Debug, Application, Screen, SystemInfo, Input, attributes, WWW, TextAsset.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static partial class Debug
    {
        /// <summary>
        /// Always true here, while Unity gives true only in the editor and in development builds,
        /// and false in release players.
        /// </summary>
        public static bool isDebugBuild => true;
        static void Write(string kind, object message) =>
            Console.WriteLine(kind + (message?.ToString() ?? "Null").Replace("\r", "").Replace("\n", " "));
        public static void Log(object message) => Write("", message);
        public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogWarningFormat(string format, params object[] args) => Write("Warning: ", string.Format(format, args));
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogErrorFormat(string format, params object[] args) => Write("Error: ", string.Format(format, args));
        public static void LogException(Exception exception) => Write("Exception: ", exception);
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum RuntimePlatform { Android = 11, IPhonePlayer = 8, LinuxPlayer = 13 }

    public static partial class Application
    {
        // The folder comes from the setting UNITY_PERSISTENT_DATA_PATH, so tests and tries keep their own.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "HGame");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        public static string identifier => "com.h.ski2d";
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Always Android here, whatever machine runs the program, and the next line always reports
        /// a local network; Unity reports the real platform and connection.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// Only prints the address, unlike Unity, which hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("Application.OpenURL: " + url);
        public static void Quit()
        {
            if (EngineHost.QuitRequested) return;
            Console.WriteLine("Application.Quit");
            EngineHost.BroadcastAll("OnApplicationQuit");
            EngineHost.QuitRequested = true;
        }
    }

    public static partial class Screen
    {
        /// <summary>
        /// These are fixed portrait defaults with public setters; Unity's Screen.width, height and
        /// dpi are read-only and report the real display.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 420f;
    }

    public static partial class SystemInfo
    {
        public static string deviceUniqueIdentifier =>
            Environment.GetEnvironmentVariable("UNITY_DEVICE_ID")
            ?? ("device-" + Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName)), 0, 4).ToLowerInvariant());
    }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Mouse0 = 323 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public partial struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static partial class Input
    {
        static readonly HashSet<KeyCode> queuedKeys = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static bool mouseHeld, mouseDown, mouseUp;
        static readonly List<Touch> touchList = new List<Touch>();

        public static Vector3 mousePosition { get; set; } = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        /// <summary>
        /// Only button 0 ever answers here, where Unity also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static int touchCount => touchList.Count;
        public static Touch[] touches => touchList.ToArray();

        internal static void QueueKey(KeyCode key) => queuedKeys.Add(key);
        internal static void SetPointer(bool pressed)
        {
            if (pressed) { mouseDown = !mouseHeld; mouseHeld = true; }
            else { mouseUp = mouseHeld; mouseHeld = false; }
            touchList.Clear();
            if (mouseDown || mouseHeld || mouseUp)
                touchList.Add(new Touch { position = mousePosition, phase = mouseDown ? TouchPhase.Began : mouseUp ? TouchPhase.Ended : TouchPhase.Stationary });
        }

        // A mouse that moves presses nothing in that frame: a real one gets there before it presses.
        internal static void MoveMouse(Vector3 to)
        {
            if (to != mousePosition) { mouseDown = mouseHeld = false; touchList.Clear(); }
            mousePosition = to;
        }

        // A queued key is down for one frame and up the next.
        internal static void BeginFrame()
        {
            foreach (KeyCode k in held) up.Add(k);
            held.Clear();
            foreach (KeyCode k in queuedKeys) { down.Add(k); held.Add(k); }
            queuedKeys.Clear();
            if (mouseHeld && touchList.Count == 0) touchList.Add(new Touch { position = mousePosition, phase = TouchPhase.Stationary });
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            mouseDown = mouseUp = false;
            touchList.Clear();
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
    public abstract class PropertyAttribute : Attribute { }
    public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } }
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public sealed class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute(int minLines, int maxLines) { } }
    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    public sealed class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } }
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }

    public partial class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    // No network in this stand-in: a download finishes at once with an error.
    public partial class WWW : CustomYieldInstruction, IDisposable
    {
        public WWW(string url) { this.url = url; }
        public string url { get; }
        // No network: only local links answer (a file that exists, or the local host), each picture a blank placeholder.
        bool Answered => url.StartsWith("file://") ? System.IO.File.Exists(url.Substring(7))
            : Uri.TryCreate(url, UriKind.Absolute, out Uri uri) && uri.IsLoopback;
        public string error => Answered ? null : "no network in this build: " + url;
        public Texture2D texture => Answered ? new Texture2D(1, 1) { name = url } : null;
        public override bool keepWaiting => false;
        public void Dispose() { }
        // Form encoding, as Unity's: spaces become '+'.
        public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        /// <summary>
        /// No constructor or setter fills this, so it stays null, unlike Unity's attribute, which
        /// takes the old name as its constructor argument.
        /// </summary>
        public string oldName { get; }
    }
}
