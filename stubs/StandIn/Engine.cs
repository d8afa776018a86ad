// The stand-in of Unity's player loop. It holds the scene's root objects and runs, frame by frame:
// posted work (web replies, device input), Start, Update, Start of the scripts enabled during
// Update, Invoke, coroutines, LateUpdate, end-of-frame coroutines and the destroy queue, then
// advances Time by a fixed step. Awake / OnEnable / OnDisable / OnDestroy are called as objects
// are added, activated, deactivated and destroyed.
// Exceptions thrown by scripts are logged and the loop goes on, as in the engine.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Engine
    {
        static readonly List<GameObject> s_Roots = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<(Object obj, float at)> s_DestroyQueue = new List<(Object, float)>();
        static readonly ConcurrentQueue<Action> s_Posted = new ConcurrentQueue<Action>();
        static readonly List<Action> s_Systems = new List<Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        static Thread s_MainThread = Thread.CurrentThread;

        /// <summary>Seconds of game time per frame (setting UNITY_FRAME_TIME, default 1/30).</summary>
        public static float FrameTime = ParseFloat(Environment.GetEnvironmentVariable("UNITY_FRAME_TIME"), 1f / 30f);
        public static bool QuitRequested;

        static float ParseFloat(string s, float d) =>
            float.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float v) ? v : d;

        /// <summary>Work to run on the main thread at the start of the next frame (thread-safe).</summary>
        public static void Post(Action a) => s_Posted.Enqueue(a);

        /// <summary>A stand-in library's per-frame step (tweens, device), run after Update.</summary>
        public static void AddSystem(Action a) { if (!s_Systems.Contains(a)) s_Systems.Add(a); }

        public static bool IsMainThread => Thread.CurrentThread == s_MainThread;

        /// <summary>Drops every object, loaded bundle and all loop state: a fresh, empty scene at time zero.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_Roots.ToList()) DestroyNow(go);
            AssetBundle.UnloadAllAssetBundles(true);
            s_Roots.Clear();
            s_Behaviours.Clear();
            s_DestroyQueue.Clear();
            while (s_Posted.TryDequeue(out _)) { }
            Time.Reset();
            QuitRequested = false;
            InstallSyncContext();
        }

        /// <summary>Async continuations (await) resume on the main thread inside the loop, as in Unity.</summary>
        public static void InstallSyncContext()
        {
            s_MainThread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new LoopSyncContext());
        }

        sealed class LoopSyncContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => s_Posted.Enqueue(() => d(state));
            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsMainThread) d(state);
                else
                {
                    using var done = new ManualResetEventSlim();
                    s_Posted.Enqueue(() => { try { d(state); } finally { done.Set(); } });
                    done.Wait();
                }
            }
            public override SynchronizationContext CreateCopy() => this;
        }

        // ---- scene -------------------------------------------------------------------------------

        internal static void AddRoot(GameObject go) { if (!s_Roots.Contains(go)) s_Roots.Add(go); }
        internal static void RemoveRoot(GameObject go) => s_Roots.Remove(go);
        internal static int RootIndex(GameObject go) => s_Roots.IndexOf(go);

        public static IEnumerable<GameObject> Roots() => s_Roots.Where(g => !g.m_Destroyed).ToList();

        public static IEnumerable<GameObject> AllSceneObjects() =>
            Roots().SelectMany(r => r.SelfAndDescendants(true)).ToList();

        /// <summary>The scene's active objects, in the order of AllSceneObjects; inactive branches are not walked.</summary>
        public static IEnumerable<GameObject> ActiveSceneObjects() =>
            Roots().SelectMany(r => r.SelfAndDescendants(false)).ToList();

        // ---- life cycle --------------------------------------------------------------------------

        internal static MethodInfo FindMethod(Type type, string name, int args = 0)
        {
            var key = (type, name, args);
            lock (s_Methods)
            {
                if (s_Methods.TryGetValue(key, out MethodInfo m)) return m;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == args && !mi.IsGenericMethodDefinition);
                    if (m != null) break;
                }
                s_Methods[key] = m;
                return m;
            }
        }

        static void Call(MonoBehaviour mb, string message)
        {
            MethodInfo m = FindMethod(mb.GetType(), message);
            if (m == null) return;
            Guard(() =>
            {
                object r = m.Invoke(mb, null);
                if (r is IEnumerator e && mb.gameObject.activeInHierarchy) StartCoroutine(mb, e);
            });
        }

        internal static void CallMessage(MonoBehaviour mb, string message, object arg)
        {
            MethodInfo m = arg == null ? FindMethod(mb.GetType(), message) : null;
            if (m == null) m = FindMethod(mb.GetType(), message, 1);
            if (m == null) return;
            Guard(() => m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }));
        }

        /// <summary>Runs script code as the engine does: an exception is logged, not thrown on.</summary>
        public static void Guard(Action a)
        {
            try { a(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void AwakeAndEnable(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.m_Destroyed) return;
            Register(mb);
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Call(mb, "Awake");
            }
            if (mb.m_Enabled && !mb.m_OnEnableCalled && mb.gameObject.activeInHierarchy && !mb.m_Destroyed)
            {
                mb.m_OnEnableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        // A behaviour that has woken stays in s_Behaviours until it is destroyed, so only one that
        // has not woken yet can be missing (Invoke may have added it before its Awake).
        static void Register(MonoBehaviour mb)
        {
            if (!mb.m_Awoken && !s_Behaviours.Contains(mb)) s_Behaviours.Add(mb);
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_OnEnableCalled) return;
            mb.m_OnEnableCalled = false;
            Call(mb, "OnDisable");
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !mb.gameObject.activeInHierarchy) return;
            if (mb.m_Enabled) AwakeAndEnable(mb);
            else Disable(mb);
        }

        internal static void Activate(GameObject go)
        {
            foreach (GameObject g in go.SelfAndDescendants(false).ToList())
                foreach (Component c in g.m_Components.ToList())
                    if (g.activeInHierarchy) AwakeAndEnable(c);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (GameObject g in SubtreeActiveSelf(go))
                foreach (Component c in g.m_Components.ToList())
                    if (c is MonoBehaviour mb)
                    {
                        mb.m_Coroutines.Clear();
                        Disable(mb);
                    }
        }

        // Objects under go that were active before go itself was switched off.
        static List<GameObject> SubtreeActiveSelf(GameObject go)
        {
            var list = new List<GameObject>();
            var stack = new Stack<Transform>();
            stack.Push(go.transform);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                if (t.m_GameObject != go && !t.m_GameObject.m_ActiveSelf) continue;
                list.Add(t.m_GameObject);
                for (int i = t.m_Children.Count - 1; i >= 0; i--) stack.Push(t.m_Children[i]);
            }
            return list;
        }

        internal static void ScheduleDestroy(Object obj, float delay) => s_DestroyQueue.Add((obj, Time.time + delay));

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                var all = go.SelfAndDescendants(true).ToList();
                bool active = go.activeInHierarchy;
                if (active)
                    foreach (GameObject g in all)
                        if (g.activeInHierarchy)
                            foreach (MonoBehaviour mb in g.m_Components.OfType<MonoBehaviour>().ToList()) Disable(mb);
                foreach (GameObject g in all)
                    foreach (Component c in g.m_Components.ToList()) DestroyComponent(c);
                if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
                else RemoveRoot(go);
                foreach (GameObject g in all) g.m_Destroyed = true;
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is MonoBehaviour mb && mb.gameObject.activeInHierarchy) Disable(mb);
                DestroyComponent(c);
                c.gameObject.m_Components.Remove(c);
            }
            else obj.m_Destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                mb.m_Coroutines.Clear();
                mb.m_Invokes.Clear();
                if (mb.m_Awoken) Call(mb, "OnDestroy");
                s_Behaviours.Remove(mb);
            }
            c.m_Destroyed = true;
        }

        // ---- coroutines and Invoke ---------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            owner.m_Coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in owner.m_Coroutines.Where(x => match(x)).ToList())
            {
                c.m_Done = true;
                owner.m_Coroutines.Remove(c);
            }
        }

        // Runs the coroutine until its next yield and records what it waits on.
        static void Advance(Coroutine c)
        {
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.m_Done) return;
                if (!more)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { c.m_Stack.Push(nested); continue; }
                c.m_Wait = y;
                c.m_WaitStart = Time.time;
                c.m_WaitFrame = Time.frameCount;
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.m_Done = true;
            c.m_Owner.m_Coroutines.Remove(c);
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            object w = c.m_Wait;
            switch (w)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds s: return !endOfFrame && Time.time - c.m_WaitStart >= s.m_Seconds - 1e-5f;
                // WaitForSecondsRealtime is measured here on game time (Time.time) from when the
                // wait began, unlike Unity, which counts it in real time that ignores timeScale.
                case WaitForSecondsRealtime r: return !endOfFrame && Time.time - c.m_WaitStart >= r.waitTime - 1e-5f;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                case Coroutine other: return !endOfFrame && other.m_Done;
                // Any other yielded value, including null and WaitForFixedUpdate, resumes in the
                // next frame's coroutine pass after Update. In Unity, WaitForFixedUpdate resumes
                // after the physics step, which this loop does not run.
                default: return !endOfFrame && Time.frameCount > c.m_WaitFrame;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToList())
            {
                if (mb.m_Destroyed || mb.m_Coroutines.Count == 0) continue;
                foreach (Coroutine c in mb.m_Coroutines.ToList())
                    if (!c.m_Done && Ready(c, endOfFrame)) Advance(c);
            }
        }

        public sealed class InvokeEntry
        {
            public string Method;
            public float At, Repeat;
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float repeat)
        {
            Register(mb);
            mb.m_Invokes.Add(new InvokeEntry { Method = method, At = Time.time + delay, Repeat = repeat });
        }

        static void RunInvokes()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToList())
            {
                foreach (InvokeEntry e in mb.m_Invokes.ToList())
                {
                    if (mb.m_Destroyed || Time.time < e.At - 1e-5f || !mb.m_Invokes.Contains(e)) continue;
                    if (e.Repeat > 0) e.At += e.Repeat;
                    else mb.m_Invokes.Remove(e);
                    if (mb.gameObject.activeInHierarchy || e.Repeat <= 0) Call(mb, e.Method);
                }
            }
        }

        // ---- the frame ---------------------------------------------------------------------------

        static bool Running(MonoBehaviour mb) => !mb.m_Destroyed && mb.m_Enabled && mb.m_OnEnableCalled && mb.gameObject.activeInHierarchy;

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToList())
                if (!mb.m_Started && Running(mb))
                {
                    mb.m_Started = true;
                    Call(mb, "Start");
                }
        }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            while (s_Posted.TryDequeue(out Action a)) Guard(a);
            Pointer.Tick();

            // No FixedUpdate or OnGUI message is sent anywhere in this frame, unlike Unity's
            // player loop, so scripts that depend on them never get those calls here.
            RunStarts();

            foreach (MonoBehaviour mb in s_Behaviours.ToList())
                if (mb.m_Started && Running(mb)) Call(mb, "Update");

            // Scripts enabled during Update start in the same frame, before its coroutines and
            // LateUpdate (the engine's delayed Start).
            RunStarts();
            RunInvokes();
            RunCoroutines(false);
            foreach (Action sys in s_Systems.ToList()) Guard(sys);

            foreach (MonoBehaviour mb in s_Behaviours.ToList())
                if (mb.m_Started && Running(mb)) Call(mb, "LateUpdate");

            RunCoroutines(true);

            foreach (var d in s_DestroyQueue.ToList())
                if (Time.time >= d.at - 1e-5f)
                {
                    s_DestroyQueue.Remove(d);
                    DestroyNow(d.obj);
                }

            Input.EndFrame();
            // Each frame advances game time by the same FrameTime, however long the frame took in
            // real time. In Unity, deltaTime follows the real frame duration.
            Time.Advance(FrameTime);
        }

        /// <summary>Runs frames for the given seconds of game time.</summary>
        public static void Run(float seconds)
        {
            float end = Time.time + seconds;
            while (Time.time < end - 1e-5f && !QuitRequested) Step();
        }

        /// <summary>Runs frames until the condition holds or the real-time limit passes.</summary>
        public static bool RunUntil(Func<bool> condition, float realSeconds = 10f, int sleepMs = 1)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed.TotalSeconds > realSeconds || QuitRequested) return false;
                Step();
                if (sleepMs > 0) Thread.Sleep(sleepMs);
            }
            return true;
        }

        internal static void RequestQuit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            foreach (MonoBehaviour mb in s_Behaviours.ToList())
                if (!mb.m_Destroyed) Call(mb, "OnApplicationQuit");
        }
    }
}
