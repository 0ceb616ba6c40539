// A plain stand-in for the Unity engine (see README): the host's side, which the real engine keeps inside
// itself. Only example/ and tests/ call it: register scenes, run frames, reset the world, set serialized
// fields, deliver input, and read what the game asked of the platform.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // The scenes of the build, in build order: each builds its objects; Awake follows once it is built.
        public static void Scenes(params (string name, Action build)[] scenes)
        {
            Engine.scenes.Clear();
            Engine.scenes.AddRange(scenes);
        }

        public static void Load(int index) => Engine.LoadScene(index);
        public static void Load(string name) => Engine.LoadScene(Engine.scenes.FindIndex(s => s.name == name));
        public static string ActiveScene => Engine.activeScene < 0 ? null : Engine.scenes[Engine.activeScene].name;

        public static void Frame(float seconds = 1 / 60f) => Engine.Frame(seconds);

        public static void Run(float seconds, float frame = 1 / 60f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += frame) Engine.Frame(frame);
        }

        // Everything back to a new start: no objects, timers, input, preferences or log; time at 0, seed 1.
        public static void Reset()
        {
            Engine.Unload();
            Engine.activeScene = -1;
            Time.time = 0;
            Time.timeScale = 1;
            Random.rng = new System.Random(1);
            Input.touches.Clear();
            Input.axes.Clear();
            Input.held.Clear();
            Input.down.Clear();
            Application.urls.Clear();
            Application.evals.Clear();
            Application.quitAsked = false;
            Application.platform = RuntimePlatform.LinuxPlayer;
            Application.systemLanguage = SystemLanguage.English;
            Screen.width = 1280;
            Screen.height = 720;
            PlayerPrefs.Open(null);
            Physics2D.ignored.Clear();
            LayerMask.layers.Clear();
            Debug.log.Clear();
        }

        // The engine's deserializer: sets a field by name, private ones and those of base classes too.
        public static T Set<T>(T target, string field, object value)
        {
            Field(target.GetType(), field).SetValue(target, value);
            return target;
        }

        public static object Get(object target, string field) => Field(target.GetType(), field).GetValue(target);

        static FieldInfo Field(Type type, string name) =>
            type.GetField(name, Fields) ?? Field(type.BaseType ?? throw new MissingFieldException(name), name);

        // Marks a root whose children are the scene's prefab assets, not objects of the scene.
        public static void Prefabs(GameObject root) => root.asset = true;

        public static GameObject Object(string name, GameObject parent = null, bool active = true, string tag = "Untagged", string layer = null)
        {
            var g = new GameObject(name) { tag = tag, active = active };
            if (layer != null) g.layer = LayerMask.NameToLayer(layer);
            if (parent == null) return g;
            g.transform.parent = parent.transform;
            g.transform.localPosition = Vector3.zero;
            g.transform.localRotation = Quaternion.identity;
            g.transform.localScale = Vector3.one;
            return g;
        }

        public static AudioClip Clip(string name, float length) => new AudioClip(name, length);
        public static RuntimeAnimatorController Controller(string name) => new RuntimeAnimatorController(name);
        public static Material Material(string name, params string[] properties) => new Material(name, properties);
        public static List<AudioClip> OneShots(AudioSource source) => source.oneShots;

        public static void Layers(params string[] names)
        {
            for (int i = 0; i < names.Length; i++) LayerMask.layers[names[i]] = i;
        }

        public static void Prefs(string file) => PlayerPrefs.Open(file);

        public static List<Vector2> Touches { set { Input.touches.Clear(); Input.touches.AddRange(value.Select(p => new Touch { position = p })); } }
        public static void Axis(string name, float value) => Input.axes[name] = value;

        public static void Press(string button)
        {
            Input.down.Add(button);
            Input.held.Add(button);
        }

        public static void Release(string button) => Input.held.Remove(button);
        public static void Mouse(Vector3 position, bool click = false) { Input.mousePosition = position; Input.mouseDown = click; }

        public static void ScreenSize(int width, int height) { Screen.width = width; Screen.height = height; }
        public static RuntimePlatform Platform { set => Application.platform = value; }
        public static SystemLanguage Language { set => Application.systemLanguage = value; }

        public static IReadOnlyList<string> Urls => Application.urls;
        public static IReadOnlyList<string> Evals => Application.evals;
        public static bool QuitAsked => Application.quitAsked;
        public static IEnumerable<string> Errors => Debug.log.Where(l => l.StartsWith("Error"));
        public static IReadOnlyList<string> Log => Debug.log;
    }
}
