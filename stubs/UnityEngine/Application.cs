// Stand-in for Unity's Application, Screen, Time, Debug, LayerMask, PlayerPrefs and the Android Java bridge.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum SystemLanguage { ChineseSimplified, ChineseTraditional, English, French, German, Japanese, Korean, Vietnamese, Unknown }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        public static RuntimePlatform platform { get { return EngineHost.Platform; } }
        public static string dataPath { get { return EngineHost.DataPath; } }
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(EngineHost.PersistentDataPath); return EngineHost.PersistentDataPath; }
        }
        public static SystemLanguage systemLanguage { get { return EngineHost.Language; } }
        public static ThreadPriority backgroundLoadingPriority { get; set; }
        public static int targetFrameRate { get; set; }

        /// <summary>Only records that the player was asked to quit.</summary>
        public static void Quit() { EngineHost.QuitRequested = true; }

        /// <summary>
        /// The address is recorded and logged rather than opened in a browser as Unity does.
        /// </summary>
        public static void OpenURL(string url)
        {
            EngineHost.OpenedUrls.Add(url);
            Debug.Log("OpenURL: " + url);
        }

        internal static void Log(string condition, string stackTrace, LogType type)
        {
            Console.WriteLine(type == LogType.Log ? condition : type + ": " + condition);
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }

    public static class Screen
    {
        public static int width { get { return EngineHost.ScreenWidth; } }
        public static int height { get { return EngineHost.ScreenHeight; } }
        public static int sleepTimeout { get; set; }
    }

    public static class Time
    {
        /// <summary>
        /// This is fixed at one sixtieth of a second here, whereas Unity reports how long the last
        /// frame actually took.
        /// </summary>
        public static float deltaTime { get { return 1f / 60f; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Application.Log(message?.ToString() ?? "Null", string.Empty, LogType.Log); }
        public static void LogError(object message) { Application.Log(message?.ToString() ?? "Null", string.Empty, LogType.Error); }
        public static void LogException(Exception exception)
        {
            Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? string.Empty, LogType.Exception);
        }
    }

    public struct LayerMask
    {
        static Dictionary<string, int> s_layers;

        /// <summary>Unity's built-in layers and the project's `User Layer N: Name` lines; -1 for an unknown name.</summary>
        public static int NameToLayer(string layerName)
        {
            if (s_layers == null)
            {
                var layers = new Dictionary<string, int> { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 } };
                string file = Path.Combine(Application.dataPath, "ProjectSettings", "TagManager.asset");
                if (File.Exists(file))
                    foreach (string raw in File.ReadAllLines(file))
                    {
                        string line = raw.Trim();
                        int colon = line.IndexOf(':');
                        if (!line.StartsWith("User Layer ") || colon < 0) continue;
                        string name = line.Substring(colon + 1).Trim();
                        if (name.Length > 0 && int.TryParse(line.Substring(11, colon - 11), out int n)) layers[name] = n;
                    }
                s_layers = layers;
            }
            return s_layers.TryGetValue(layerName, out int layer) ? layer : -1;
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this dictionary and are lost when the process ends, unlike Unity's
        /// PlayerPrefs, which are saved to disk.
        /// </summary>
        static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();
        public static bool HasKey(string key) { return s_values.ContainsKey(key); }
        public static string GetString(string key) { return s_values.TryGetValue(key, out object v) && v is string s ? s : string.Empty; }
        public static void SetString(string key, string value) { s_values[key] = value; }
        public static void DeleteAll() { s_values.Clear(); }
    }

    /// <summary>The player's Java bridge: calls are recorded and logged.</summary>
    public class AndroidJavaObject
    {
        public static readonly List<string> Calls = new List<string>();
        readonly string m_name;
        public AndroidJavaObject(string className) { m_name = className; }

        public void Call(string methodName, params object[] args)
        {
            string call = m_name + "." + methodName + "(" + string.Join(", ", args) + ")";
            Calls.Add(call);
            Debug.Log("AndroidJavaObject: " + call);
        }

        public void Dispose() { }

        /// <summary>
        /// Only the field name is recorded and the Java field is never read, so any type other than
        /// AndroidJavaObject returns its default, whereas Unity returns the value of the static
        /// field.
        /// </summary>
        public T GetStatic<T>(string fieldName)
        {
            Calls.Add(m_name + "." + fieldName);
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(m_name + "." + fieldName) : default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
