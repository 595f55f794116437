// Stands in for the Unity engine: objects, components, the transform hierarchy and the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => o is Object u ? this == u : o is null && destroyed;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Deep-copies a hierarchy; references inside it point at the copies, assets stay shared.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            // The copy keeps the source's name, where Unity appends "(Clone)" to the name of the
            // instantiated root.
            GameObject copy = Engine.CloneTree(source, null, map);
            foreach (var pair in map)
                if (pair.Value is Component comp)
                    Engine.RemapFields(comp, map);
            copy.transform.localPosition = source.transform.position;
            copy.transform.localRotation = source.transform.rotation;
            Engine.Refresh(copy);
            return (T)map[original];
        }

        public static void Destroy(Object o) { Engine.destroyQueue.Add(o); }
        /// <summary>
        /// This marks the root of whatever hierarchy the object sits in, so a child keeps its whole
        /// tree across scene loads. Unity applies DontDestroyOnLoad only to root objects and warns
        /// for any others.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) { ((o as Component)?.gameObject ?? (GameObject)o).transform.Root.gameObject.kept = true; }

        /// <summary>Finds an active, live, non-prefab object.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject g in Engine.objects)
                if (g.activeInHierarchy)
                    foreach (Component c in g.components)
                        if (c is T t) return t;
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool activeSelf = true, prefab, kept;
        public Transform transform { get; private set; }
        public GameObject gameObject => this;

        public GameObject(string name = "GameObject", params Type[] types)
        {
            this.name = name;
            transform = (Transform)Attach(types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Engine.objects.Add(this);
            foreach (Type t in types) if (t != typeof(RectTransform)) AddComponent(t);
        }

        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            Engine.Refresh(this);
        }

        private Component Attach(Component c) { c.gameObject = this; c.name = name; components.Add(c); return c; }
        public Component AddComponent(Type t)
        {
            Component c = Attach((Component)Activator.CreateInstance(t, true));
            Engine.Refresh(this);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public T GetComponent<T>() => transform.GetComponent<T>();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>()
        {
            foreach (Component c in gameObject.components) if (c is T t) return t;
            return default;
        }
        /// <summary>
        /// This collects from every object in the subtree, whether active or not. Unity's overload
        /// without an includeInactive argument skips inactive children.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            foreach (Transform t in transform.Tree())
                foreach (Component c in t.gameObject.components) if (c is T x) found.Add(x);
            return found.ToArray();
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;
        internal bool awoken, started, enabledState;
        public bool enabled { get => _enabled; set { _enabled = value; Engine.Refresh(gameObject); } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // The routine runs to its first yield at once, then Frame resumes it once per frame
            // whatever it yielded. Unity waits on yielded instructions such as WaitForSeconds.
            if (routine.MoveNext()) Engine.coroutines.Add((this, routine));
            return new Coroutine();
        }
    }

    public class Coroutine { }

    /// <summary>Local pose under a parent; world pose composed through the parents (scale aside).</summary>
    public class Transform : Component
    {
        internal Transform _parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => _parent; set => SetParent(value); }
        internal Transform Root => _parent == null ? this : _parent.Root;
        internal IEnumerable<Transform> Tree() => new[] { this }.Concat(children.ToArray().SelectMany(c => c.Tree()));

        public void SetParent(Transform p)
        {
            Vector3 pos = position; Quaternion rot = rotation;
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
            position = pos; rotation = rot;
            Engine.Refresh(gameObject);
        }
        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition;
            set => localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
        }
        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
    }

    /// <summary>A UI rectangle; a rectangle with no RectTransform parent fills the 1920x1080 screen.</summary>
    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition, sizeDelta = new Vector2(100, 100);

        /// <summary>Screen-pixel minimum corner and size.</summary>
        public (Vector2 min, Vector2 size) ScreenRect
        {
            get
            {
                if (!(parent is RectTransform p)) return (Vector2.zero, new Vector2(Screen.width, Screen.height));
                var (pmin, psize) = p.ScreenRect;
                Vector2 size = new Vector2((anchorMax.x - anchorMin.x) * psize.x, (anchorMax.y - anchorMin.y) * psize.y) + sizeDelta;
                Vector2 center = pmin + new Vector2((anchorMin.x + anchorMax.x) / 2 * psize.x, (anchorMin.y + anchorMax.y) / 2 * psize.y) + anchoredPosition;
                return (center - size / 2, size);
            }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed here, where Unity reports the actual display or window size.
        /// </summary>
        public const int width = 1920, height = 1080;
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// The camera argument is ignored and the result is always true. The point is measured from
        /// the rectangle's centre, which matches Unity only for the default centred pivot.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            var (min, size) = rect.ScreenRect;
            localPoint = screenPoint - (min + size / 2);
            return true;
        }
    }

    /// <summary>The engine's bookkeeping: live objects, lifecycle calls by name, frames and scene loads.</summary>
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pendingScene, activeScene;
        internal static bool loading, fresh;
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static bool Call(object target, string method, params object[] args)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, method), out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
                methods[(type, method)] = m;
            }
            if (m == null) return false;
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            return true;
        }

        /// <summary>Brings each behaviour of the hierarchy in line with its active state: Awake, OnEnable, OnDisable.</summary>
        internal static void Refresh(GameObject g)
        {
            if (loading || g.prefab) return;
            foreach (Transform t in g.transform.Tree())
                foreach (Component c in t.gameObject.components.ToArray())
                {
                    if (!(c is Behaviour b)) continue;
                    bool active = !b.destroyed && b.gameObject.activeInHierarchy;
                    if (active && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
                    active = active && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy;
                    if (active && !b.enabledState) { b.enabledState = true; Call(b, "OnEnable"); }
                    else if (!active && b.enabledState) { b.enabledState = false; Call(b, "OnDisable"); }
                }
        }

        internal static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.activeSelf = source.activeSelf;
            map[source] = copy;
            Transform ct = copy.transform, st = source.transform;
            map[st] = ct;
            CopyFields(st, ct);
            ct.gameObject = copy;
            ct.children = new List<Transform>();
            ct._parent = parent;
            parent?.children.Add(ct);
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                CopyFields(c, clone);
                clone.gameObject = copy;
                if (clone is Behaviour b) { b.awoken = b.started = b.enabledState = false; }
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in st.children) CloneTree(child.gameObject, ct, map);
            return copy;
        }
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }
        private static void CopyFields(object from, object to)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
                if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(to, f.GetValue(from));
        }

        internal static void RemapFields(object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
                if (f.DeclaringType.Assembly != typeof(Engine).Assembly) f.SetValue(target, Remap(f.GetValue(target), map));
        }
        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case Array a:
                    var copy = (Array)a.Clone();
                    for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                    return copy;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || !t.IsDefined(typeof(SerializableAttribute), false) || t.Namespace != null) return value;
            object clone = t.GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
            RemapFields(clone, map);
            return clone;
        }

        internal static IEnumerable<Behaviour> Behaviours() =>
            objects.ToArray().SelectMany(g => g.components.OfType<Behaviour>()).ToArray();

        /// <summary>Runs Start for each behaviour that became active since the last frame.</summary>
        internal static void Starts()
        {
            foreach (Behaviour b in Behaviours())
                if (b.enabledState && !b.started && !b.destroyed) { b.started = true; Call(b, "Start"); }
        }

        internal static void Frame()
        {
            Time.Advance();
            fresh = false;
            Starts();
            foreach (Behaviour b in Behaviours().Where(b => b.enabledState && b.started).ToArray())
                if (b.enabledState && !b.destroyed) Call(b, "Update");
            foreach (var c in coroutines.ToArray())
                if (c.owner.enabledState && !c.owner.destroyed && !c.routine.MoveNext()) coroutines.Remove(c);
            Input.keysUp.Clear();
            EndOfFrame();
        }

        internal static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (o is GameObject g) DestroyObject(g);
                else if (o is Component c) { c.gameObject.components.Remove(c); Disable(c); c.destroyed = true; }
            }
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                foreach (GameObject g in objects.ToArray()) if (g.transform.parent == null && !g.kept) DestroyObject(g);
                coroutines.RemoveAll(c => c.owner.destroyed);
                Load(scene);
                EndOfFrame();
            }
        }

        private static void Disable(Component c)
        {
            if (c is Behaviour b && b.enabledState) { b.enabledState = false; Call(b, "OnDisable"); }
        }
        internal static void DestroyObject(GameObject g)
        {
            foreach (Transform t in g.transform.Tree().ToArray())
            {
                foreach (Component c in t.gameObject.components.ToArray()) Disable(c);
                foreach (Component c in t.gameObject.components) c.destroyed = true;
                t.gameObject.destroyed = true;
                objects.Remove(t.gameObject);
            }
            g.transform.parent?.children.Remove(g.transform);
        }

        internal static void Load(string scene)
        {
            Console.WriteLine("[scene] " + scene);
            activeScene = scene;
            fresh = true;
            var before = new HashSet<GameObject>(objects);
            loading = true;
            try { scenes[scene](); }
            finally { loading = false; }
            GameObject[] loaded = objects.Where(g => !before.Contains(g)).ToArray();
            // OnValidate is sent to every component of each newly loaded object, where Unity sends
            // it only in the editor.
            foreach (GameObject g in loaded)
                foreach (Component c in g.components.ToArray()) Call(c, "OnValidate");
            foreach (GameObject g in loaded) if (g.transform.parent == null) Refresh(g);
        }
    }
}
