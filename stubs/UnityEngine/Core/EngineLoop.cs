// Stand-in for Unity's player loop and UnityEngine.Time: the host-facing frame driver (EngineLoop), lifecycle messages, coroutines, delayed destroy, deterministic time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal sealed class Msgs
    {
        internal MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy, OnGUI;
        static readonly Dictionary<Type, Msgs> cache = new Dictionary<Type, Msgs>();
        static readonly Dictionary<(Type, string), MethodInfo[]> named = new Dictionary<(Type, string), MethodInfo[]>();

        internal static Msgs Of(Type t)
        {
            if (cache.TryGetValue(t, out var m)) return m;
            return cache[t] = new Msgs
            {
                Awake = Zero(t, "Awake"), OnEnable = Zero(t, "OnEnable"), Start = Zero(t, "Start"), Update = Zero(t, "Update"),
                FixedUpdate = Zero(t, "FixedUpdate"), LateUpdate = Zero(t, "LateUpdate"), OnDisable = Zero(t, "OnDisable"),
                OnDestroy = Zero(t, "OnDestroy"), OnGUI = Zero(t, "OnGUI")
            };
        }

        static MethodInfo Zero(Type t, string n) { foreach (var m in Named(t, n)) if (m.GetParameters().Length == 0) return m; return null; }

        internal static MethodInfo[] Named(Type t, string n)
        {
            if (named.TryGetValue((t, n), out var r)) return r;
            var l = new List<MethodInfo>();
            for (Type x = t; x != null && x != typeof(MonoBehaviour) && x != typeof(ScriptableObject) && x != typeof(Object) && x != typeof(object); x = x.BaseType)
                foreach (var m in x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == n && !m.ContainsGenericParameters && !l.Exists(o => o.GetBaseDefinition() == m.GetBaseDefinition())) l.Add(m);
            return named[(t, n)] = l.ToArray();
        }
    }

    public static class Time
    {
        /// <summary>
        /// A frame's duration is always FrameStep times timeScale and is never measured from real
        /// time, so it does not vary between frames as Unity's deltaTime does.
        /// </summary>
        public static float deltaTime => EngineLoop.inFixed ? fixedDeltaTime : (float)EngineLoop.dt;
        public static float time => (float)(EngineLoop.inFixed ? EngineLoop.fixedTime : EngineLoop.time);
        public static float fixedTime => (float)EngineLoop.fixedTime;
        public static float unscaledTime => (float)EngineLoop.unscaled;
        public static float unscaledDeltaTime => EngineLoop.FrameStep;
        /// <summary>
        /// Sums the FrameStep values of the frames run so far and ignores wall-clock time, unlike
        /// Unity, which returns real seconds since startup that also advance during a frame.
        /// </summary>
        public static float realtimeSinceStartup => (float)EngineLoop.unscaled;
        /// <summary>
        /// Returns deltaTime as it is; Unity smooths this value over recent frames.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float timeSinceLevelLoad => time - (float)EngineLoop.levelLoad;
        public static int frameCount => EngineLoop.frame;
        public static float fixedDeltaTime { get => EngineLoop.fixedDelta; set => EngineLoop.fixedDelta = Math.Max(0.0001f, value); }
        public static float timeScale { get => EngineLoop.timeScale; set => EngineLoop.timeScale = Math.Max(0f, value); }
    }

    /// <summary>The host's driver: runs Unity's frame loop deterministically.</summary>
    public static class EngineLoop
    {
        /// <summary>Unscaled seconds per frame (default 1/30).</summary>
        public static float FrameStep { get; set; } = 1f / 30f;
        /// <summary>Where Debug.Log* and exceptions are written (default Console.Out; null = silent).</summary>
        public static TextWriter Out { get; set; } = Console.Out;
        /// <summary>Raised with every printed log line.</summary>
        public static event Action<string> Log;
        /// <summary>URLs handed to Application.OpenURL, in order.</summary>
        public static readonly List<string> Opened = new List<string>();
        public static bool QuitRequested { get; internal set; }
        public static bool InFrame { get; private set; }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> live = new List<MonoBehaviour>(), starts = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<(Object o, float t)> destroys = new List<(Object, float)>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static int suspend, sceneId, frame;
        internal static double time, fixedTime, unscaled, dt, levelLoad;
        internal static long fixedSteps;
        internal static float timeScale = 1f, fixedDelta = 0.02f;
        internal static bool inFixed, inEnd, liveDirty;
        static int logDepth;

        public static void Run(int frames) { for (int i = 0; i < frames; i++) Step(); }
        public static void RunSeconds(float seconds) => Run((int)Math.Ceiling(seconds / FrameStep - 1e-4));

        /// <summary>One frame: fixed steps (FixedUpdate, physics, WaitForFixedUpdate), Start, Update, Invoke, coroutines, LateUpdate, OnGUI, WaitForEndOfFrame, destroys, scene loads.</summary>
        public static void Step()
        {
            InFrame = true;
            try
            {
                frame++;
                unscaled += FrameStep;
                dt = FrameStep * timeScale;
                time += dt;
                while (fixedTime + fixedDelta <= time + 1e-7)
                {
                    fixedTime += fixedDelta;
                    fixedSteps++;
                    inFixed = true;
                    RunStarts();
                    CallAll(1);
                    Physics.Simulate(fixedDelta);
                    Resume(2);
                    inFixed = false;
                }
                RunStarts();
                CallAll(0);
                RunInvokes();
                Resume(0);
                CallAll(2);
                GUI.BeginFrame();
                // Each started, enabled behaviour gets exactly one OnGUI call per frame; Unity
                // calls OnGUI at least twice per frame (for layout and repaint) and again for
                // every input event.
                for (int i = 0, n = live.Count; i < n; i++)
                {
                    var mb = live[i];
                    if (mb.on && mb.started && mb.msgs.OnGUI != null) Call(mb.msgs.OnGUI, mb, null);
                }
                inEnd = true;
                Resume(3);
                inEnd = false;
                ProcessDestroys();
                SceneManager.EndOfFrame();
                Input.EndFrame();
                if (liveDirty) { live.RemoveAll(m => { if (m.on) return false; m.inLive = false; return true; }); liveDirty = false; }
                routines.RemoveAll(c => c.done);
            }
            finally { InFrame = inFixed = inEnd = false; }
        }

        /// <summary>Host: the app goes to the background (true) or comes back (false); sends OnApplicationPause(paused) and OnApplicationFocus(!paused) to the enabled MonoBehaviours.</summary>
        public static void ApplicationPause(bool paused)
        {
            foreach (var n in new[] { "OnApplicationPause", "OnApplicationFocus" })
                foreach (var mb in live.ToArray())
                    if (mb.on && !mb.dead)
                        foreach (var m in Msgs.Named(mb.GetType(), n))
                            if (m.GetParameters().Length == 1) Call(m, mb, new object[] { n == "OnApplicationPause" ? paused : !paused });
        }

        /// <summary>Destroys every object (also DontDestroyOnLoad ones; registered prefabs stay unless clearAssets), resets time, the log handlers, input, physics, the active scene and Resources' load cache.</summary>
        public static void Reset(bool clearAssets = false)
        {
            suspend = 0;
            foreach (var g in roots.ToArray()) if (clearAssets || !(g.prefab && Resources.IsRegistered(g))) DestroyNow(g);
            live.Clear(); starts.Clear(); routines.Clear(); destroys.Clear(); invokes.Clear();
            time = fixedTime = unscaled = dt = levelLoad = 0; frame = 0; fixedSteps = 0; timeScale = 1f; fixedDelta = 0.02f;
            liveDirty = false;
            sceneId++;
            Input.Clear(); Opened.Clear(); QuitRequested = false; Application.ResetLog();
            Physics.Clear(); SceneManager.Clear(); Resources.ClearCache(clearAssets);
        }

        internal static object Call(MethodInfo m, object target, object[] args)
        {
            if (m == null) return null;
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        static Action Bind(MethodInfo m, MonoBehaviour mb) =>
            m == null ? null : m.ReturnType == typeof(void) ? (Action)m.CreateDelegate(typeof(Action), mb) : () => Call(m, mb, null);

        static void CallAll(int which)
        {
            for (int i = 0, n = live.Count; i < n; i++)
            {
                var mb = live[i];
                if (!mb.on || !mb.started) continue;
                Action a = which == 0 ? mb.upd : which == 1 ? mb.fix : mb.late;
                if (a == null) continue;
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        static void RunStarts()
        {
            for (int i = 0; i < starts.Count; i++)
            {
                var mb = starts[i];
                if (mb.started || !mb.on || mb.dead) continue;
                mb.started = true;
                if (Call(mb.msgs.Start, mb, null) is IEnumerator e) StartCo(mb, e, null);
            }
            starts.Clear();
        }

        static void RunInvokes()
        {
            for (int i = 0, n = invokes.Count; i < n; i++)
            {
                var v = invokes[i];
                if (v.done || time < v.at - 1e-6) continue;
                if (v.mb.dead) { v.done = true; continue; }
                if (v.rate > 0f) v.at += v.rate; else v.done = true;
                MethodInfo m = Array.Find(Msgs.Named(v.mb.GetType(), v.name), x => x.GetParameters().Length == 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + v.mb.GetType().Name + "." + v.name + " couldn't be called.");
                else Call(m, v.mb, null);
            }
            invokes.RemoveAll(v => v.done);
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (now && !was) Activate(go); else if (was && !now) Deactivate(go);
        }

        internal static void Activate(GameObject go)
        {
            if (suspend > 0 || !go.activeInHierarchy) return;
            foreach (var c in go.comps.ToArray())
            {
                if (c is MonoBehaviour mb) Enable(mb);
                if (!go.activeInHierarchy) return;
            }
            foreach (var k in go.transform.kids.ToArray()) if (k.go.activeSelf_) Activate(k.go);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go.comps.ToArray()) if (c is MonoBehaviour mb) Disable(mb, true);
            foreach (var k in go.transform.kids.ToArray()) if (k.go.activeSelf_) Deactivate(k.go);
        }

        internal static void Enable(MonoBehaviour mb)
        {
            if (suspend > 0 || mb.dead || mb.go == null || !mb.go.activeInHierarchy) return;
            mb.msgs ??= Msgs.Of(mb.GetType());
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb.msgs.Awake, mb, null);
                if (mb.dead || !mb.go.activeInHierarchy) return;
            }
            if (!mb.m_enabled || mb.on) return;
            mb.on = true;
            if (!mb.bound) { mb.bound = true; mb.upd = Bind(mb.msgs.Update, mb); mb.fix = Bind(mb.msgs.FixedUpdate, mb); mb.late = Bind(mb.msgs.LateUpdate, mb); }
            if (!mb.inLive) { live.Add(mb); mb.inLive = true; }
            if (!mb.started) starts.Add(mb);
            Call(mb.msgs.OnEnable, mb, null);
        }

        internal static void Disable(MonoBehaviour mb, bool stopCoroutines)
        {
            if (stopCoroutines) mb.StopAllCoroutines();
            if (!mb.on) return;
            mb.on = false;
            liveDirty = true;
            Call(mb.msgs.OnDisable, mb, null);
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.dead) return;
            switch (o)
            {
                case GameObject g:
                    if (g.dying) return;
                    if (g.activeInHierarchy) Deactivate(g);
                    Kill(g);
                    var t = g.transform;
                    if (t.par != null) t.par.kids.Remove(t); else roots.Remove(g);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the Transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    if (c is MonoBehaviour mb) { Disable(mb, true); if (mb.awoken) Call(mb.msgs.OnDestroy, mb, null); }
                    c.go.comps.Remove(c);
                    c.Removed();
                    c.dead = true;
                    break;
                case ScriptableObject s:
                    var m = Msgs.Of(s.GetType());
                    Call(m.OnDisable, s, null);
                    Call(m.OnDestroy, s, null);
                    s.dead = true;
                    break;
                default:
                    o.dead = true;
                    break;
            }
        }

        static void Kill(GameObject g)
        {
            g.dying = true;
            foreach (var c in g.comps.ToArray())
                if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); if (mb.awoken && !mb.dead) Call(mb.msgs.OnDestroy, mb, null); }
            foreach (var k in g.transform.kids.ToArray()) Kill(k.go);
            foreach (var c in g.comps) { c.Removed(); c.dead = true; }
            g.dead = true;
        }

        static void ProcessDestroys()
        {
            for (int guard = 0; guard < 8 && destroys.Count > 0; guard++)
            {
                var due = new List<Object>();
                destroys.RemoveAll(x => { if (x.t > time + 1e-6) return false; due.Add(x.o); return true; });
                if (due.Count == 0) return;
                foreach (var o in due) DestroyNow(o);
            }
        }

        internal static IEnumerable<GameObject> AllObjects()
        {
            var stack = new Stack<Transform>();
            for (int i = roots.Count - 1; i >= 0; i--) stack.Push(roots[i].transform);
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                if (t.go.prefab || t.go.dead) continue;
                yield return t.go;
                for (int i = t.kids.Count - 1; i >= 0; i--) stack.Push(t.kids[i]);
            }
        }

        internal static List<Object> FindAll(Type type, bool inactive, bool first)
        {
            var l = new List<Object>();
            bool goType = type.IsAssignableFrom(typeof(GameObject));
            foreach (var g in AllObjects())
            {
                if (!inactive && !g.activeInHierarchy) continue;
                if (goType) l.Add(g);
                else foreach (var c in g.comps) if (type.IsInstanceOfType(c)) l.Add(c);
                if (first && l.Count > 0) break;
            }
            return l;
        }

        internal static Coroutine StartCo(MonoBehaviour mb, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (mb.dead || mb.go == null || !mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb, method = method, root = routine };
            c.stack.Add(routine);
            mb.cos.Add(c);
            routines.Add(c);
            Advance(c);
            return c;
        }

        static void Resume(int phase)
        {
            for (int i = 0, n = routines.Count; i < n; i++)
            {
                var c = routines[i];
                if (!c.done && Ready(c, phase)) Advance(c);
            }
        }

        static bool Ready(Coroutine c, int phase)
        {
            if (c.kind == 2) return phase == 2 && fixedSteps > c.fixedN;
            if (c.kind == 3) return phase == 3 && frame >= c.frame;
            if (phase != 0 || frame <= c.frame) return false;
            switch (c.kind)
            {
                case 1: return time >= c.until - 1e-6;
                case 4: try { return !((CustomYieldInstruction)c.wait).keepWaiting; } catch (Exception e) { Debug.LogException(e); c.Stop(); return false; }
                case 5: return ((Coroutine)c.wait).done;
                case 6: return ((AsyncOperation)c.wait).isDone;
                default: return true;
            }
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                if (c.owner.dead) { c.Stop(); return; }
                var top = c.stack[c.stack.Count - 1];
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.Stop(); return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.RemoveAt(c.stack.Count - 1);
                    if (c.stack.Count == 0) { c.Stop(); return; }
                    continue;
                }
                object y = top.Current;
                c.wait = y;
                c.frame = frame;
                switch (y)
                {
                    case CustomYieldInstruction _: c.kind = 4; break;
                    case IEnumerator e: c.stack.Add(e); continue;
                    case WaitForSeconds w: c.kind = 1; c.until = Time.time + w.seconds; break;
                    case WaitForFixedUpdate _: c.kind = 2; c.fixedN = fixedSteps; break;
                    case WaitForEndOfFrame _: c.kind = 3; c.frame = inEnd ? frame + 1 : frame; break;
                    case Coroutine _: c.kind = 5; break;
                    case AsyncOperation _: c.kind = 6; break;
                    default: c.kind = 0; break;
                }
                return;
            }
        }

        internal static void Write(string condition, string stack, LogType type)
        {
            string line = type == LogType.Log ? condition : type == LogType.Warning ? "Warning: " + condition
                : type == LogType.Exception ? condition + (string.IsNullOrEmpty(stack) ? "" : "\n" + stack) : "Error: " + condition;
            Out?.WriteLine(line);
            if (logDepth > 0) return;
            logDepth++;
            try { Log?.Invoke(line); Application.Raise(condition, stack, type); }
            catch (Exception e) { Out?.WriteLine("Exception in log handler: " + e); }
            finally { logDepth--; }
        }
    }
}
