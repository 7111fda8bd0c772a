// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objName = "";
        static int lastId;
        int id = ++lastId;

        public virtual string name { get => objName; set => objName = value; }

        // Unity's null check: a destroyed object equals null.
        public static bool operator ==(Object a, Object b)
        {
            if (a is null) return b is null || b.destroyed;
            if (b is null) return a.destroyed;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj, float t = 0f) => Engine.ScheduleDestroy(obj, t);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.gameObject;
            if (g != null) g.transform.root.gameObject.kept = true;
        }

        public static Object Instantiate(Object original) => Clone(original, null, false, default, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Clone(original, parent, true, position, rotation);
        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, default, default);
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, true, position, rotation);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, default, default);

        internal const string CloneSuffix = "(Clone)";

        static Object Clone(Object original, Transform parent, bool pose, Vector3 pos, Quaternion rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // For an original that is not a GameObject or Component, MemberwiseClone makes a
                // shallow copy: the clone shares the original's arrays, lists and class instances.
                // Unity's Instantiate copies serialized fields into fresh containers, so changing
                // such a list in a Unity clone leaves the original untouched.
                var o = (Object)original.MemberwiseClone();
                o.name = original.name + CloneSuffix;
                o.id = ++lastId;
                return o;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            GameObject root = Build(src, map, pairs);
            root.name = src.name + CloneSuffix;
            foreach (var (s, d) in pairs)
            {
                if (s is Behaviour sb) ((Behaviour)d).en = sb.en;
                CopyFields(s, d, map, 0);
            }
            Transform rt = root.transform, st = src.transform;
            if (parent != null)
            {
                rt.p = parent;
                parent.children.Add(rt);
            }
            if (pose) { rt.position = pos; rt.rotation = rot; }
            else if (parent == null) { rt.lp = st.position; rt.lr = st.rotation; }
            Engine.RefreshTree(root);
            return original is GameObject ? root : map[original];
        }

        static GameObject Build(GameObject s, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var d = new GameObject(s.name) { active = s.active, tagName = s.tagName, layer = s.layer };
            Transform st = s.transform, dt = d.transform;
            map[s] = d;
            map[st] = dt;
            dt.lp = st.lp; dt.lr = st.lr; dt.ls = st.ls;
            foreach (var c in s.comps)
                if (!(c is Transform))
                {
                    var k = Engine.NewComponent(d, c.GetType());
                    map[c] = k;
                    pairs.Add((c, k));
                }
            foreach (var ct in st.children)
            {
                var dc = Build(ct.gameObject, map, pairs).transform;
                dc.p = dt;
                dt.children.Add(dc);
            }
            return d;
        }

        // Fields copied as Unity serialises them (engine components: all fields not marked [NonSerialized]).
        static void CopyFields(object s, object d, Dictionary<Object, Object> map, int depth)
        {
            var asm = typeof(Object).Assembly;
            for (Type t = s.GetType(); t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (t.Assembly != asm && (!(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || f.IsInitOnly
                        || typeof(Delegate).IsAssignableFrom(f.FieldType))) continue;
                    f.SetValue(d, CopyValue(f.GetValue(s), map, depth));
                }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var c) ? c : o;
            Type t = v.GetType();
            if (t.IsArray && t.GetArrayRank() == 1)
            {
                var a = (Array)v;
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) r.Add(CopyValue(e, map, depth));
                return r;
            }
            if (depth < 10 && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsPrimitive && !t.IsEnum
                && t != typeof(string) && !(t.Namespace ?? "").StartsWith("System"))
            {
                object r = v;
                if (!t.IsValueType)
                {
                    try { r = Activator.CreateInstance(t, true); }
                    catch (MissingMethodException) { r = RuntimeHelpers.GetUninitializedObject(t); }
                }
                CopyFields(v, r, map, depth + 1);
                return r;
            }
            // Any other value is returned as it stands, so reference-typed fields that Unity does
            // not serialize (a Dictionary, a multi-dimensional array, a class without
            // [Serializable]) end up shared between the original and the clone. In Unity the clone
            // keeps its own value from its field initializer for such fields.
            return v;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool active = true, kept;
        internal string tagName = "Untagged";
        Transform tr;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
            tr = (Transform)Engine.NewComponent(this, typeof(Transform));
        }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        public string tag { get => tagName; set => tagName = value; }
        public int layer { get; set; }
        public bool CompareTag(string t) => tagName == t;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (tr.p == null || tr.p.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.RefreshTree(this);
        }

        /// <summary>
        /// Only an exact match on the object's name is tried here. Unity's GameObject.Find also
        /// accepts a path such as "Parent/Child" and walks the hierarchy, but this stub treats such
        /// a string as a plain name, which usually matches nothing.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (var g in Engine.objects)
                if (g.name == name && g.activeInHierarchy) return g;
            return null;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var r in rc.types)
                    if (r != null && !r.IsAbstract && !r.IsInterface && GetComponent(r) == null) AddComponent(r);
            var c = Engine.NewComponent(this, type);
            if (c is Behaviour b) Engine.Refresh(b);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in comps) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>()
        {
            var l = new List<T>();
            foreach (var c in comps) if (c is T x) l.Add(x);
            return l.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (var t = tr; t != null; t = t.p)
            {
                var c = t.gameObject.GetComponent(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default;
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var c = GetComponent(typeof(T));
            if (c != null) return (T)(object)c;
            foreach (var ch in tr.children)
                if (includeInactive || ch.gameObject.active)
                {
                    var x = ch.gameObject.GetComponentInChildren<T>(includeInactive);
                    if (x != null) return x;
                }
            return default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            Collect(l, includeInactive);
            return l.ToArray();
        }
        void Collect<T>(List<T> l, bool inactive)
        {
            foreach (var c in comps) if (c is T x) l.Add(x);
            foreach (var ch in tr.children)
                if (inactive || ch.gameObject.active) ch.gameObject.Collect(l, inactive);
        }

        public void SendMessage(string methodName) => Send(methodName, null, "SendMessage", false);
        public void SendMessage(string methodName, object value) => Send(methodName, value, "SendMessage", false);
        public void BroadcastMessage(string methodName) => Send(methodName, null, "BroadcastMessage", true);
        public void BroadcastMessage(string methodName, object value) => Send(methodName, value, "BroadcastMessage", true);

        void Send(string methodName, object value, string kind, bool deep)
        {
            if (!Deliver(methodName, value, deep)) Debug.LogError(kind + " " + methodName + " has no receiver!");
        }

        bool Deliver(string methodName, object value, bool deep)
        {
            bool any = false;
            foreach (var c in comps.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                var m = Engine.FindMethod(mb.GetType(), methodName);
                if (m == null) continue;
                any = true;
                Engine.Call(m, mb, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
            if (deep)
                foreach (var ch in tr.children.ToArray())
                    if (ch.gameObject.active) any |= ch.gameObject.Deliver(methodName, value, true);
            return any;
        }
    }

    public class Component : Object
    {
        [ThreadStatic] internal static GameObject building;
        internal GameObject go = building;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.CompareTag(t);
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
        public void BroadcastMessage(string methodName) => go.BroadcastMessage(methodName);
        public void BroadcastMessage(string methodName, object value) => go.BroadcastMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        internal bool en = true, live, awoken;
        public bool enabled
        {
            get => en;
            set { if (en != value) { en = value; Engine.Refresh(this); } }
        }
        internal virtual void Tick() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }
        public void StopAllCoroutines()
        {
            foreach (var c in Engine.coroutines) if (c.owner == this) c.stopped = true;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var o = (ScriptableObject)Activator.CreateInstance(type, true);
            o.name = "";
            foreach (var m in new[] { "Awake", "OnEnable" })
            {
                var mi = Engine.FindMethod(type, m);
                if (mi != null && mi.GetParameters().Length == 0) Engine.Call(mi, o, null);
            }
            return o;
        }
    }
}
