// Stand-in for the Unity engine's runtime services: Time, Input, Application, PlayerPrefs,
// Resources, Screen, Debug and settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1;
        internal static float levelLoadTime;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            realtimeSinceStartup += dt;
        }
        internal static void Reset() { time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = levelLoadTime = 0; frameCount = 0; timeScale = 1; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode { None, Escape = 27, Space = 32, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Mouse0 = 323, Mouse1, Mouse2 }

    /// <summary>Input as the host sets it: Host-side setters below, Unity's readers above them.</summary>
    public static class Input
    {
        static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] touchList = new Touch[0];

        public static Vector3 mousePosition { get; set; }
        public static bool GetMouseButton(int button) { return held[button]; }
        public static bool GetMouseButtonDown(int button) { return down[button]; }
        public static bool GetMouseButtonUp(int button) { return up[button]; }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        /// <summary>
        /// An axis name that was never set gives 0 in this stub, unlike Unity, which throws an
        /// ArgumentException for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0; }
        public static int touchCount { get { return touchList.Length; } }
        public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
        public static Touch GetTouch(int index) { return touchList[index]; }

        // Host side: a press or release counts for the next frame only; held stays until released.
        public static void PressMouse(int button, Vector3 position) { mousePosition = position; held[button] = true; down[button] = true; }
        public static void ReleaseMouse(int button, Vector3 position) { mousePosition = position; held[button] = false; up[button] = true; }
        public static void SetKey(KeyCode key, bool pressed) { if (pressed) keys.Add(key); else keys.Remove(key); }
        public static void SetAxis(string name, float value) { axes[name] = value; }
        public static void SetTouches(params Touch[] list) { touchList = list ?? new Touch[0]; }

        internal static void EndFrame() { Array.Clear(down, 0, 3); Array.Clear(up, 0, 3); axes.Remove("Mouse ScrollWheel"); }
        internal static void Reset() { EndFrame(); Array.Clear(held, 0, 3); keys.Clear(); axes.Clear(); touchList = new Touch[0]; mousePosition = Vector3.zero; }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WebGLPlayer = 17 }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = "";
        public static int loadedLevel { get; internal set; }
        public static RuntimePlatform platform { get { return Host.Platform; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool genuineCheckAvailable { get { return false; } }
        public static bool genuine { get { return true; } }
        public static void LoadLevel(string name) { Host.RequestLoad(name); }
        public static AsyncOperation LoadLevelAsync(string levelName) { return Host.RequestLoad(levelName); }
        public static void OpenURL(string url) { Host.OpenedUrls.Add(url); }
        public static void Quit() { Host.Shutdown(); }
    }

    /// <summary>Typed preferences with defaults; Save writes them to a file (UNITY_PLAYERPREFS names it) that the next start reads.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;

        static string FilePath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
                return string.IsNullOrEmpty(p) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-standin", "playerprefs.json") : p;
            }
        }
        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null) Reload();
                return values;
            }
        }
        /// <summary>Host side: forgets what is in memory and reads the file again, as a new start of the program does.</summary>
        public static void Reload()
        {
            string p = FilePath;
            values = File.Exists(p) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(p)) : new Dictionary<string, JsonElement>();
        }
        static void Set(string key, object v) { Values[key] = JsonSerializer.SerializeToElement(v); }

        public static int GetInt(string key, int defaultValue = 0) { JsonElement e; return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int i) ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { JsonElement e; return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { JsonElement e; return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static void Save()
        {
            string p = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(p)));
            File.WriteAllText(p, JsonSerializer.Serialize(Values));
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Host.LoadResource(path); }
        /// <summary>
        /// LoadAsync loads at once and returns a request that is already done, whereas Unity's
        /// request completes on a later frame.
        /// </summary>
        public static ResourceRequest LoadAsync(string path) { return new ResourceRequest { asset = Load(path), done = true }; }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true }; }
    }

    public static class Screen
    {
        /// <summary>
        /// Screen size is fixed at 1280 x 720 with private setters, whereas Unity reports the size
        /// of the actual window.
        /// </summary>
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static float dpi { get; set; } = 96;
    }

    public static class Debug
    {
        public static bool Quiet;
        public static void Log(object message) { if (!Quiet) Console.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Host.Errors.Add(e); Console.Error.WriteLine(e); }
    }

    public static class QualitySettings { public static int vSyncCount { get; set; } }
    public static class RenderSettings { public static float fogEndDistance { get; set; } = 300; }
}
