// A plain stand-in for the Unity engine (see README): physics, camera, renderers, animation, audio and
// resources, storing their values and computing positions and overlaps; nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }
    public enum RigidbodyConstraints2D { None, FreezeRotation }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1, angularVelocity, inertia = 1;
        public bool isKinematic;
        public RigidbodyConstraints2D constraints;

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force) =>
            angularVelocity += torque / inertia * (mode == ForceMode2D.Impulse ? 1 : Time.fixedDeltaTime) * 180 / Mathf.PI;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        static int nextId;
        [NonSerialized] internal int id = ++nextId;

        internal Vector2 center => transform.TransformPoint(offset);
        internal virtual float worldRadius => 0;
        internal virtual Vector2 worldHalf => Vector2.zero;
        public Bounds bounds => new Bounds(center, new Vector3(2 * (worldHalf.x + worldRadius), 2 * (worldHalf.y + worldRadius)));
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float worldRadius => radius * Mathf.Max(Mathf.Abs(transform.lossyScale.x), Mathf.Abs(transform.lossyScale.y));
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 worldHalf => new Vector2(Mathf.Abs(size.x * transform.lossyScale.x), Mathf.Abs(size.y * transform.lossyScale.y)) / 2;
    }

    public class Collision2D
    {
        public Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;
        internal Collision2D(Collider2D collider) { this.collider = collider; }
    }

    public static class LayerMask
    {
        internal static readonly Dictionary<string, int> layers = new Dictionary<string, int>();
        public static int NameToLayer(string layerName) => layers.TryGetValue(layerName, out int layer) ? layer : -1;
    }

    public static class Physics2D
    {
        internal static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        internal static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();

        static (Collider2D, Collider2D) Pair(Collider2D a, Collider2D b) => a.id < b.id ? (a, b) : (b, a);

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            if (ignore) ignored.Add(Pair(collider1, collider2));
            else ignored.Remove(Pair(collider1, collider2));
        }

        static bool Overlap(Vector2 ca, float ra, Vector2 ha, Vector2 cb, float rb, Vector2 hb)
        {
            // Each shape is a circle (radius) or a box (half size); the engine's boxes turn, these stay axis-aligned.
            Vector2 d = cb - ca, h = ha + hb;
            if (ra == 0 && rb == 0) return Mathf.Abs(d.x) < h.x && Mathf.Abs(d.y) < h.y;
            Vector2 nearest = new Vector2(Mathf.Clamp(d.x, -h.x, h.x), Mathf.Clamp(d.y, -h.y, h.y));
            return (d - nearest).magnitude < ra + rb;
        }

        static bool Overlap(Collider2D a, Collider2D b) => Overlap(a.center, a.worldRadius, a.worldHalf, b.center, b.worldRadius, b.worldHalf);

        static List<Collider2D> Live() => Engine.objects.Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.isEnabled && !c.destroyed).ToList();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) =>
            Live().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && Overlap(point, radius, Vector2.zero, c.center, c.worldRadius, c.worldHalf)).ToArray();

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) => OverlapCircleAll(point, radius, layerMask).FirstOrDefault();

        internal static void Step(float dt)
        {
            foreach (Rigidbody2D rb in Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody2D>()).ToList())
            {
                if (!rb.isKinematic) rb.velocity += Vector2.up * (-9.81f * rb.gravityScale * dt);
                rb.transform.position += (Vector3)(rb.velocity * dt);
                // Rotation is applied even when constraints is FreezeRotation, unlike Unity, which
                // then keeps the body from turning.
                if (rb.angularVelocity != 0) rb.transform.Rotate(0, 0, rb.angularVelocity * dt);
            }

            // Sweep along x, then compare the pairs that overlap now with those of the last step.
            var live = Live().Select(c => (collider: c, bounds: c.bounds)).OrderBy(c => c.bounds.min.x).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count && live[j].bounds.min.x <= live[i].bounds.max.x; j++)
                {
                    Collider2D a = live[i].collider, b = live[j].collider;
                    if (Overlap(a, b) && !ignored.Contains(Pair(a, b))) now.Add(Pair(a, b));
                }
            var liveSet = live.Select(c => c.collider).ToHashSet();
            var entered = now.Where(p => !contacts.Contains(p)).ToList();
            var exited = contacts.Where(p => !now.Contains(p) && liveSet.Contains(p.Item1) && liveSet.Contains(p.Item2)).ToList();
            contacts = now;
            // Contacts are reported even when neither collider has a Rigidbody2D, and no Stay or
            // collision-exit messages are ever sent, unlike Unity.
            foreach (var (a, b) in entered)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Engine.Send(a.gameObject, "OnTriggerEnter2D", b);
                    Engine.Send(b.gameObject, "OnTriggerEnter2D", a);
                }
                else
                {
                    Engine.Send(a.gameObject, "OnCollisionEnter2D", new Collision2D(b));
                    Engine.Send(b.gameObject, "OnCollisionEnter2D", new Collision2D(a));
                }
            }
            foreach (var (a, b) in exited.Where(p => p.Item1.isTrigger || p.Item2.isTrigger))
            {
                Engine.Send(a.gameObject, "OnTriggerExit2D", b);
                Engine.Send(b.gameObject, "OnTriggerExit2D", a);
            }
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main => Engine.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.isEnabled);

        public float aspect => Screen.width * rect.width / (Screen.height * rect.height);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float vx = (position.x - rect.x * Screen.width) / (rect.width * Screen.width);
            float vy = (position.y - rect.y * Screen.height) / (rect.height * Screen.height);
            Vector3 p = transform.position;
            return new Vector3(p.x + (2 * vx - 1) * orthographicSize * aspect, p.y + (2 * vy - 1) * orthographicSize, p.z + position.z);
        }
    }

    public class Material : Object
    {
        internal string[] properties;
        internal readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        internal Material(string name, string[] properties) { this.name = name; this.properties = properties; }
        public Material(Material source) : this(source.name, source.properties) { }

        public bool HasProperty(string propertyName) => properties.Contains(propertyName);
        public void SetFloat(string propertyName, float value) => floats[propertyName] = value;
        public float GetFloat(string propertyName) => floats.TryGetValue(propertyName, out float v) ? v : 0;
    }

    public class Renderer : Behaviour
    {
        public Material sharedMaterial;
        [NonSerialized] Material instance;

        // Reading material makes this renderer's own copy, as in the engine.
        public Material material => instance ??= sharedMaterial == null ? null : new Material(sharedMaterial);
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Vector2 size = Vector2.one;

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y)));
            }
        }
    }

    public class LineRenderer : Renderer
    {
        public float startWidth = 1, endWidth = 1;
        public Color startColor = Color.white, endColor = Color.white;
        public Vector3[] positions = new Vector3[0];

        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public void SetPositions(Vector3[] newPositions) => positions = (Vector3[])newPositions.Clone();
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class RuntimeAnimatorController : Object
    {
        internal RuntimeAnimatorController(string name) { this.name = name; }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1;
        [NonSerialized] Dictionary<string, object> parameters;
        [NonSerialized] internal string state;

        Dictionary<string, object> Parameters => parameters ??= new Dictionary<string, object>();
        public void SetInteger(string name, int value) => Parameters[name] = value;
        public void SetBool(string name, bool value) => Parameters[name] = value;
        /// <summary>
        /// A trigger stays true once set and is never consumed, unlike Unity, which resets it when
        /// a transition uses it.
        /// </summary>
        public void SetTrigger(string name) => Parameters[name] = true;
        public int GetInteger(string name) => Parameters.TryGetValue(name, out object v) ? (int)v : 0;
        public bool GetBool(string name) => Parameters.TryGetValue(name, out object v) && (bool)v;
        /// <summary>
        /// Only the state name is kept; layer and normalizedTime are ignored, unlike Unity, which
        /// starts the state at that time on that layer.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) => state = stateName;
    }

    public class AudioClip : Object
    {
        public float length { get; }
        internal AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, playOnAwake = true;
        public float time, volume = 1, spatialBlend;
        [NonSerialized] bool playing;
        [NonSerialized] internal List<AudioClip> oneShots = new List<AudioClip>();

        public bool isPlaying => playing;
        public void Play() => playing = clip != null;
        public void Stop() { playing = false; time = 0; }
        public void PlayOneShot(AudioClip oneShot) => oneShots.Add(oneShot);

        // A non-looping clip stops once its length has played; a looping one wraps.
        internal void Advance(float dt)
        {
            if (!playing) return;
            time += dt;
            if (time < clip.length) return;
            if (loop) time %= clip.length;
            else Stop();
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        // Text assets are read from the Resources folder shipped beside the build output.
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            // Any T other than TextAsset gives null here, unlike Unity, which also loads sprites,
            // audio clips and other assets from Resources.
            return typeof(T) == typeof(TextAsset) && File.Exists(file) ? (T)(Object)new TextAsset(File.ReadAllText(file)) { name = path } : null;
        }

        public static Object[] FindObjectsOfTypeAll(Type type) =>
            Engine.objects.Cast<Object>().Concat(Engine.objects.SelectMany(g => g.components)).Where(type.IsInstanceOfType).ToArray();

        public static T[] FindObjectsOfTypeAll<T>() where T : Object => FindObjectsOfTypeAll(typeof(T)).Cast<T>().ToArray();
    }
}
