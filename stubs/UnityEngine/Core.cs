// Stand-in for Unity's UnityEngine (not the real engine): Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour, coroutines, and the stand-in's own Engine class that runs scenes and frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        [SerializeField] private string m_Name = "";
        internal bool destroyed;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        internal virtual bool Alive { get { return !destroyed; } }

        // Like Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || !a.Alive, bNull = (object)b == null || !b.Alive;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && !Alive); }
        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Engine.Destroy(obj, false); }
        public static void DestroyImmediate(Object obj) { Engine.Destroy(obj, true); }
        public static Object Instantiate(Object original) { return Engine.Copy(original); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Copy(original); }

        public static Object FindObjectOfType(Type type)
        {
            return Engine.SceneComponents().FirstOrDefault(type.IsInstanceOfType);
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, asset, gone; // gone: destroyed, or waiting for the end of the frame
        private Transform tr;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components) : this(name, (Transform)Engine.Create(typeof(Transform)))
        {
            Engine.roots.Add(this);
            foreach (var type in components) AddComponent(type);
        }

        internal GameObject(string name, Transform transform)
        {
            this.name = name;
            tr = transform;
            tr.go = this;
            this.components.Add(tr);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (tr.parentT == null || tr.parentT.go.activeInHierarchy); } }

        internal bool InScene
        {
            get
            {
                for (var t = tr; t != null; t = t.parentT)
                    if (t.go.asset || t.go.gone) return false;
                return true;
            }
        }

        /// <summary>
        /// Only the flag changes and awakening or coroutine sweeping follows; unlike Unity, no
        /// OnEnable or OnDisable message is sent to the object's scripts.
        /// </summary>
        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.HierarchyChanged(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Engine.Create(type);
            c.go = this;
            if (c is Transform t)
            {
                // A RectTransform takes the place of the plain Transform, keeping parent, children and values.
                if (type.IsInstanceOfType(tr)) return tr;
                t.Take(tr);
                components[0] = tr = t;
                return t;
            }
            components.Add(c);
            if (c is MonoBehaviour mb) Engine.behaviours.Add(mb);
            if (activeInHierarchy && InScene) Engine.Awake(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

        public T GetComponentInChildren<T>() { return (T)(object)Engine.Tree(this, false).SelectMany(g => g.components).FirstOrDefault(c => c is T); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            return Engine.Tree(this, includeInactive).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
        }

        // Among active objects of the scene.
        public static GameObject Find(string name)
        {
            return Engine.roots.ToArray().SelectMany(r => Engine.Tree(r, false)).FirstOrDefault(g => g.name == name);
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken;

        internal override bool Alive { get { return !destroyed && (object)go != null; } }
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return go.GetComponentsInChildren(type, includeInactive); }
    }

    // No rotation maths: position = parent.position + parent's lossy scale * localPosition.
    public class Transform : Component, IEnumerable
    {
        [SerializeField] private Vector3 m_LocalPosition, m_LocalEulerAngles;
        [SerializeField] private Vector3 m_LocalScale = Vector3.one;
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        public Vector3 localEulerAngles { get { return m_LocalEulerAngles; } set { m_LocalEulerAngles = value; } }
        public Vector3 lossyScale { get { return parentT == null ? m_LocalScale : Vector3.Scale(parentT.lossyScale, m_LocalScale); } }

        public Vector3 position
        {
            get { return parentT == null ? m_LocalPosition : parentT.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }

        public Vector3 TransformPoint(Vector3 p) { return position + Vector3.Scale(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 d = p - position, s = lossyScale;
            return new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
        }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT) return;
            Vector3 wp = position, ws = lossyScale;
            Engine.Detach(go);
            parentT = p;
            if (p != null) p.children.Add(this);
            else if (!go.gone && !go.asset) Engine.roots.Add(go);
            if (worldPositionStays)
            {
                position = wp;
                var ps = p == null ? Vector3.one : p.lossyScale;
                m_LocalScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            Engine.HierarchyChanged(go);
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        // Direct children by name, inactive ones too; "a/b" goes down a path.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
                if ((t = t.children.FirstOrDefault(c => c.name == part)) == null) return null;
            return t;
        }

        public Transform FindChild(string n) { return Find(n); }
        /// <summary>
        /// Enumerates a copy of the child list, so re-parenting or destroying children inside a
        /// foreach still visits each original child once. Unity's enumerator reads children by
        /// index as it goes, so the same loop there can skip children.
        /// </summary>
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        internal virtual void Take(Transform old)
        {
            m_LocalPosition = old.m_LocalPosition; m_LocalScale = old.m_LocalScale; m_LocalEulerAngles = old.m_LocalEulerAngles;
            parentT = old.parentT;
            if (parentT != null) parentT.children[parentT.children.IndexOf(old)] = this;
            children.AddRange(old.children);
            foreach (var c in children) c.parentT = this;
            old.destroyed = true;
        }
    }

    /// <summary>
    /// Only sizeDelta is stored, and nothing reads it for layout or position. Anchors, pivot and
    /// the rect maths of Unity's RectTransform are absent.
    /// </summary>
    public class RectTransform : Transform
    {
        [SerializeField] private Vector2 m_SizeDelta;
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;
        /// <summary>
        /// Setting this only flips the flag; unlike Unity, no OnEnable or OnDisable message
        /// follows. A disabled script just stops getting Start, FixedUpdate and Update.
        /// </summary>
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public static void print(object message) { Debug.Log(message); }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }

        // Runs to its first yield at once; stops when the object is deactivated or destroyed.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this };
            co.stack.Push(routine);
            Engine.coroutines.Add(co);
            Engine.Step(co);
            return co;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal int resumeFrame;
        internal double resumeTime;
        internal Coroutine waitFor;
        internal bool done;
    }

    // The stand-in's own API: host/ and the tests start scenes and run frames through it.
    public static class Engine
    {
        public const float FrameStep = 1f / 30f;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly List<Object> pending = new List<Object>();
        private static readonly Dictionary<Type, MethodInfo[]> messages = new Dictionary<Type, MethodInfo[]>();
        /// <summary>
        /// Only these five messages are ever sent. OnEnable, OnDisable, LateUpdate and Unity's
        /// other event methods are never called by this stub, even when a script declares them. The
        /// index of each name here is the number that Send and Awake pass.
        /// </summary>
        private static readonly string[] messageNames = { "Awake", "Start", "FixedUpdate", "Update", "OnDestroy" };
        private static double now;
        private static int frame;
        private const double Eps = 1e-6;

        private class Invocation { public MonoBehaviour target; public string method; public double due; }

        public static event Action Tick;
        public static bool QuitRequested { get; internal set; }

        public static void StartScene(string name, bool isEditor)
        {
            foreach (var root in roots.ToArray()) Destroy(root, true);
            FlushDestroyed();
            invokes.Clear();
            coroutines.Clear();
            Input.Reset();
            now = 0; frame = 0;
            Time.time = 0; Time.deltaTime = FrameStep;
            Application.loadedLevelName = name;
            Application.isEditor = isEditor;
            QuitRequested = false;
        }

        public static void Frame()
        {
            frame++;
            now += FrameStep;
            Time.time = (float)now;
            // deltaTime is always FrameStep, however long the frame really took; Unity measures it
            // anew each frame.
            Time.deltaTime = FrameStep;
            behaviours.RemoveAll(b => b.destroyed);
            var list = behaviours.ToArray();
            foreach (var b in list)
                if (Runs(b) && !b.started) { b.started = true; Send(b, 1); }
            // FixedUpdate runs exactly once per frame, just before Update. Unity drives it from
            // its own fixed clock, so there it can run zero, one or several times a frame.
            foreach (var b in list) if (b.started && Runs(b)) Send(b, 2);
            foreach (var b in list) if (b.started && Runs(b)) Send(b, 3);
            if (Tick != null)
                foreach (Action handler in Tick.GetInvocationList()) Safe(handler);
            foreach (var inv in invokes.Where(i => i.due <= now + Eps).OrderBy(i => i.due).ToArray())
            {
                invokes.Remove(inv);
                if (inv.target == null || !inv.target.go.InScene) continue;
                var m = Message(inv.target.GetType(), inv.method);
                if (m == null) Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
                else Call(inv.target, m);
            }
            foreach (var co in coroutines.ToArray())
                if (!co.done && frame >= co.resumeFrame && now + Eps >= co.resumeTime && (co.waitFor == null || co.waitFor.done)) Step(co);
            SweepCoroutines();
            FlushDestroyed();
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            double end = now + seconds;
            while (now + Eps < end && !QuitRequested) Frame();
        }

        // Marks a GameObject tree as an asset: out of the scene, no callbacks; Instantiate makes scene copies.
        public static T Prefab<T>(T obj) where T : Object
        {
            var g = obj as GameObject ?? (obj as Component)?.gameObject;
            if (g == null) return obj;
            Detach(g);
            g.transform.parentT = null;
            g.asset = true;
            SweepCoroutines();
            return obj;
        }

        static bool Runs(MonoBehaviour b)
        {
            return b.Alive && b.awoken && b.enabled && b.go.activeInHierarchy && b.go.InScene;
        }

        internal static void Safe(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e); }
        }

        static void Call(MonoBehaviour b, MethodInfo m)
        {
            Safe(() =>
            {
                if (m.Invoke(b, null) is IEnumerator routine) b.StartCoroutine(routine);
            });
        }

        static void Send(MonoBehaviour b, int message)
        {
            MethodInfo[] found;
            if (!messages.TryGetValue(b.GetType(), out found))
                messages[b.GetType()] = found = messageNames.Select(n => Message(b.GetType(), n)).ToArray();
            if (found[message] != null) Call(b, found[message]);
        }

        // A parameterless method of that name, public or private, declared on the script or a base of it.
        static MethodInfo Message(Type t, string name)
        {
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
                if (m != null) return m;
            }
            return null;
        }

        internal static void Awake(Component c)
        {
            if (c.awoken) return;
            c.awoken = true;
            if (c is MonoBehaviour mb) Send(mb, 0);
        }

        // After activation or re-parenting: Awake what became active, stop coroutines of what did not.
        internal static void HierarchyChanged(GameObject g)
        {
            if (g.activeInHierarchy && g.InScene)
                foreach (var o in Tree(g, false).ToArray())
                    foreach (var c in o.components.ToArray()) Awake(c);
            else SweepCoroutines();
        }

        // The object and its descendants, depth first; inactive subtrees are skipped unless asked for.
        internal static IEnumerable<GameObject> Tree(GameObject g, bool includeInactive)
        {
            if (!includeInactive && !g.activeInHierarchy) yield break;
            var stack = new Stack<GameObject>();
            stack.Push(g);
            while (stack.Count > 0)
            {
                var o = stack.Pop();
                yield return o;
                for (int i = o.transform.children.Count - 1; i >= 0; i--)
                {
                    var child = o.transform.children[i].go;
                    if (includeInactive || child.activeSelf) stack.Push(child);
                }
            }
        }

        internal static IEnumerable<Component> SceneComponents()
        {
            return roots.ToArray().SelectMany(r => Tree(r, false)).SelectMany(g => g.components.ToArray());
        }

        internal static void Detach(GameObject g)
        {
            var t = g.transform;
            if (t.parentT != null) t.parentT.children.Remove(t);
            else roots.Remove(g);
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay)
        {
            invokes.Add(new Invocation { target = target, method = method, due = now + delay });
        }

        internal static void Step(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                var top = co.stack.Peek();
                bool more = false;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.stack.Clear(); break; }
                if (!more) { co.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.resumeFrame = frame + 1;
                co.resumeTime = y is WaitForSeconds w ? now + w.seconds : 0;
                co.waitFor = y as Coroutine;
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }

        internal static void SweepCoroutines()
        {
            foreach (var co in coroutines.ToArray())
                if (co.owner == null || !co.owner.go.activeInHierarchy || !co.owner.go.InScene)
                {
                    co.done = true;
                    coroutines.Remove(co);
                }
        }

        internal static void Destroy(Object obj, bool immediate)
        {
            if ((object)obj == null || obj.destroyed) return;
            if (obj is GameObject g)
            {
                if (g.gone && !immediate) return;
                // As in Unity, Destroy leaves it in its parent until the end of the frame.
                g.gone = true;
                SweepCoroutines();
            }
            else if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
            else if (obj is Component c && c.go != null) c.go.components.Remove(c);
            if (immediate) Kill(obj);
            else if (!pending.Contains(obj)) pending.Add(obj);
        }

        static void FlushDestroyed()
        {
            while (pending.Count > 0)
            {
                var obj = pending[0];
                pending.RemoveAt(0);
                Kill(obj);
            }
        }

        static void Kill(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                Detach(g);
                g.transform.parentT = null;
                foreach (var o in Tree(g, true).ToArray())
                {
                    foreach (var c in o.components.ToArray()) Kill(c);
                    o.destroyed = o.gone = true;
                }
                return;
            }
            if (obj is MonoBehaviour mb && mb.awoken) Send(mb, 4);
            obj.destroyed = true;
        }

        internal static object Create(Type t)
        {
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor == null) return System.Runtime.Serialization.FormatterServices.GetUninitializedObject(t);
            try { return ctor.Invoke(null); }
            catch (TargetInvocationException e) { throw e.InnerException ?? e; }
        }

        // Instantiate: a new instance of each component, then its serialized fields copied; references to
        // objects inside the copied tree point at the copies.
        internal static Object Copy(Object original)
        {
            if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(new RefEq());
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var o = (Object)Create(original.GetType());
                CopyFields(original, o, map, 0);
                o.name = original.name + "(Clone)";
                return o;
            }
            var root = CloneTree(src, null, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, 0);
            root.name = src.name + "(Clone)";
            root.transform.localPosition = src.transform.position;
            roots.Add(root);
            HierarchyChanged(root);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, GameObject parent, Dictionary<object, object> map)
        {
            var dst = new GameObject(src.name, (Transform)Create(src.transform.GetType())) { active = src.active };
            map[src] = dst;
            map[src.transform] = dst.transform;
            foreach (var c in src.components.Skip(1))
            {
                var copy = (Component)Create(c.GetType());
                copy.go = dst;
                dst.components.Add(copy);
                if (copy is MonoBehaviour mb) behaviours.Add(mb);
                map[c] = copy;
            }
            if (parent != null)
            {
                dst.transform.parentT = parent.transform;
                parent.transform.children.Add(dst.transform);
            }
            foreach (var child in src.transform.children) CloneTree(child.go, dst, map);
            return dst;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            for (var t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsNotSerialized && Serializable(f.FieldType))
                        f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t)
                   && !(t.Namespace ?? "").StartsWith("System");
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out var copy) ? copy : o;
            if (depth > 7) return null;
            if (v is Array a)
            {
                var r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return r;
            }
            if (v is IList list)
            {
                var r = (IList)Create(v.GetType());
                foreach (var e in list) r.Add(CopyValue(e, map, depth + 1));
                return r;
            }
            var d = Create(v.GetType());
            CopyFields(v, d, map, depth + 1);
            return d;
        }

        private class RefEq : IEqualityComparer<object>
        {
            bool IEqualityComparer<object>.Equals(object a, object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
        }
    }
}
