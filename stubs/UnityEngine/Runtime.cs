// Stand-in for the Unity engine, written for this project: time, input, logging, application and screen facts,
// PlayerPrefs saved to a file, and scene management handed to the host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get { return EngineHost.FrameTime; } }
        public static int frameCount { get; internal set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static bool s_heldNext, s_held, s_heldBefore;
        /// <summary>
        /// The mouse always counts as present here, and touchCount is always 0. In Unity both
        /// depend on the device.
        /// </summary>
        public static bool mousePresent { get { return true; } }
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Only the left button, 0, is ever held here; buttons 1 and 2 always read false.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && s_held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_held && !s_heldBefore; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !s_held && s_heldBefore; }
        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
        internal static void NextFrame()
        {
            s_heldBefore = s_held;
            s_held = s_heldNext;
        }
    }

    public interface ILogger { bool logEnabled { get; set; } }
    class Logger : ILogger { public bool logEnabled { get; set; } = true; }

    public static class Debug
    {
        public static ILogger unityLogger { get; } = new Logger();
        static void Write(string kind, object message)
        {
            if (unityLogger.logEnabled && EngineHost.PrintLogs) EngineHost.Output.WriteLine(kind + message);
        }
        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian,
        Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish,
        Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        /// <summary>
        /// Always a Linux player here, whatever the host runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static int targetFrameRate { get; set; } = -1;
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "Assets", "StreamingAssets"); } }
        public static string persistentDataPath
        {
            get
            {
                string path = Path.GetFullPath(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? "PersistentData");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo c = CultureInfo.CurrentUICulture;
                if (c.TwoLetterISOLanguageName == "zh")
                    return c.Name.Contains("Hant") || c.Name.EndsWith("TW") || c.Name.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                foreach (SystemLanguage l in Enum.GetValues(typeof(SystemLanguage)))
                    if (l.ToString() == c.EnglishName.Split(' ')[0]) return l;
                return SystemLanguage.Unknown;
            }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 720 by 1280 screen, where Unity reports the real window size.
        /// </summary>
        public static int width { get; } = 720;
        public static int height { get; } = 1280;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> s_ints;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
        static Dictionary<string, int> Ints()
        {
            if (s_ints != null) return s_ints;
            s_ints = new Dictionary<string, int>();
            if (File.Exists(FilePath))
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    int tab = line.LastIndexOf('\t');
                    if (tab > 0) s_ints[line.Substring(0, tab)] = int.Parse(line.Substring(tab + 1), CultureInfo.InvariantCulture);
                }
            return s_ints;
        }
        public static bool HasKey(string key) { return Ints().ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { return Ints().TryGetValue(key, out int v) ? v : defaultValue; }
        /// <summary>
        /// Each SetInt rewrites the whole file at once. Unity writes prefs to disk only on quit or
        /// on PlayerPrefs.Save.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Ints()[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> e in s_ints) lines.Add(e.Key + "\t" + e.Value.ToString(CultureInfo.InvariantCulture));
            File.WriteAllLines(FilePath, lines);
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal SceneManagement.LoadSceneMode m_mode;
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal Scene(string name, int buildIndex, int handle) { this.name = name; this.buildIndex = buildIndex; this.handle = handle; }
        public string name { get; }
        public int buildIndex { get; }
        internal int handle { get; }
        public bool IsValid() { return handle != 0; }
    }

    public static class SceneManager
    {
        public static int sceneCount { get { return Engine.Scenes().Count; } }
        public static Scene GetActiveScene() { return Engine.s_active; }
        public static Scene GetSceneAt(int index) { return Engine.Scenes()[index]; }
        public static bool SetActiveScene(Scene scene)
        {
            if (!Engine.Scenes().Contains(scene)) return false;
            Engine.s_active = scene;
            return true;
        }
        public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Engine.RequestLoad(sceneName, mode); }
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) { return Engine.Unload(sceneBuildIndex); }
    }
}
