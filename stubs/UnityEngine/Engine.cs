// Stand-in for the Unity engine's static services: Time, Input, Application, Resources,
// PlayerPrefs (kept in memory, written to a file on Save and Quit), Debug, Screen and the
// yield instructions. State follows the host loop in Host.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float timeScale = 1f;
        public static float realtimeSinceStartup { get; private set; }
        internal static void Advance(float step)
        {
            deltaTime = step * timeScale;
            time += deltaTime;
            // realtimeSinceStartup grows by the fixed step of each simulated frame and ignores
            // timeScale, while Unity's reports wall-clock time since startup.
            realtimeSinceStartup += step;
        }
        internal static void Reset() { time = 0; deltaTime = 0; timeScale = 1f; realtimeSinceStartup = 0; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public int tapCount;
        public TouchPhase phase;
    }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

    public static class Input
    {
        internal static Touch[] touches = new Touch[0];
        internal static readonly Dictionary<KeyCode, int> keysDown = new Dictionary<KeyCode, int>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<string> buttons = new HashSet<string>();
        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 acceleration { get; internal set; }
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        /// A key pressed by the host counts as down during the next frame only.
        public static bool GetKeyDown(KeyCode key) => keysDown.TryGetValue(key, out int f) && f == Host.frame;
        /// <summary>
        /// An axis name that was never set gives 0 here, while Unity throws an ArgumentException
        /// for an axis that is not defined in its Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
        /// <summary>
        /// A button name that was never set gives false here, while Unity throws an
        /// ArgumentException for a button that is not defined in its Input Manager.
        /// </summary>
        public static bool GetButton(string buttonName) => buttons.Contains(buttonName);
        internal static void Reset()
        {
            touches = new Touch[0]; keysDown.Clear(); axes.Clear(); buttons.Clear(); acceleration = Vector3.zero;
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }
        public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// The addresses the game asked to open (the stand-in has no browser).
        public static readonly List<string> openedUrls = new List<string>();
        public static bool quitRequested { get; private set; }
        public static void LoadLevel(int index) => Host.pendingLevel = index;
        public static void OpenURL(string url) { openedUrls.Add(url); Debug.Log("OpenURL " + url); }
        /// Ends the program at the end of the frame (Host.Shutdown); the host loop stops.
        public static void Quit() => quitRequested = true;
        internal static void Reset()
        {
            loadedLevel = 0; internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; openedUrls.Clear(); quitRequested = false;
        }
    }

    /// <summary>
    /// isDone is always true here, while Unity's reports whether the operation has finished yet.
    /// </summary>
    public class AsyncOperation : YieldInstruction { public bool isDone => true; }

    public static class Resources
    {
        /// The first object the host registered under this path; null for an unknown path.
        public static Object Load(string path) => Host.resources.TryGetValue(path, out var l) ? l.FirstOrDefault() : null;
        public static Object Load(string path, Type systemTypeInstance) =>
            Host.resources.TryGetValue(path, out var l) ? l.FirstOrDefault(o => Matches(o, systemTypeInstance)) : null;
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        /// Everything registered in the folder (and below it).
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static Object[] LoadAll(string path, Type type)
        {
            string prefix = path.TrimEnd('/') + "/";
            return Host.resources.Where(kv => kv.Key == path || kv.Key.StartsWith(prefix) || path == "")
                .OrderBy(kv => kv.Key, StringComparer.Ordinal)
                .SelectMany(kv => kv.Value).Where(o => Matches(o, type)).ToArray();
        }
        static bool Matches(Object o, Type t) => t.IsInstanceOfType(o) || (o is GameObject g && g.GetComponent(t) != null);
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        /// The file the values are written to on Save and read from at each start.
        public static string FilePath = Path.Combine(Path.GetTempPath(), "game-playerprefs.txt");
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out var v) ? (v is float f ? f : v is int i ? i : defaultValue) : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void Save()
        {
            var lines = values.Select(kv => (kv.Value is int ? "i" : "f") + "\t" + Escape(kv.Key) + "\t" +
                (kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString()));
            File.WriteAllLines(FilePath, lines);
        }
        /// Reads the saved values back (the start of the program).
        internal static void Load()
        {
            values.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                string key = Unescape(p[1]), v = p[2];
                values[key] = p[0] == "i" ? int.Parse(v) : (object)float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        /// Forgets every value, in memory and in the file.
        public static void Clear() { values.Clear(); if (File.Exists(FilePath)) File.Delete(FilePath); }
        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
        static string Unescape(string s) => s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");
    }

    public static class Debug
    {
        public static void Log(object message) => Write(message?.ToString() ?? "Null");
        public static void LogError(object message) => Write("Error: " + message);
        /// <summary>
        /// Draws nothing; in Unity the ray is drawn in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        static void Write(string line)
        {
            Host.Log.Add(line);
            if (Host.Echo) Console.WriteLine(line);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 960 and writable here, while Unity's Screen.width is a read-only value that
        /// follows the current window or display.
        /// </summary>
        public static int width = 960;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
