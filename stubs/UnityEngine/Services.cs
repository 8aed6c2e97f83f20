// Stand-in for Unity's static services: Time, Input, Application, Resources, PlayerPrefs,
// Debug, Screen and SystemInfo. The host feeds Input and gives the data folder.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a game clock that advances once per frame, input that the host feeds in, fixed screen
    /// and system values, console logging that is also forwarded to logMessageReceived, text assets
    /// read from disk, and string prefs stored in a JSON file. NextFrame advances the clock.
    /// BeginFrame moves presses made through Set into the down set, and EndFrame clears that set.
    /// </summary>
    public static class Time
    {
        private static readonly Stopwatch clock = Stopwatch.StartNew();

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }

        internal static void NextFrame()
        {
            float now = realtimeSinceStartup;
            // As in Unity, one frame never advances the game clock by more than a third of a second.
            deltaTime = Mathf.Min(now - time, 1f / 3f);
            time += deltaTime;
            frameCount++;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow
    }

    public enum TouchPhase { Began }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public int fingerId { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Keys, buttons and axes as the host sets them; a press counts as "down" on the next frame only.</summary>
    public static class Input
    {
        private static readonly HashSet<string> held = new HashSet<string>();
        private static readonly HashSet<string> pressedNext = new HashSet<string>();
        private static readonly HashSet<string> pressed = new HashSet<string>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>Stand-in member: the host presses or releases a key (by KeyCode name) or a button.</summary>
        public static void Set(string keyOrButton, bool down)
        {
            if (down && held.Add(keyOrButton)) pressedNext.Add(keyOrButton);
            if (!down) held.Remove(keyOrButton);
        }

        /// <summary>Stand-in member: the host sets an axis; an axis never set reads 0.</summary>
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        internal static void BeginFrame()
        {
            pressed.Clear();
            pressed.UnionWith(pressedNext);
            pressedNext.Clear();
        }

        internal static void EndFrame() { pressed.Clear(); }

        internal static void Clear()
        {
            held.Clear();
            pressed.Clear();
            pressedNext.Clear();
            axes.Clear();
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key.ToString()); }

        public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key.ToString()); }

        public static bool GetButton(string buttonName) { return held.Contains(buttonName); }

        public static bool GetButtonDown(string buttonName) { return pressed.Contains(buttonName); }

        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out var v) ? v : 0f; }

        /// <summary>
        /// Always empty in this stub, unlike Unity, which returns the touches of the current frame.
        /// </summary>
        public static Touch[] touches { get { return new Touch[0]; } }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 in this stub, unlike Unity, which reports the actual screen or
        /// window size.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                var hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian,
        SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese,
        ChineseSimplified, ChineseTraditional, Unknown
    }

    public enum LogType { Error, Warning = 2, Log, Exception }

    public static class Application
    {
        private static string dataPath;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>The folder the host gives (--data DIR); created on first use.</summary>
        public static string persistentDataPath
        {
            get
            {
                dataPath = dataPath ?? Path.GetFullPath("save");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set
            {
                dataPath = Path.GetFullPath(value);
                PlayerPrefs.Unload();
            }
        }

        /// <summary>
        /// Always English in this stub, unlike Unity, which reports the operating system's
        /// language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        public static int loadedLevel { get; internal set; } = -1;

        public static string loadedLevelName { get; internal set; } = string.Empty;

        public static void LoadLevel(int index) { Engine.RequestLoad(index); }

        public static void LoadLevel(string name) { Engine.RequestLoad(name); }

        internal static void Log(string message, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(message, stackTrace, type);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(message);
            Application.Log(message?.ToString(), string.Empty, LogType.Log);
        }

        public static void LogWarning(object message)
        {
            Console.Out.WriteLine(message);
            Application.Log(message?.ToString(), string.Empty, LogType.Warning);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
            Application.Log(message?.ToString(), string.Empty, LogType.Error);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine(exception);
            Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace, LogType.Exception);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>
    /// TextAssets come from the Resources folders shipped beside the program (any extension);
    /// prefabs and other assets are the ones the host registered under their path.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

        /// <summary>Stand-in member: the folders searched for text assets.</summary>
        public static readonly List<string> Folders = new List<string> { Path.Combine(AppContext.BaseDirectory, "Resources") };

        /// <summary>Stand-in member: the host registers a prefab or asset under its Resources path.</summary>
        public static void Register(string path, Object asset) { registered[path] = asset; }

        internal static void Clear() { registered.Clear(); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (registered.TryGetValue(path, out var asset) && systemTypeInstance.IsInstanceOfType(asset)) return asset;
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            foreach (var folder in Folders)
            {
                var dir = Path.GetDirectoryName(Path.Combine(folder, path));
                if (!Directory.Exists(dir)) continue;
                var file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
                if (file != null) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            }
            return null;
        }

        /// <summary>
        /// Unloads nothing in this stub, unlike Unity, which frees assets that are no longer
        /// referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    /// <summary>Kept in a file in persistentDataPath, written on every change.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                return values;
            }
        }

        internal static void Unload() { values = null; }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out var v) ? v : defaultValue;
        }

        /// <summary>
        /// Each call writes the file at once, unlike Unity, which keeps changes in memory until
        /// Save is called or the application quits.
        /// </summary>
        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
    }
}
