// Stand-in for Unity (UnityEngine): the player loop driven by the host (EngineHost) and simulated Time.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        internal static float scaledTime, fixedTimeValue, unscaled, dt, udt;
        internal static bool inFixed;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime => inFixed ? fixedDeltaTime : dt;
        public static float unscaledDeltaTime => udt;
        public static float time => inFixed ? fixedTimeValue : scaledTime;
        public static float unscaledTime => unscaled;
        /// <summary>
        /// This reads the simulated unscaled clock, which FrameStep advances each frame, whereas
        /// Unity reports the wall-clock time since the player started.
        /// </summary>
        public static float realtimeSinceStartup => unscaled;
        public static int frameCount { get; internal set; }
    }

    public static class EngineHost
    {
        internal sealed class Invocation { public MonoBehaviour target; public string method; public float due; }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> comps = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        static readonly List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
        static readonly List<Component> pending = new List<Component>();
        internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        internal static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        static HashSet<int> keysNow = new HashSet<int>(), keysNext = new HashSet<int>();
        static HashSet<int> mouseNow = new HashSet<int>(), mouseNext = new HashSet<int>();
        static int suspend, prefabMode;
        static float fixedAccum;
        internal static bool inFrame;

        /// <summary>
        /// Each simulated frame advances the clocks by exactly this step, whereas Unity measures
        /// how long the frame really took.
        /// </summary>
        public static float FrameStep { get; set; } = 1f / 30f;
        public static bool QuitRequested { get; internal set; }
        public static event Action Ticked;

        public static void Reset()
        {
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            objects.Clear(); comps.Clear(); coroutines.Clear(); invokes.Clear(); operations.Clear(); destroyQueue.Clear(); pending.Clear();
            prefabs.Clear(); builders.Clear(); keysNow.Clear(); keysNext.Clear(); mouseNow.Clear(); mouseNext.Clear();
            Resources.placeholders.Clear();
            Physics2DWorld.Reset();
            SceneManager.ResetState();
            suspend = prefabMode = 0; fixedAccum = 0; inFrame = false;
            Time.scaledTime = Time.fixedTimeValue = Time.unscaled = Time.dt = Time.udt = 0; Time.frameCount = 0; Time.timeScale = 1; Time.fixedDeltaTime = 0.02f;
            FrameStep = 1f / 30f; QuitRequested = false; Ticked = null;
            DG.Tweening.DOTween.DropAll();
        }

        public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Frame(); }
        public static void RunFor(float seconds) { float end = Time.unscaled + seconds - 1e-5f; while (Time.unscaled < end) Frame(); }
        public static bool RunUntil(Func<bool> cond, float maxSeconds)
        {
            float end = Time.unscaled + maxSeconds - 1e-5f;
            while (!cond()) { if (Time.unscaled >= end) return false; Frame(); }
            return true;
        }

        public static void RegisterPrefab(string resourcesPath, Object prefab)
        {
            var go = prefab as GameObject ?? (prefab as Component)?.gameObject;
            if (go != null) foreach (var g in go.transform.Walk()) g.isPrefab = true;
            prefabs[Resources.Key(resourcesPath)] = prefab;
        }
        // Builds a prefab without any message reaching it (a prefab asset never wakes), registers and returns it.
        public static T RegisterPrefab<T>(string resourcesPath, Func<T> build) where T : Object
        {
            prefabMode++;
            T p;
            try { p = build(); } finally { prefabMode--; }
            RegisterPrefab(resourcesPath, p);
            return p;
        }
        public static void SetSceneBuilder(int buildIndex, Action builder) => builders[buildIndex] = builder;
        public static void PressKey(KeyCode k) => keysNext.Add((int)k);
        public static void PressMouse(int button) => mouseNext.Add(button);
        internal static bool IsKeyDown(KeyCode k) => keysNow.Contains((int)k);
        internal static bool IsMouseDown(int button) => mouseNow.Contains(button);
        // Sends OnApplicationFocus(focused) to every live MonoBehaviour, as the player does when the app gains/loses focus.
        public static void SetFocus(bool focused) { foreach (var mb in LiveBehaviours()) EngineMessages.Send(mb, "OnApplicationFocus", focused); }

        // Sends a message by name (with an optional argument) to every awake MonoBehaviour on the GameObject.
        internal static void SendMessageToGameObject(GameObject go, string msg, object arg = null)
        {
            foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) EngineMessages.Send(mb, msg, arg);
        }

        internal static void Log(Exception e) => Console.Error.WriteLine(e);

        // ---- registry and activation ----
        internal static void Register(GameObject g)
        {
            if (prefabMode > 0) g.isPrefab = true;
            g.sceneIndex = SceneManager.activeIndex;
            objects.Add(g);
        }
        internal static IEnumerable<GameObject> LiveObjects() { foreach (var g in objects.ToArray()) if (!g.destroyed && !g.isPrefab) yield return g; }
        internal static IEnumerable<Object> FindLive(Type t)
        {
            if (t == typeof(GameObject)) { foreach (var g in LiveObjects()) if (g.activeInHierarchy) yield return g; yield break; }
            foreach (var c in comps.ToArray()) if (!c.destroyed && t.IsInstanceOfType(c) && c.go.activeInHierarchy) yield return c;
        }
        static IEnumerable<MonoBehaviour> LiveBehaviours()
        {
            foreach (var c in comps.ToArray()) if (c is MonoBehaviour mb && !mb.destroyed && mb.awoken && mb.go.activeInHierarchy) yield return mb;
        }
        internal static void AddedComponent(Component c) { comps.Add(c); Refresh(c); }
        internal static void Track(Component c) => comps.Add(c);
        internal static void Suspend() => suspend++;
        internal static void Resume()
        {
            if (--suspend > 0) return;
            var list = pending.ToArray(); pending.Clear();
            var seen = new HashSet<Component>();
            foreach (var c in list) if (seen.Add(c)) Refresh(c);
        }
        internal static void RefreshTree(GameObject g) { foreach (var o in g.transform.Walk()) foreach (var c in o.components.ToArray()) Refresh(c); }
        internal static void Refresh(Component c)
        {
            if (suspend > 0) { pending.Add(c); return; }
            if (c.destroyed || c.go == null || c.go.destroyed || c.go.isPrefab) return;
            bool act = c.go.activeInHierarchy;
            if (act && !c.awoken)
            {
                c.awoken = true;
                try { c.EngineAwake(); } catch (Exception e) { Log(e); }
                if (c is MonoBehaviour) EngineMessages.Send(c, "Awake");
                if (c.destroyed) return;
                act = c.go.activeInHierarchy;
            }
            if (c is Behaviour b)
            {
                bool want = act && b.enabled && b.awoken;
                if (want && !b.enabledState) { b.enabledState = true; if (b is MonoBehaviour) EngineMessages.Send(b, "OnEnable"); }
                else if (!want && b.enabledState) { b.enabledState = false; if (b is MonoBehaviour) EngineMessages.Send(b, "OnDisable"); }
            }
            if (!act && c is MonoBehaviour mb) mb.StopAllCoroutines();
        }

        // ---- destruction ----
        internal static void ScheduleDestroy(Object o, float delay) => destroyQueue.Add((o, Time.time + delay));
        internal static void DestroyNow(Object o, bool immediate)
        {
            if (o.destroyed) return;
            if (o is Transform) { Console.Error.WriteLine("Destroying the Transform component is not permitted; destroy the GameObject instead."); return; }
            if (o is GameObject g)
            {
                var tree = g.transform.Walk();
                foreach (var x in tree) foreach (var c in x.components.ToArray()) Disable(c);
                foreach (var x in tree) foreach (var c in x.components.ToArray()) if (c.awoken && c is MonoBehaviour && !c.destroyed) EngineMessages.Send(c, "OnDestroy");
                g.transform.parentT?.children.Remove(g.transform);
                g.transform.parentT = null;
                foreach (var x in tree) { x.destroyed = true; foreach (var c in x.components) Kill(c); }
                return;
            }
            if (o is Component comp)
            {
                Disable(comp);
                if (comp.awoken && comp is MonoBehaviour) EngineMessages.Send(comp, "OnDestroy");
                Kill(comp);
                comp.go?.components.Remove(comp);
                return;
            }
            // A ScriptableObject gets only OnDestroy here, whereas Unity also sends it OnDisable
            // before OnDestroy when it is destroyed.
            if (o is ScriptableObject) EngineMessages.Send(o, "OnDestroy");
            o.destroyed = true;
        }
        static void Disable(Component c)
        {
            if (c is Behaviour b && b.enabledState) { b.enabledState = false; if (b is MonoBehaviour) EngineMessages.Send(b, "OnDisable"); }
        }
        static void Kill(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); invokes.RemoveAll(i => i.target == mb); }
        }
        internal static void DestroySceneObjects()
        {
            foreach (var g in objects.ToArray())
                if (!g.destroyed && !g.isPrefab && g.transform.parentT == null && !g.dontDestroy) DestroyNow(g, true);
        }
        internal static void LoadSceneNow(int index, LoadSceneMode mode)
        {
            int prev = SceneManager.activeIndex;
            if (mode == LoadSceneMode.Single) DestroySceneObjects();
            SceneManager.activeIndex = index; // objects built now belong to the loaded scene
            Suspend();
            try { if (builders.TryGetValue(index, out var b)) b(); }
            catch (Exception e) { Log(e); }
            finally { Resume(); }
            if (mode == LoadSceneMode.Additive) SceneManager.activeIndex = prev;
            SceneManager.RaiseLoaded(new Scene(index), mode);
        }

        // ---- the frame ----
        static void Frame()
        {
            inFrame = true;
            try
            {
                Time.frameCount++;
                Time.udt = FrameStep; Time.dt = FrameStep * Time.timeScale;
                Time.unscaled += Time.udt; Time.scaledTime += Time.dt;
                (keysNow, keysNext) = (keysNext, keysNow); keysNext.Clear();
                (mouseNow, mouseNext) = (mouseNext, mouseNow); mouseNext.Clear();

                RunStarts();
                // No cap applies to the accumulated time, so this loop runs as many fixedDeltaTime
                // steps as FrameStep × timeScale covers. For example, FrameStep 1/30 with
                // timeScale 30 adds 1 s and runs 50 steps of 0.02. Unity limits a frame's
                // deltaTime to Time.maximumDeltaTime, which bounds the FixedUpdate steps one frame
                // can run.
                fixedAccum += Time.dt;
                float fdt = Time.fixedDeltaTime;
                while (fdt > 0 && fixedAccum >= fdt - 1e-6f)
                {
                    fixedAccum -= fdt;
                    Time.fixedTimeValue += fdt;
                    Time.inFixed = true;
                    try
                    {
                        foreach (var mb in Running()) EngineMessages.Send(mb, "FixedUpdate");
                        Physics2DWorld.Step(fdt);
                    }
                    finally { Time.inFixed = false; }
                }
                RunStarts();
                foreach (var mb in Running()) EngineMessages.Send(mb, "Update");
                try { Ticked?.Invoke(); } catch (Exception e) { Log(e); }
                RunInvokes();
                RunCoroutines(false);
                foreach (var c in comps.ToArray())
                    if (!c.destroyed && c.awoken && c.go.activeInHierarchy && (!(c is Behaviour b) || b.enabled))
                        try { c.EngineUpdate(); } catch (Exception e) { Log(e); }
                foreach (var mb in Running()) EngineMessages.Send(mb, "LateUpdate");
                RunCoroutines(true);
                for (int guard = 0; guard < 8; guard++)
                {
                    var due = destroyQueue.FindAll(d => d.due <= Time.scaledTime + 1e-5f);
                    if (due.Count == 0) break;
                    destroyQueue.RemoveAll(d => d.due <= Time.scaledTime + 1e-5f);
                    foreach (var d in due) DestroyNow(d.obj, false);
                }
                foreach (var op in operations.ToArray()) if (op.Tick()) operations.Remove(op);
                objects.RemoveAll(g => g.destroyed);
                comps.RemoveAll(c => c.destroyed);
                coroutines.RemoveAll(c => c.done);
            }
            finally { inFrame = false; }
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            foreach (var c in comps.ToArray())
                if (c is MonoBehaviour mb && mb.started && mb.enabledState && !mb.destroyed && mb.go.activeInHierarchy) yield return mb;
        }
        static void RunStarts()
        {
            foreach (var c in comps.ToArray())
                if (c is MonoBehaviour mb && !mb.started && mb.enabledState && !mb.destroyed && mb.go.activeInHierarchy)
                { mb.started = true; EngineMessages.Send(mb, "Start"); }
        }
        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (i.due > Time.scaledTime + 1e-5f || !invokes.Contains(i)) continue;
                invokes.Remove(i);
                if (i.target) EngineMessages.Send(i.target, i.method);
            }
        }
        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (!co.owner || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
                bool ready;
                try { ready = co.Ready(endOfFrame); } catch (Exception e) { Log(e); co.done = true; continue; }
                if (ready) co.Advance();
            }
        }
    }
}
