// Stand-in for Unity (UnityEngine): the engine's frame loop and lifecycle (Awake, OnEnable, Start, Update,
// FixedUpdate, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit), coroutines (null, WaitForSeconds,
// WaitForFixedUpdate, a Coroutine, a nested IEnumerator), Invoke, Destroy and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<RunningCoroutine> coroutines = new List<RunningCoroutine>();
        static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), (MethodInfo method, int parameters)> methodCache = new Dictionary<(Type, string), (MethodInfo, int)>();
        static readonly Dictionary<Type, int> orderCache = new Dictionary<Type, int>();
        internal static int buildDepth;
        internal static string pendingScene;
        internal static bool quitting;
        internal static bool inFixedStep;

        // Hooks that the physics and UI parts of the stand-in register.
        internal static event Action FixedStepHook;
        internal static event Action LayoutHook;

        internal static void Reset()
        {
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
            buildDepth = 0; pendingScene = null; quitting = false; inFixedStep = false;
            Time.Reset();
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (buildDepth > 0) go.pendingBuild = true;
        }

        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(g => g.IsLive).ToList();

        static int Order(MonoBehaviour mb)
        {
            Type t = mb.GetType();
            if (!orderCache.TryGetValue(t, out int order))
                orderCache[t] = order = t.GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0;
            return order;
        }

        // In execution order; the same order keeps the list's order (OrderBy is stable).
        static List<MonoBehaviour> InOrder(IEnumerable<MonoBehaviour> list) => list.OrderBy(Order).ToList();

        static (MethodInfo method, int parameters) Method(Type t, string name)
        {
            if (methodCache.TryGetValue((t, name), out var cached)) return cached;
            MethodInfo m = null;
            for (Type k = t; k != null && m == null; k = k.BaseType)
                m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && !x.IsAbstract);
            return methodCache[(t, name)] = (m, m?.GetParameters().Length ?? 0);
        }

        // Calls a message by name, as Unity does, with the arguments it takes.
        internal static object Invoke(object target, string name, params object[] args)
        {
            var (m, n) = Method(target.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, n == 0 ? null : args.Take(n).ToArray());
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                if (Host.ThrowExceptions) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                return null;
            }
        }

        static bool Has(MonoBehaviour mb, string name) => Method(mb.GetType(), name).method != null;

        // ---------------------------------------------------------------- lifecycle
        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && c.gameObject.IsLive && c.gameObject.activeInHierarchy) Activate(mb);
        }

        static void Activate(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                behaviours.Add(mb);
                Invoke(mb, "Awake");
                if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            }
            if (mb.enabled && !mb.onEnableCalled)
            {
                mb.onEnableCalled = true;
                Invoke(mb, "OnEnable");
            }
        }

        static void Deactivate(MonoBehaviour mb)
        {
            if (mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Invoke(mb, "OnDisable");
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.gameObject.IsLive || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled) Activate(mb); else Deactivate(mb);
        }

        internal static void HierarchyActivationChanged(GameObject root)
        {
            foreach (Transform t in root.transform.SelfAndDescendants())
            {
                GameObject go = t.gameObject;
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (go.IsLive && go.activeInHierarchy) Activate(mb);
                    else
                    {
                        Deactivate(mb);
                        coroutines.RemoveAll(c => c.owner == mb);
                    }
                }
            }
        }

        // Awake/OnEnable for what a scene builder made, all at once, in execution order.
        internal static void FinishBuild()
        {
            var built = objects.Where(g => g.pendingBuild).ToList();
            foreach (GameObject g in built) g.pendingBuild = false;
            foreach (MonoBehaviour mb in InOrder(built.Where(g => g.IsLive && g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>())))
                if (mb.gameObject.activeInHierarchy) Activate(mb);
        }

        static List<MonoBehaviour> Running() =>
            InOrder(behaviours.Where(b => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy && b.gameObject.IsLive));

        static void CallStarts()
        {
            foreach (MonoBehaviour mb in Running())
            {
                if (mb.started || mb.destroyed || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                Invoke(mb, "Start");
            }
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in Running())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled && Has(mb, message)) Invoke(mb, message);
        }

        // ---------------------------------------------------------------- frame
        internal static void Frame()
        {
            // Each frame advances time by a fixed step, 1/targetFrameRate, or 1/60 s when no
            // target is set, so deltaTime never reflects elapsed wall-clock time, unlike Unity,
            // which measures it.
            float dt = (Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 60f);
            Time.BeginFrame(dt);

            CallStarts();
            while (Time.fixedTimeField + Time.fixedDeltaTime <= Time.timeField + 1e-6f)
            {
                Time.fixedTimeField += Time.fixedDeltaTime;
                inFixedStep = true;
                CallAll("FixedUpdate");
                FixedStepHook?.Invoke();
                inFixedStep = false;
                ResumeCoroutines(Wait.Fixed);
            }

            CallStarts();
            CallAll("Update");
            RunInvokes();
            ResumeCoroutines(Wait.Frame);
            CallAll("LateUpdate");
            LayoutHook?.Invoke();
            ProcessDestroys();
            if (pendingScene != null)
            {
                string s = pendingScene;
                pendingScene = null;
                LoadSceneNow(s);
            }
        }


        // ---------------------------------------------------------------- destroy
        internal static void ScheduleDestroy(Object obj, float t) => destroyQueue.Add((obj, Time.timeField + t));

        static void ProcessDestroys()
        {
            var due = destroyQueue.Where(d => d.time <= Time.timeField + 1e-6f).ToList();
            destroyQueue.RemoveAll(d => d.time <= Time.timeField + 1e-6f);
            foreach (var d in due) DestroyNow(d.obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            // A Transform reaches the empty branch below, where nothing is destroyed and nothing
            // is logged; Unity instead logs an error that a Transform component can't be destroyed
            // and that the GameObject should be destroyed instead.
            if (obj is GameObject go)
            {
                var all = go.transform.SelfAndDescendants().Reverse().ToList();
                foreach (Transform t in all)
                    foreach (Component c in t.gameObject.components.ToList()) DestroyComponent(c);
                foreach (Transform t in all) { t.gameObject.destroyed = true; t.destroyed = true; objects.Remove(t.gameObject); }
                go.transform.parentField?.children.Remove(go.transform);
                go.transform.parentField = null;
            }
            else if (obj is Transform) { }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed || c is Transform) return;
            if (c is MonoBehaviour mb)
            {
                Deactivate(mb);
                if (mb.awoken) Invoke(mb, "OnDestroy");
                coroutines.RemoveAll(r => r.owner == mb);
                invokes.RemoveAll(i => i.owner == mb);
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        // ---------------------------------------------------------------- scenes
        internal static void LoadSceneNow(string name)
        {
            if (!Host.scenes.TryGetValue(name, out Action builder))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject root in objects.Where(g => g.IsLive && g.transform.parent == null && !g.dontDestroyOnLoad).ToList())
                DestroyNow(root);
            SceneManager.activeScene = new Scene(name);
            Build(builder);
            SceneManager.RaiseSceneLoaded(SceneManager.activeScene, LoadSceneMode.Single);
        }

        internal static void Build(Action builder)
        {
            buildDepth++;
            try { builder(); }
            finally { buildDepth--; }
            if (buildDepth == 0) FinishBuild();
        }

        internal static void Quit()
        {
            if (quitting) return;
            foreach (MonoBehaviour mb in behaviours.Where(b => !b.destroyed).ToList()) Invoke(mb, "OnApplicationQuit");
            quitting = true;
        }

        // ---------------------------------------------------------------- invoke
        class PendingInvoke { public MonoBehaviour owner; public string method; public float time; }

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay) =>
            invokes.Add(new PendingInvoke { owner = mb, method = method, time = Time.timeField + delay });

        static void RunInvokes()
        {
            foreach (PendingInvoke i in invokes.Where(i => i.time <= Time.timeField + 1e-6f).ToList())
            {
                invokes.Remove(i);
                // A method name that matches nothing is skipped silently, because Invoke returns
                // null; Unity logs an error that the method couldn't be called.
                if (!i.owner.destroyed) Invoke(i.owner, i.method);
            }
        }

        // ---------------------------------------------------------------- coroutines
        internal enum Wait { Frame, Seconds, Fixed, Coroutine }

        internal class RunningCoroutine
        {
            public MonoBehaviour owner;
            public Coroutine handle;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public Wait wait;
            public float until;
            public int frame;
            public Coroutine waitFor;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            var rc = new RunningCoroutine { owner = owner, handle = new Coroutine() };
            rc.stack.Push(routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.gameObject.name}' is inactive!");
                rc.handle.done = true;
                return rc.handle;
            }
            coroutines.Add(rc);
            Advance(rc);
            return rc.handle;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine handle)
        {
            foreach (RunningCoroutine rc in coroutines.Where(c => c.owner == owner && c.handle == handle).ToList())
            {
                rc.handle.done = true;
                coroutines.Remove(rc);
            }
        }

        static void Advance(RunningCoroutine rc)
        {
            while (true)
            {
                IEnumerator top = rc.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(rc);
                    if (Host.ThrowExceptions) throw;
                    return;
                }
                if (!coroutines.Contains(rc)) return;
                if (!more)
                {
                    rc.stack.Pop();
                    if (rc.stack.Count == 0) { Finish(rc); return; }
                    continue;
                }
                object y = top.Current;
                switch (y)
                {
                    case null:
                        rc.wait = Wait.Frame; rc.frame = Time.frameCount; return;
                    case WaitForSeconds w:
                        rc.wait = Wait.Seconds; rc.until = Time.timeField + w.seconds; return;
                    case WaitForFixedUpdate _:
                        rc.wait = Wait.Fixed; return;
                    case Coroutine c:
                        if (c.done) continue;
                        rc.wait = Wait.Coroutine; rc.waitFor = c; return;
                    case IEnumerator nested:
                        rc.stack.Push(nested); continue;
                    default:
                        rc.wait = Wait.Frame; rc.frame = Time.frameCount; return;
                }
            }
        }

        // As in Unity, a coroutine waiting on this one goes on at once, in the same frame.
        static void Finish(RunningCoroutine rc)
        {
            rc.handle.done = true;
            coroutines.Remove(rc);
            foreach (RunningCoroutine w in coroutines.Where(w => w.wait == Wait.Coroutine && w.waitFor == rc.handle).ToList()) Advance(w);
        }

        static void ResumeCoroutines(Wait phase)
        {
            foreach (RunningCoroutine rc in coroutines.ToList())
            {
                if (!coroutines.Contains(rc)) continue;
                if (rc.owner.destroyed || !rc.owner.gameObject.activeInHierarchy) { Finish(rc); continue; }
                bool ready = phase == Wait.Fixed ? rc.wait == Wait.Fixed : rc.wait switch
                {
                    Wait.Frame => rc.frame < Time.frameCount,
                    Wait.Seconds => Time.timeField + 1e-6f >= rc.until,
                    Wait.Coroutine => rc.waitFor.done,
                    _ => false
                };
                if (ready) Advance(rc);
            }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal bool done;
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public static class Time
    {
        internal static float timeField, unscaledTimeField, fixedTimeField, deltaTimeField, unscaledDeltaTimeField;
        internal static int frameCountField;
        static float timeScaleField = 1f;

        internal static void Reset()
        {
            timeField = unscaledTimeField = fixedTimeField = deltaTimeField = unscaledDeltaTimeField = 0f;
            frameCountField = 0; timeScaleField = 1f; fixedDeltaTime = 0.02f;
        }

        internal static void BeginFrame(float unscaled)
        {
            frameCountField++;
            unscaledDeltaTimeField = unscaled;
            deltaTimeField = unscaled * timeScaleField;
            unscaledTimeField += unscaled;
            timeField += deltaTimeField;
        }

        public static float time => Engine.inFixedStep ? fixedTimeField : timeField;
        public static float deltaTime => Engine.inFixedStep ? fixedDeltaTime : deltaTimeField;
        public static float unscaledDeltaTime => unscaledDeltaTimeField;
        public static float unscaledTime => unscaledTimeField;
        public static float fixedTime => fixedTimeField;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount => frameCountField;
        public static float timeScale { get => timeScaleField; set => timeScaleField = Mathf.Max(0f, value); }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// This is fixed at true; Unity gives false in the editor outside Play Mode.
        /// </summary>
        public static bool isPlaying => true;
        public static void Quit() => Engine.Quit();
    }


    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; }
        internal Scene(string name) { this.name = name; }
    }

    public static class SceneManager
    {
        internal static Scene activeScene;
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        internal static void RaiseSceneLoaded(Scene s, LoadSceneMode m) => sceneLoaded?.Invoke(s, m);
        internal static void ClearHandlers() => sceneLoaded = null;
        public static Scene GetActiveScene() => activeScene;
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
        /// <summary>
        /// The mode is ignored, so an additive load still destroys every root object not marked
        /// dontDestroyOnLoad and replaces the active scene, unlike Unity, which keeps the open
        /// scenes and adds the new one.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.pendingScene = sceneName;
    }
}
