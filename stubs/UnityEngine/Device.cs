// Stand-in for Unity's device and host parts: Time, Input (set by the player through Host), Screen,
// Application, Debug and their enums.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public const float Step = 1f / 60;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }
        /// <summary>
        /// Every frame advances time by exactly Step, so deltaTime is fixed at 1/60 after a frame.
        /// In Unity, deltaTime is the measured real time of the last frame.
        /// </summary>
        internal static void Advance() { frameCount++; time = frameCount * Step; deltaTime = Step; }
        internal static void Reset() { frameCount = 0; time = 0; deltaTime = 0; }
    }

    public enum TouchPhase { Began, Moved, Ended }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode { Escape = 27 }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Quaternion attitude { get; set; } = Quaternion.identity;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static Touch[] touchList = new Touch[0];
        internal static bool mouseDown, mouseHeld;
        public static Vector3 mousePosition { get; internal set; }
        public static Gyroscope gyro { get; private set; } = new Gyroscope();
        public static DeviceOrientation deviceOrientation { get; internal set; } = DeviceOrientation.Portrait;

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// Only button 0 ever reads as down in this stub. Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static int touchCount => touchList.Length;
        public static Touch GetTouch(int index) => touchList[index];
        public static Touch[] touches => touchList.ToArray();

        internal static void SetTouches(Touch[] t)
        {
            touchList = t;
            if (touchList.Length == 0) return;
            var p = touchList[0].phase;
            mousePosition = touchList[0].position;
            mouseDown = p == TouchPhase.Began;
            mouseHeld = p != TouchPhase.Ended;
        }
        internal static void EndFrame() { keys.Clear(); touchList = new Touch[0]; mouseDown = mouseHeld = false; }
        internal static void Reset()
        {
            EndFrame();
            mousePosition = Vector3.zero;
            gyro = new Gyroscope();
            deviceOrientation = DeviceOrientation.Portrait;
        }
    }

    public enum DeviceOrientation { Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }
    public enum ScreenOrientation { Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }
    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class Screen
    {
        static int shortSide = 640, longSide = 1136;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        static bool Landscape => orientation >= ScreenOrientation.LandscapeLeft;
        /// <summary>
        /// The size comes from SetResolution, or 640x1136 by default, and its sides swap with
        /// orientation. Unity reports the real display instead.
        /// </summary>
        public static int width => Landscape ? longSide : shortSide;
        public static int height => Landscape ? shortSide : longSide;
        public static int sleepTimeout { get; set; }
        public static void SetResolution(int w, int h, bool fullscreen)
        {
            shortSide = System.Math.Min(w, h);
            longSide = System.Math.Max(w, h);
        }
        internal static ScreenOrientation FromDevice(DeviceOrientation o) => o switch
        {
            DeviceOrientation.PortraitUpsideDown => ScreenOrientation.PortraitUpsideDown,
            DeviceOrientation.LandscapeLeft => ScreenOrientation.LandscapeLeft,
            DeviceOrientation.LandscapeRight => ScreenOrientation.LandscapeRight,
            _ => ScreenOrientation.Portrait,
        };
        internal static void Reset()
        {
            shortSide = 640; longSide = 1136;
            orientation = ScreenOrientation.Portrait;
        }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        /// <summary>
        /// Fixed to Android whatever machine runs it, unlike Unity, which reports the platform it
        /// is actually on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string version => "1.0.0";
        public static string persistentDataPath => Folder("persistent");
        public static string streamingAssetsPath => Folder("StreamingAssets");
        static string Folder(string name)
        {
            string p = Path.GetFullPath(Path.Combine(Host.DeviceFolder, name));
            Directory.CreateDirectory(p);
            return p;
        }
        public static bool HasProLicense() => false;
        /// <summary>
        /// Only prints the address, where Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) => Host.Log("OpenURL: " + url);
        /// <summary>
        /// Only sets Host.QuitRequested and prints, where Unity ends the player.
        /// </summary>
        public static void Quit() { Host.QuitRequested = true; Host.Log("Application.Quit"); }
        public static void LoadLevel(string name) => Engine.pendingLoad = name;
        public static AsyncOperation LoadLevelAsync(string name)
        {
            Engine.pendingLoad = name;
            return Engine.pendingOp ??= new AsyncOperation();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Log(message?.ToString() ?? "Null");
        public static void LogError(object message) => Host.Log("Error: " + (message?.ToString() ?? "Null"));
    }
}
