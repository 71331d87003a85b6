// Stand-in for Unity's Time, Random, Input, PlayerPrefs, Debug, Screen and LayerMask (engine not available here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// PlayerPrefs lives in a JSON file at Host.PlayerPrefsPath, read on first access and written
    /// only by Save, with no float values; Debug messages go to Host.Log, and every kind but plain
    /// Log is also echoed to standard error.
    /// </summary>
    public static class Time
    {
        internal const float FixedStep = 0.02f;
        internal static bool inFixed;
        internal static float frameDelta;
        // Clocks kept in double so that frame steps add up exactly enough for timers.
        internal static double now, realNow;
        public static float time => (float)now;
        public static float deltaTime => inFixed ? FixedStep : frameDelta;
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup => (float)realNow;
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; internal set; }
    }

    public static class Random
    {
        static int s_seed;
        static System.Random s_rng = new System.Random(0);

        public static int seed { get => s_seed; set { s_seed = value; s_rng = new System.Random(value); } }
        public static float value => (float)(s_rng.Next(0x1000001) / (double)0x1000000);
        public static float Range(float min, float max) => min + (max - min) * value;
        public static int Range(int min, int max) => min < max ? s_rng.Next(min, max) : min;
        public static float RandomRange(float min, float max) => Range(min, max);
    }

    public enum KeyCode { None = 0, Escape = 27, UpArrow = 273 }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();
        internal static bool down, up, nextDown, nextUp;

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// Only the left button is tracked; Unity also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool multiTouchEnabled { get; set; } = true;

        internal static void NextFrame()
        {
            keys.Clear(); keys.UnionWith(nextKeys); nextKeys.Clear();
            down = nextDown; up = nextUp; nextDown = nextUp = false;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_data;

        static Dictionary<string, object> Data
        {
            get
            {
                if (s_data != null) return s_data;
                s_data = new Dictionary<string, object>();
                if (File.Exists(Host.PlayerPrefsPath))
                    foreach (var p in JsonDocument.Parse(File.ReadAllText(Host.PlayerPrefsPath)).RootElement.EnumerateObject())
                        s_data[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : p.Value.GetString();
                return s_data;
            }
        }

        internal static void Clear() => s_data = new Dictionary<string, object>();
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static int GetInt(string key) => Data.TryGetValue(key, out var v) && v is int i ? i : 0;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Data[key] = value;
        public static void SetString(string key, string value) => Data[key] = value;
        public static void DeleteAll() => Data.Clear();
        public static void Save() => File.WriteAllText(Host.PlayerPrefsPath, JsonSerializer.Serialize(Data));
    }

    public static class Debug
    {
        public static void Log(object message) => Write("Log", message);
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogError(object message) => Write("Error", message);
        public static void LogException(Exception exception) => Write("Exception", exception);

        static void Write(string kind, object message)
        {
            string line = kind + ": " + message;
            Host.Log.Add(line);
            if (kind != "Log") Console.Error.WriteLine(line);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size; Unity reports the real screen or window.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public struct LayerMask
    {
        static readonly string[] s_layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "GamePlay" };
        public static int NameToLayer(string layerName) => Array.IndexOf(s_layers, layerName);
    }
}
