// Stand-in for the Unity engine: the frame loop (Engine), Time, coroutines and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Stand-in only: drives frames, scenes and resets for the host and the tests.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> comps = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object o, float at)> doomed = new List<(Object, float)>();
        // SDK callbacks that arrive on the next frame, as an ad's result comes after it is watched.
        internal static readonly List<Action> later = new List<Action>();
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static AsyncOperation loading;
        static int loadingIndex;
        internal static int activeScene;

        /// <summary>
        /// The frame loop sends only these messages and has no fixed-timestep pass, so unlike Unity
        /// it never calls FixedUpdate.
        /// </summary>
        enum Msg { Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable, OnDestroy }
        static readonly string[] msgNames = Enum.GetNames(typeof(Msg));
        static readonly Dictionary<Type, MethodInfo[]> msgCache = new Dictionary<Type, MethodInfo[]>();
        static readonly Dictionary<(Type, string), MethodInfo> findCache = new Dictionary<(Type, string), MethodInfo>();
        const BindingFlags Decl = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static void RunFrame(float deltaTime)
        {
            Time.Advance(deltaTime);
            SceneStep();
            var due = later.ToArray();
            later.Clear();
            foreach (var a in due)
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            var snap = comps.ToArray();
            foreach (var c in snap)
                if (c is MonoBehaviour m && m.live && !m.started)
                {
                    m.started = true;
                    if (Send(m, Msg.Start) is IEnumerator e && m.go.activeInHierarchy) m.StartCoroutine(e);
                }
            Pass(snap, Msg.Update);
            RunCoroutines(false);
            foreach (var c in snap)
                if (c is Behaviour b && !(b is MonoBehaviour) && b.live)
                {
                    try { b.Tick(); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            Pass(snap, Msg.LateUpdate);
            // OnGUI is called once per frame here. Unity calls OnGUI several times a frame, once
            // for each GUI event, such as layout and repaint.
            Pass(snap, Msg.OnGUI);
            RunCoroutines(true);
            for (int i = 0; i < doomed.Count; i++)
                if (doomed[i].at <= Time.time)
                {
                    var o = doomed[i].o;
                    doomed.RemoveAt(i--);
                    DestroyNow(o);
                }
        }

        public static void Run(float seconds, float deltaTime = 0.02f)
        {
            int n = (int)Math.Ceiling(seconds / deltaTime - 1e-4);
            for (int i = 0; i < n; i++) RunFrame(deltaTime);
        }

        public static void RegisterScene(int index, Action build, string name = null) => scenes[index] = (name ?? "Scene" + index, build);

        /// <summary>
        /// Loads at once: the old roots are destroyed and the build action runs before this call
        /// returns. Unity's SceneManager.LoadScene finishes the load on the next frame instead.
        /// </summary>
        public static void LoadScene(int index)
        {
            if (!scenes.TryGetValue(index, out var s))
            {
                Debug.LogError("Scene with build index: " + index + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (var g in objects.ToArray())
                if (g.transform.p == null && !g.kept) DestroyNow(g);
            activeScene = index;
            try { s.build?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        public static void Reset()
        {
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.transform.p == null) DestroyNow(g);
            objects.Clear();
            comps.Clear();
            coroutines.Clear();
            doomed.Clear();
            later.Clear();
            scenes.Clear();
            loading = null;
            activeScene = 0;
            Time.Reset();
            Input.axes.Clear();
            RenderTexture.active = null;
        }

        internal static string SceneName(int index) => scenes.TryGetValue(index, out var s) ? s.name : "";
        internal static int SceneIndex(string name)
        {
            foreach (var kv in scenes) if (kv.Value.name == name) return kv.Key;
            return -1;
        }

        internal static AsyncOperation LoadAsync(int index)
        {
            if (!scenes.ContainsKey(index))
            {
                LoadScene(index);
                return null;
            }
            // A second call replaces the pending load, and the first operation then never
            // finishes. Unity keeps each requested load and completes them in turn.
            var op = loading = new AsyncOperation();
            loadingIndex = index;
            return op;
        }

        static void SceneStep()
        {
            var op = loading;
            if (op == null) return;
            // Progress climbs to 0.3, 0.6 and 0.9 over three frames, and the scene loads on the
            // fourth if activation is allowed. In Unity, progress follows the real loading, though
            // it too holds at 0.9 while allowSceneActivation is false.
            if (op.progress < 0.9f) op.progress = Math.Min(0.9f, op.progress + 0.3f);
            else if (op.allowSceneActivation)
            {
                loading = null;
                LoadScene(loadingIndex);
                op.progress = 1f;
                op.isDone = true;
                op.Done();
            }
        }

        static void Pass(Component[] snap, Msg msg)
        {
            foreach (var c in snap)
                if (c is MonoBehaviour m && m.live && m.started) Send(m, msg);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.stopped || c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
                if (c.Ready(endOfFrame)) c.Step();
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static Component NewComponent(GameObject g, Type t)
        {
            var prev = Component.building;
            Component.building = g;
            Component c;
            try { c = (Component)Activator.CreateInstance(t, true); }
            finally { Component.building = prev; }
            c.go = g;
            g.comps.Add(c);
            comps.Add(c);
            return c;
        }

        // Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object's activity.
        internal static void Refresh(Behaviour b)
        {
            if (b.destroyed || b.go == null) return;
            bool act = b.go.activeInHierarchy;
            if (act && !b.awoken)
            {
                b.awoken = true;
                if (b is MonoBehaviour) Send(b, Msg.Awake);
                if (b.destroyed) return;
                act = b.go.activeInHierarchy;
            }
            bool want = act && b.en;
            if (want && !b.live)
            {
                b.live = true;
                if (b is MonoBehaviour) Send(b, Msg.OnEnable);
            }
            else if (!want && b.live)
            {
                b.live = false;
                if (b is MonoBehaviour) Send(b, Msg.OnDisable);
            }
            if (!b.go.activeInHierarchy && b is MonoBehaviour mb) mb.StopAllCoroutines();
        }

        internal static void RefreshTree(GameObject g)
        {
            foreach (var c in g.comps.ToArray()) if (c is Behaviour b) Refresh(b);
            foreach (var t in g.transform.children.ToArray()) if (t.gameObject.active) RefreshTree(t.gameObject);
        }

        internal static void ScheduleDestroy(Object o, float t)
        {
            if (o is null || o.destroyed) return;
            doomed.Add((o, Time.time + t));
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            if (o is GameObject g)
            {
                var all = g.GetComponentsInChildren<Component>(true);
                foreach (var c in all) if (c is Behaviour b) Off(b);
                foreach (var c in all) if (c is MonoBehaviour m && m.awoken) Send(m, Msg.OnDestroy);
                if (g.destroyed) return;
                g.transform.p?.children.Remove(g.transform);
                foreach (var c in all) Remove(c);
            }
            else if (o is Transform)
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component c)
            {
                if (c is Behaviour b) Off(b);
                if (c is MonoBehaviour m && m.awoken) Send(m, Msg.OnDestroy);
                Remove(c);
            }
            else o.destroyed = true;
        }

        static void Off(Behaviour b)
        {
            if (b.live) { b.live = false; if (b is MonoBehaviour) Send(b, Msg.OnDisable); }
            (b as MonoBehaviour)?.StopAllCoroutines();
        }

        static void Remove(Component c)
        {
            if (c.destroyed) return;
            c.destroyed = true;
            c.go.comps.Remove(c);
            comps.Remove(c);
            if (c is Transform)
            {
                c.go.destroyed = true;
                objects.Remove(c.go);
            }
        }

        static object Send(Behaviour b, Msg msg)
        {
            Type t = b.GetType();
            if (!msgCache.TryGetValue(t, out var ms))
            {
                ms = new MethodInfo[msgNames.Length];
                for (int i = 0; i < ms.Length; i++)
                    for (Type k = t; k != null && k != typeof(MonoBehaviour) && ms[i] == null; k = k.BaseType)
                        ms[i] = k.GetMethod(msgNames[i], Decl, null, Type.EmptyTypes, null);
                msgCache[t] = ms;
            }
            var mi = ms[(int)msg];
            return mi == null ? null : Call(mi, b, null);
        }

        // The method SendMessage calls: most derived declaration with no parameter or one.
        internal static MethodInfo FindMethod(Type t, string name)
        {
            if (findCache.TryGetValue((t, name), out var found)) return found;
            for (Type k = t; k != null && found == null; k = k.BaseType)
                foreach (var m in k.GetMethods(Decl))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters)
                    {
                        if (found == null || m.GetParameters().Length == 0) found = m;
                    }
            return findCache[(t, name)] = found;
        }

        internal static object Call(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            deltaTime = dt;
            time += deltaTime;
            frameCount++;
        }
        internal static void Reset()
        {
            deltaTime = time = 0f;
            frameCount = 0;
        }
    }

    public class YieldInstruction
    {
        internal virtual bool IsDoneForYield => true;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator it;
        internal bool done, stopped;
        object wait;
        int frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator it) { this.owner = owner; this.it = it; }
        internal override bool IsDoneForYield => done || stopped;

        internal void Step()
        {
            bool more;
            try { more = it.MoveNext(); }
            catch (Exception ex) { Debug.LogException(ex); more = false; }
            if (!more)
            {
                done = true;
                foreach (var c in Engine.coroutines.ToArray()) if (c.wait == this && !c.done && !c.stopped) c.Step();
                return;
            }
            wait = it.Current;
            frame = Time.frameCount;
            if (wait is IEnumerator e && owner.go.activeInHierarchy) wait = owner.StartCoroutine(e);
        }

        internal bool Ready(bool endOfFrame)
        {
            if (wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || frame >= Time.frameCount) return false;
            if (wait is YieldInstruction y) return y.IsDoneForYield;
            return true;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// Stored but never read, so it does not order loads as Unity's priority does.
        /// </summary>
        public int priority { get; set; }
        /// <summary>
        /// A handler added after the operation is done is never called here. Unity calls a handler
        /// registered after completion straight away.
        /// </summary>
        public event Action<AsyncOperation> completed;
        internal override bool IsDoneForYield => isDone;
        internal void Done() => completed?.Invoke(this);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name => Engine.SceneName(buildIndex);

        /// <summary>Roots of the active scene, followed by the objects kept by DontDestroyOnLoad.</summary>
        public GameObject[] GetRootGameObjects()
        {
            // The list does not depend on this scene's buildIndex, and it includes kept objects.
            // In Unity each scene gives only its own roots, and DontDestroyOnLoad objects belong
            // to a scene of their own.
            var l = new List<GameObject>();
            foreach (bool kept in new[] { false, true })
                foreach (var g in Engine.objects)
                    if (g.transform.p == null && g.kept == kept) l.Add(g);
            return l.ToArray();
        }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };
        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);
        public static void LoadScene(string sceneName) => Engine.LoadScene(Engine.SceneIndex(sceneName));
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Engine.LoadAsync(sceneBuildIndex);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.LoadAsync(Engine.SceneIndex(sceneName));
    }
}
