// Stand-in for the Unity engine's platform classes: Application (the Android player), Time, Input
// (fed by the host), Screen, SystemInfo, Debug, PlayerPrefs (kept in a file under
// persistentDataPath) and Resources (read from the game's own src/Resources folder).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath { get; internal set; }
        public static int loadedLevel { get; internal set; }
        /// <summary>
        /// Fixed to a mobile player outside the editor; Unity reports the platform the game
        /// actually runs on.
        /// </summary>
        public static bool isMobilePlatform { get { return true; } }
        public static bool isEditor { get { return false; } }

        public static void LoadLevel(int index) { Engine.RequestLoad(index); }

        /// <summary>
        /// Only sets a flag and records an event; Unity's Quit closes the player.
        /// </summary>
        public static void Quit()
        {
            Engine.QuitRequested = true;
            Engine.Events.Add("Application.Quit()");
        }

        /// <summary>
        /// Records the URL as an event instead of opening it, as Unity does.
        /// </summary>
        public static void OpenURL(string url) { Engine.Events.Add("Application.OpenURL(" + url + ")"); }
    }

    public static class Time
    {
        public static float deltaTime { get { return Engine.FrameTime; } }
        public static float time { get { return (float)Engine.Now; } }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None = 0, Escape = 27 }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    /// <summary>Touches and keys last for the one frame the host feeds them to.</summary>
    public static class Input
    {
        static readonly List<Touch> touches = new List<Touch>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static void Feed(params Touch[] frameTouches) { touches.Clear(); touches.AddRange(frameTouches); }
        public static void PressKey(KeyCode key) { keys.Add(key); }
        internal static void Clear() { touches.Clear(); keys.Clear(); }

        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        /// <summary>
        /// Mouse buttons here always read as up; Unity reports the real button state.
        /// </summary>
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        /// <summary>
        /// Axes always read 0 and the name is ignored; Unity reports input on defined axes and
        /// throws for an undefined name.
        /// </summary>
        public static float GetAxis(string axisName) { return 0f; }
        public static float GetAxisRaw(string axisName) { return 0f; }
    }

    public static class Screen
    {
        /// <summary>0, as the engine reports when the density is unknown.</summary>
        public static float dpi { get { return 0f; } }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = System.Security.Cryptography.SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }

    /// <summary>Messages and warnings are dropped; errors are printed and kept.</summary>
    public static class Debug
    {
        public static void Log(object message) { }
        public static void LogWarning(object message) { }
        /// <summary>Each distinct error is printed once; all are kept in Engine.Errors.</summary>
        public static void LogError(object message)
        {
            string text = Convert.ToString(message);
            if (!Engine.Errors.Contains(text)) Console.Error.WriteLine("Error: " + text);
            Engine.Errors.Add(text);
        }
        public static void LogException(Exception exception)
        {
            string at = (exception.StackTrace ?? "").Split('\n')[0].Trim();
            LogError(exception.GetType().Name + ": " + exception.Message + " " + at);
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        internal static void Load()
        {
            values.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                string text = Unescape(p[2]);
                values[Unescape(p[1])] = p[0] == "i" ? int.Parse(text, CultureInfo.InvariantCulture)
                    : p[0] == "f" ? (object)float.Parse(text, CultureInfo.InvariantCulture) : text;
            }
        }

        static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, values.Select(kv =>
                (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Escape(kv.Key) + "\t"
                + Escape(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c);
            }
            return sb.ToString();
        }

        static T Get<T>(string key, T defaultValue)
        {
            object v;
            return values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        /// <summary>
        /// Each Set rewrites the whole file at once; Unity keeps changes in memory until
        /// PlayerPrefs.Save runs or the player quits.
        /// </summary>
        static void Set(string key, object value) { values[key] = value; Save(); }

        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
    }

    /// <summary>.xml and .txt files as TextAssets named without their extension, images as Textures.</summary>
    public static class Resources
    {
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly string[] images = { ".png", ".jpg" };

        static Object LoadFile(string file)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant(), name = Path.GetFileNameWithoutExtension(file);
            if (images.Contains(ext)) return new Texture { name = name };
            return new TextAsset { name = name, text = File.ReadAllText(file) };
        }

        static IEnumerable<string> Files(string folder)
        {
            return Directory.Exists(folder) ? Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal) : new string[0];
        }

        public static Object Load(string path)
        {
            string full = Path.Combine(Folder, path);
            string file = Files(Path.GetDirectoryName(full)).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full));
            return file == null ? null : LoadFile(file);
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return Files(Path.Combine(Folder, path)).Select(LoadFile).OfType<T>().ToArray();
        }
    }
}
