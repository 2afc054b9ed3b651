// Stand-in for UnityEngine's static services: Time (scaled by timeScale), Input (taps, touches and
// keys that the host sets for one frame), Screen (a fixed 1280x800), PlayerPrefs (kept in a text
// file), Resources (assets the host registers; LoadAll in the order of their paths, a sheet's
// sprites by name), Debug, Application (LoadLevel at the end of the frame), Handheld, and the
// inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            deltaTime = dt * timeScale;
            time += deltaTime;
            frameCount++;
        }
        internal static void Reset()
        {
            deltaTime = time = 0;
            timeScale = 1;
            frameCount = 0;
        }
    }

    public enum KeyCode { None, Escape, Space, Return, Mouse0 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static Touch[] touches_ = new Touch[0];
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        public static Touch[] touches => touches_.ToArray();
        public static int touchCount => touches_.Length;
        public static Touch GetTouch(int index) => touches_[index];
        public static bool GetMouseButtonDown(int button) => button == 0 && down.Contains(KeyCode.Mouse0);
        public static bool GetMouseButtonUp(int button) => button == 0 && up.Contains(KeyCode.Mouse0);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        /// <summary>Host side: the touches, presses and releases of the next frame.</summary>
        public static void Set(Touch[] touches, KeyCode[] pressed, KeyCode[] released)
        {
            touches_ = touches ?? new Touch[0];
            foreach (var k in pressed ?? new KeyCode[0]) down.Add(k);
            foreach (var k in released ?? new KeyCode[0]) up.Add(k);
        }
        internal static void Clear()
        {
            touches_ = new Touch[0];
            down.Clear();
            up.Clear();
        }
    }

    public static class Screen
    {
        public static int width => 1280;
        public static int height => 800;
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        /// <summary>The file the preferences live in; null keeps them in memory only.</summary>
        public static string FilePath = "PlayerPrefs.txt";

        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => values.ContainsKey(key);

        public static void Save()
        {
            if (FilePath == null) return;
            File.WriteAllLines(FilePath, values.Select(kv => kv.Key + "\t" + Type(kv.Value) + "\t" +
                Convert.ToString(kv.Value, CultureInfo.InvariantCulture).Replace("\\", "\\\\").Replace("\n", "\\n")));
        }

        /// <summary>Host side: reads the file again, as the player does at start.</summary>
        public static void Load()
        {
            values.Clear();
            if (FilePath == null || !File.Exists(FilePath)) return;
            foreach (var line in File.ReadAllLines(FilePath))
            {
                string[] p = line.Split('\t');
                if (p.Length < 3) continue;
                string v = p[2].Replace("\\n", "\n").Replace("\\\\", "\\");
                values[p[0]] = p[1] == "int" ? int.Parse(v, CultureInfo.InvariantCulture)
                             : p[1] == "float" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
            }
        }

        static string Type(object v) => v is int ? "int" : v is float ? "float" : "string";
    }

    public static class Resources
    {
        internal static readonly List<(string path, Object asset)> assets = new List<(string, Object)>();

        /// <summary>Host side: puts an asset at a path under Resources (a sprite sheet puts several).</summary>
        public static void Add(string path, Object asset) => assets.Add((path.TrimEnd('/'), asset));

        public static Object Load(string path, Type type) =>
            assets.Where(a => a.path == path && type.IsInstanceOfType(a.asset)).Select(a => a.asset).FirstOrDefault();

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string p = path.TrimEnd('/');
            return assets.Where(a => (a.path == p || a.path.StartsWith(p + "/")) && a.asset is T)
                .OrderBy(a => a.path, StringComparer.Ordinal).ThenBy(a => a.asset.name, StringComparer.Ordinal)
                .Select(a => (T)a.asset).ToArray();
        }

        /// <summary>
        /// Frees nothing and returns nothing, unlike Unity, which unloads unreferenced assets and
        /// returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public static class Debug
    {
        public static void Log(object message) => Write(Convert.ToString(message, CultureInfo.InvariantCulture));
        public static void LogError(object message) => Write("Error: " + Convert.ToString(message, CultureInfo.InvariantCulture));
        public static void LogException(Exception e) => Write("Exception: " + e.GetType().Name + ": " + e.Message + " at " + e.StackTrace?.Split('\n')[0].Trim());
        /// <summary>
        /// Draws nothing, unlike Unity, which shows the line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

        static void Write(string text)
        {
            Engine.Log.Add(text);
            Engine.Output?.Invoke(text);
        }
    }

    public static class Application
    {
        public static void LoadLevel(string name) => Engine.pendingScene = name;
        /// <summary>
        /// Only logs, unlike Unity, which closes the running player.
        /// </summary>
        public static void Quit() => Debug.Log("Application.Quit");
        /// <summary>
        /// Only logs, unlike Unity, which opens the URL in the browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);
    }

    public static class Handheld
    {
        /// <summary>
        /// Only logs, unlike Unity, which vibrates the device.
        /// </summary>
        public static void Vibrate() => Debug.Log("Handheld.Vibrate");
    }
}
