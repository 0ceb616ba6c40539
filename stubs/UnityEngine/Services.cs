// A plain stand-in for the Unity engine (see README): time, input, screen, application, saved preferences,
// the log and scene management, with the values the host sets through Host.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; internal set; } = 0.02f;
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        internal static readonly List<Touch> touches = new List<Touch>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>();
        internal static bool mouseDown;

        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
        public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        /// <summary>
        /// Only button 0 can report a press in this stub, whereas Unity also reports the right and
        /// middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

        // A press is down for one frame only.
        internal static void EndFrame()
        {
            down.Clear();
            mouseDown = false;
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
        /// <summary>
        /// Here the size is always the stub's window size at a fixed 60 Hz, while Unity reports the
        /// display's actual mode.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer, WebGLPlayer }
    public enum SystemLanguage { English, French, German, Spanish }

    public static class Application
    {
        internal static readonly List<string> urls = new List<string>(), evals = new List<string>();
        internal static bool quitAsked;

        public static int targetFrameRate { get; set; } = -1;
        public static RuntimePlatform platform { get; internal set; }
        public static SystemLanguage systemLanguage { get; internal set; }
        /// <summary>
        /// In this stub Quit only sets a flag, and OpenURL and ExternalEval only record their
        /// arguments. Unity closes the player, opens the address, and runs the script in the page.
        /// </summary>
        public static void Quit() => quitAsked = true;
        public static void OpenURL(string url) => urls.Add(url);
        public static void ExternalEval(string script) => evals.Add(script);
    }

    // Kept in memory; Save writes the file whose path the host set, and the next start reads it back.
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> values = new Dictionary<string, string>();
        internal static string path;

        internal static void Open(string file)
        {
            path = file;
            values = file != null && File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
        }

        static string Get(string key, char type) => values.TryGetValue(key, out string v) && v[0] == type ? v.Substring(1) : null;

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) => values.Remove(key);
        public static void SetInt(string key, int value) => values[key] = "i" + value.ToString(CultureInfo.InvariantCulture);
        public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i') is string v ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static void SetString(string key, string value) => values[key] = "s" + value;
        public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;

        public static void Save()
        {
            if (path != null) File.WriteAllText(path, JsonSerializer.Serialize(values));
        }
    }

    public static class Debug
    {
        internal static readonly List<string> log = new List<string>();

        public static void Log(object message) => log.Add("Log: " + message);
        public static void LogWarning(object message) => log.Add("Warning: " + message);

        public static void LogError(object message)
        {
            log.Add("Error: " + message);
            Console.Error.WriteLine("Error: " + message);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    // Loads by name or build index from the host's list at the end of the frame.
    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.scenes[Engine.activeScene].name, buildIndex = Engine.activeScene };
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;
        public static void LoadScene(string sceneName) => LoadScene(Engine.scenes.FindIndex(s => s.name == sceneName));
    }
}
