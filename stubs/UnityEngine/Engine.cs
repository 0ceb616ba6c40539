// A plain stand-in for the Unity engine (see README): the engine's inner loop, lifecycle messages, serializer
// and scene loading, which the host drives through Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates the engine's inner loop: each Frame call runs pending Start calls, one FixedUpdate
    /// pass and physics step, Update, due Invoke timers, coroutine steps, LateUpdate, audio and due
    /// destroys. Around that loop, LoadScene builds and wakes a scene, Clone performs Instantiate,
    /// and Call reaches message methods by reflection.
    /// </summary>
    internal static class Engine
    {
        internal class Timer { public MonoBehaviour owner; public string method; public float due, repeat; }

        internal class Coroutine
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator routine;
            public float due;
            public Func<bool> until;
            public int frame;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Timer> invokes = new List<Timer>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object target, float due)> destroyQueue = new List<(Object, float)>();
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static int activeScene = -1, pendingScene = -1, frameCount;
        internal static bool building;

        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

        internal static void Attach(GameObject g, Component c)
        {
            c.owner = g;
            g.components.Add(c);
        }

        internal static IEnumerable<GameObject> Subtree(GameObject g) =>
            new[] { g }.Concat(g.transform.children.ToList().SelectMany(c => Subtree(c.gameObject)));

        internal static IEnumerable<Behaviour> Behaviours() =>
            objects.ToList().SelectMany(g => g.components.OfType<Behaviour>()).ToList();

        // Awake then OnEnable, once a component is first active in the hierarchy.
        internal static void Wake(Component c)
        {
            if (c is not Behaviour b || b.destroyed) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.isEnabled && !b.destroyed) Call(b, "OnEnable");
        }

        internal static void Awaken(GameObject root, ICollection<GameObject> wasActive)
        {
            if (building) return;
            foreach (GameObject g in Subtree(root).Where(g => g.activeInHierarchy && !wasActive.Contains(g)).ToList())
                foreach (Component c in g.components.ToList()) Wake(c);
        }

        static MethodInfo Find(Type type, string name, Type argType)
        {
            if (methods.TryGetValue((type, name, argType), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(Behaviour); t = t.BaseType)
            {
                var candidates = t.GetMethods(All).Where(m => m.Name == name).ToList();
                found = candidates.FirstOrDefault(m => argType != null && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsAssignableFrom(argType))
                    ?? candidates.FirstOrDefault(m => m.GetParameters().Length == 0);
            }
            return methods[(type, name, argType)] = found;
        }

        // Calls a message by name on a component, as the engine does: private methods too, with an
        // argument where one is given and a parameter fits. An exception is logged and the frame goes on.
        internal static bool Call(Component c, string name, object arg = null) => Call(c, name, arg, out _);

        static bool Call(Component c, string name, object arg, out object result)
        {
            result = null;
            MethodInfo m = Find(c.GetType(), name, arg?.GetType());
            if (m == null) return false;
            try
            {
                result = m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(c.GetType().Name + "." + name + ": " + e.InnerException);
            }
            return true;
        }

        internal static bool Send(GameObject g, string name, object arg)
        {
            bool received = false;
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList()) received |= Call(b, name, arg);
            return received;
        }

        internal static void StartCoroutine(MonoBehaviour owner, string name, object arg)
        {
            if (!Call(owner, name, arg, out object routine) || routine is not IEnumerator e) return;
            var co = new Coroutine { owner = owner, name = name, routine = e };
            if (Step(co)) coroutines.Add(co);
        }

        static bool Step(Coroutine co)
        {
            co.frame = frameCount;
            co.due = 0;
            co.until = null;
            try
            {
                if (!co.routine.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Debug.LogError(co.owner.GetType().Name + "." + co.name + ": " + e);
                return false;
            }
            // Only WaitForSeconds and WaitUntil are understood here, and any other yielded value
            // waits one frame. Unity instead runs a yielded IEnumerator as a nested coroutine and
            // honours WaitForEndOfFrame and WaitForFixedUpdate.
            if (co.routine.Current is WaitForSeconds w) co.due = Time.time + w.seconds;
            if (co.routine.Current is WaitUntil u) co.until = u.predicate;
            return true;
        }

        static bool Ready(Coroutine co) => co.frame < frameCount && Time.time >= co.due && (co.until == null || co.until());

        // The engine's serializer: public fields and [SerializeField] ones, never delegates or [NonSerialized].
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (fields.TryGetValue(type, out FieldInfo[] found)) return found;
            var list = new List<FieldInfo>();
            bool engineType = type.Assembly == typeof(Engine).Assembly;
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && t != typeof(MonoBehaviour)
                 && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                list.AddRange(t.GetFields(All).Where(f => !f.IsNotSerialized && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                    && (engineType || f.IsPublic || f.IsDefined(typeof(SerializeField)))));
            return fields[type] = list.ToArray();
        }

        static bool IsSerializableClass(Type t) => t.IsClass && t != typeof(string) && t.IsDefined(typeof(SerializableAttribute), false)
            && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);

        // Null fields become empty arrays, lists and strings and new [Serializable] instances, as the serializer leaves them.
        internal static void FillDefaults(object target)
        {
            if (target is Component && target.GetType().Assembly == typeof(Engine).Assembly) return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                Type t = f.FieldType;
                object value = f.GetValue(target);
                if (value == null)
                {
                    if (t == typeof(string)) value = "";
                    else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(t);
                    else if (IsSerializableClass(t)) FillDefaults(value = Activator.CreateInstance(t, true));
                    f.SetValue(target, value);
                }
                else if (value is Array a && IsSerializableClass(t.GetElementType()))
                {
                    for (int i = 0; i < a.Length; i++)
                        if (a.GetValue(i) == null) { object n = Activator.CreateInstance(t.GetElementType(), true); FillDefaults(n); a.SetValue(n, i); }
                }
            }
        }

        static object Copy(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out object mapped) ? mapped : o;
                case string or Delegate: return value is string ? value : null;
                case Array a:
                    Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map), i);
                    return copy;
                case IList l when value.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in l) list.Add(Copy(item, map));
                    return list;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || t.Assembly == typeof(Engine).Assembly || !(t.IsValueType || IsSerializableClass(t))) return value;
            object n = Activator.CreateInstance(t, true);
            foreach (FieldInfo f in SerializedFields(t)) f.SetValue(n, Copy(f.GetValue(value), map));
            return n;
        }

        // Instantiate: clones the hierarchy, maps references inside it to the clone, then wakes the clone.
        internal static Dictionary<object, object> Clone(GameObject source, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            GameObject root = CloneObject(source, null, map, pairs);
            root.name = source.name + "(Clone)";
            foreach (var (from, to) in pairs)
            {
                foreach (FieldInfo f in SerializedFields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map));
                if (from is Behaviour b) ((Behaviour)to).isEnabled = b.isEnabled;
            }
            root.transform.position = position;
            root.transform.rotation = rotation;
            Awaken(root, new GameObject[0]);
            return map;
        }

        static GameObject CloneObject(GameObject source, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes)
            { tag = source.tag, layer = source.layer, active = source.active };
            map[source] = g;
            map[source.transform] = g.transform;
            g.transform.parentTransform = parent;
            parent?.children.Add(g.transform);
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localRotation = source.transform.localRotation;
            g.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Where(c => c is not Transform))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(g, n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (Transform child in source.transform.children) CloneObject(child.gameObject, g.transform, map, pairs);
            return g;
        }

        /// <summary>
        /// Unlike Unity, no OnDisable or OnDestroy message reaches the destroyed behaviours; they
        /// are only flagged and taken out of the lists.
        /// </summary>
        static void DestroyNow(Object target)
        {
            if (target.destroyed) return;
            if (target is GameObject g)
            {
                g.transform.parentTransform?.children.Remove(g.transform);
                foreach (GameObject sub in Subtree(g).ToList())
                {
                    sub.destroyed = true;
                    sub.components.ForEach(c => c.destroyed = true);
                    objects.Remove(sub);
                }
            }
            else if (target is Component c)
            {
                c.destroyed = true;
                c.owner.components.Remove(c);
            }
        }

        internal static void Unload()
        {
            destroyQueue.Clear();
            invokes.Clear();
            coroutines.Clear();
            Physics2D.contacts.Clear();
            objects.ToList().ForEach(DestroyNow);
            pendingScene = -1;
        }

        internal static void LoadScene(int index)
        {
            Unload();
            activeScene = index;
            building = true;
            try { scenes[index].build(); }
            finally { building = false; }
            foreach (GameObject g in objects.Where(g => g.activeInHierarchy).ToList())
                foreach (Component c in g.components.ToList()) Wake(c);
        }

        internal static void Frame(float length)
        {
            frameCount++;
            Time.deltaTime = length * Time.timeScale;
            // fixedDeltaTime is overwritten with the frame length, and FixedUpdate plus the
            // physics step run exactly once per frame. Unity keeps a fixed timestep and may run
            // zero or several fixed steps in one frame.
            Time.fixedDeltaTime = length;
            Time.time += Time.deltaTime;
            var behaviours = Behaviours();
            bool Runs(Behaviour b) => !b.destroyed && b.isEnabled && b.started && b.owner.activeInHierarchy;

            foreach (Behaviour b in behaviours.Where(b => !b.started && b.awoken))
                if (!b.destroyed && b.isEnabled && b.owner.activeInHierarchy) { b.started = true; Call(b, "Start"); }
            if (Time.timeScale > 0)
            {
                foreach (Behaviour b in behaviours) if (Runs(b)) Call(b, "FixedUpdate");
                Physics2D.Step(length);
            }
            foreach (Behaviour b in behaviours) if (Runs(b)) Call(b, "Update");

            foreach (Timer t in invokes.OrderBy(t => t.due).ToList())
            {
                if (t.owner.destroyed) invokes.Remove(t);
                if (t.owner.destroyed || t.due > Time.time) continue;
                if (t.repeat > 0) t.due += t.repeat;
                else invokes.Remove(t);
                Call(t.owner, t.method);
            }
            foreach (Coroutine co in coroutines.ToList())
            {
                if (!coroutines.Contains(co)) continue;
                if (co.owner.destroyed) coroutines.Remove(co);
                else if (Ready(co) && !Step(co)) coroutines.Remove(co);
            }

            foreach (Behaviour b in behaviours) if (Runs(b)) Call(b, "LateUpdate");
            foreach (AudioSource a in behaviours.OfType<AudioSource>()) a.Advance(length);

            foreach (var d in destroyQueue.ToList())
                if (d.due <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.target); }
            Input.EndFrame();
            if (pendingScene >= 0) LoadScene(pendingScene);
        }
    }
}
