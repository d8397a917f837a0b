// Stand-in for Unity's player loop: the host-side Engine (scenes, prefabs, frames), object lifecycle messages, coroutines and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static List<string> Log = new List<string>();
        // Exceptions thrown by the game's messages and coroutines (also written to Log, as Unity's console would show them).
        public static List<Exception> Exceptions = new List<Exception>();
        public static float FrameTime = 1f / 60f;

        static readonly List<GameObject> objects = new List<GameObject>();   // scene and DontDestroyOnLoad objects
        static readonly List<GameObject> assets = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Behaviour> toStart = new List<Behaviour>();
        static readonly List<Component> pending = new List<Component>();
        static readonly HashSet<Component> pendingSet = new HashSet<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Timed> scheduled = new List<Timed>();
        static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> prefabCache = new Dictionary<string, GameObject>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static int assetDepth, suspendDepth;
        static int? queuedScene;
        static readonly List<AsyncOperation> sceneOps = new List<AsyncOperation>();

        internal static double clock, fixedClock;
        internal static bool inFixed;
        internal static int frame;

        sealed class Timed { public double due; public GameObject target; public MonoBehaviour only; public string method; }

        internal static double Now { get { return inFixed ? fixedClock : clock; } }
        internal static bool AssetMode { get { return assetDepth > 0; } }
        internal static void AssetModeEnter() { assetDepth++; }
        internal static void AssetModeExit() { assetDepth--; }

        // ---------------------------------------------------------------- host API

        // A fresh app start: scene and DontDestroyOnLoad objects are gone (no messages); loaded assets are kept.
        public static void Reset()
        {
            foreach (GameObject go in objects) Forget(go);
            objects.Clear(); behaviours.Clear(); toStart.Clear(); pending.Clear(); pendingSet.Clear();
            coroutines.Clear(); scheduled.Clear(); destroyQueue.Clear(); sceneOps.Clear();
            queuedScene = null;
            assetDepth = suspendDepth = 0;
            clock = fixedClock = 0; inFixed = false; frame = 0;
            Time.fixedDeltaTime = 0.02f;
            Log.Clear(); Exceptions.Clear();
            Input.Reset(); Screen.width = 1280; Screen.height = 720;
            Physics.Reset(); GUI.Reset(); PlayerPrefs.Drop();
            AudioSource.Played.Clear(); AudioListener.pause = false;
            RenderSettings.skybox = null;
            Application.Reset(); Social.Reset();
            Random.Reset();
        }
        static void Forget(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
        }

        public static void RegisterScene(int index, Action build) { scenes[index] = build; }
        public static void RegisterPrefab(string path, Func<GameObject> build) { prefabs[path] = build; prefabCache.Remove(path); }

        // Destroys every root that is not DontDestroyOnLoad, then builds the scene; Awake/OnEnable run after the builder.
        public static void LoadScene(int index)
        {
            if (!scenes.TryGetValue(index, out Action build)) throw new ArgumentException("No scene registered with index " + index);
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.dontDestroy) DestroyNow(go);
            Application.loadedLevel = index;
            Suspend();
            try { build(); }
            finally { Resume(); }
        }

        internal static AsyncOperation QueueScene(int index)
        {
            queuedScene = index;
            var op = new AsyncOperation();
            sceneOps.Add(op);
            return op;
        }

        internal static void Schedule(float delay, GameObject target, string method) { Schedule(delay, target, method, null); }
        internal static void Schedule(float delay, GameObject target, string method, MonoBehaviour only)
        {
            scheduled.Add(new Timed { due = Now + delay, target = target, method = method, only = only });
        }

        public static List<GameObject> AllObjects() { return objects.FindAll(go => !go.destroyed); }
        internal static List<GameObject> Objects { get { return objects; } }
        internal static List<GameObject> Assets { get { return assets; } }

        public static void Run(float seconds)
        {
            double end = clock + seconds;
            do Frame(); while (clock < end - 1e-9);
        }

        public static void Frame()
        {
            Input.BeginFrame();
            frame++;
            clock += FrameTime;
            RunStarts();
            // Unity caps how many fixed steps one frame may catch up (Time.maximumDeltaTime); this
            // stub has no such cap, so a large FrameTime runs every fixedDeltaTime step that fits,
            // e.g. FrameTime 1 with fixedDeltaTime 0.02 gives 50 FixedUpdate passes in one frame.
            while (fixedClock + Time.fixedDeltaTime <= clock + 1e-9)
            {
                fixedClock += Time.fixedDeltaTime;
                inFixed = true;
                try
                {
                    Each("FixedUpdate");
                    Physics.StepTriggers();
                    ResumeCoroutines(c => c.wait is WaitForFixedUpdate);
                }
                finally { inFixed = false; }
            }
            RunStarts();
            Each("Update");
            ResumeCoroutines(ReadyAfterUpdate);
            RunScheduled();
            Each("LateUpdate");
            GUI.BeginPass();
            Each("OnGUI");
            GUI.EndPass();
            ResumeCoroutines(c => c.wait is WaitForEndOfFrame);
            RunDestroys();
            if (queuedScene.HasValue)
            {
                int index = queuedScene.Value;
                queuedScene = null;
                LoadScene(index);
                foreach (AsyncOperation op in sceneOps) op.isDone = true;
                sceneOps.Clear();
            }
        }

        // ---------------------------------------------------------------- prefabs (asset mode)

        internal static GameObject LoadPrefab(string path)
        {
            if (prefabCache.TryGetValue(path, out GameObject cached) && cached != null) return cached;
            if (!prefabs.TryGetValue(path, out Func<GameObject> build)) return null;
            assetDepth++;
            try { cached = build(); }
            finally { assetDepth--; }
            prefabCache[path] = cached;
            return cached;
        }

        internal static void Register(GameObject go) { (go.isAsset ? assets : objects).Add(go); }

        // ---------------------------------------------------------------- lifecycle

        internal static void Suspend() { suspendDepth++; }
        internal static void Resume()
        {
            if (--suspendDepth > 0) return;
            Component[] list = pending.ToArray();
            pending.Clear();
            pendingSet.Clear();
            foreach (Component c in list) Refresh(c);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.owner.isAsset) return;
            if (c is Behaviour b) behaviours.Add(b);
            Refresh(c);
        }

        internal static void RefreshTree(GameObject go)
        {
            if (go.isAsset) return;
            foreach (GameObject g in go.transform.Subtree())
                foreach (Component c in g.components.ToArray()) Refresh(c);
        }

        // Brings a component in line with its object's state: Awake once active, OnEnable/OnDisable as it goes live or not.
        internal static void Refresh(Component c)
        {
            if (c.destroyed || c.owner.isAsset) return;
            if (suspendDepth > 0)
            {
                if (pendingSet.Add(c)) pending.Add(c);
                return;
            }
            bool active = c.owner.activeInHierarchy;
            if (active && !c.awoken)
            {
                c.awoken = true;
                c.EngineAwake();
                if (c.destroyed) return;
                active = c.owner.activeInHierarchy;
            }
            if (c is Behaviour b)
            {
                bool live = active && b.enabledFlag;
                if (live && !b.live)
                {
                    b.live = true;
                    if (!b.started) toStart.Add(b);
                    b.EngineEnable();
                }
                else if (!live && b.live)
                {
                    b.live = false;
                    b.EngineDisable();
                }
            }
            if (!active && c is MonoBehaviour mb) mb.StopAllCoroutines();
        }

        static void RunStarts()
        {
            for (int i = 0; i < toStart.Count; i++)   // behaviours created by a Start are started in the same pass
            {
                Behaviour b = toStart[i];
                if (b.destroyed || b.started || !b.live) continue;
                b.started = true;
                b.EngineStart();
            }
            toStart.RemoveAll(b => b.destroyed || b.started);
        }

        static void Each(string message)
        {
            foreach (Behaviour b in behaviours.ToArray())
                if (b is MonoBehaviour mb && mb.live && mb.started && !mb.destroyed) Call(mb, message, null);
        }

        // Calls a message (any access modifier, inherited too) if the behaviour's type has it; a returned IEnumerator runs as a coroutine.
        internal static bool Call(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMessage(mb.GetType(), name);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine && mb.owner.activeInHierarchy) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
            catch (Exception e) { LogException(e); }
            return true;
        }

        static MethodInfo FindMessage(Type type, string name)
        {
            if (!messages.TryGetValue(type, out Dictionary<string, MethodInfo> byName))
                messages[type] = byName = new Dictionary<string, MethodInfo>();
            if (byName.TryGetValue(name, out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition
                        && (found == null || m.GetParameters().Length < found.GetParameters().Length))
                        found = m;
            byName[name] = found;
            return found;
        }

        internal static void LogException(Exception e)
        {
            Exceptions.Add(e);
            string where = e.StackTrace == null ? "" : " " + e.StackTrace.Split('\n')[0].Trim();
            Log.Add("Exception: " + e.GetType().Name + ": " + e.Message + where);
        }

        // ---------------------------------------------------------------- coroutines and scheduled calls

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (mb.owner.isAsset || !mb.owner.activeInHierarchy || mb.destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { routine = routine, owner = mb };
            mb.routines.Add(c);
            coroutines.Add(c);
            Step(c);   // runs synchronously up to its first yield
            return c;
        }

        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { LogException(e); more = false; }
            if (!more || c.done)
            {
                c.done = true;
                c.owner.routines.Remove(c);
                return;
            }
            c.wait = c.routine.Current;
            c.frame = frame;
            if (c.wait is WaitForSeconds w) c.until = Now + w.seconds;
        }

        static bool ReadyAfterUpdate(Coroutine c)
        {
            switch (c.wait)
            {
                case WaitForFixedUpdate _: return false;
                case WaitForEndOfFrame _: return false;
                case WaitForSeconds _: return c.frame < frame && clock >= c.until - 1e-9;
                case Coroutine inner: return inner.done;
                case AsyncOperation op: return op.isDone;
                default: return c.frame < frame;   // yield return null (or any other value): next frame
            }
        }

        static void ResumeCoroutines(Predicate<Coroutine> ready)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && ready(c)) Step(c);
            coroutines.RemoveAll(c => c.done);
        }

        static void RunScheduled()
        {
            foreach (Timed call in scheduled.ToArray())
            {
                if (call.due > clock + 1e-9) continue;
                scheduled.Remove(call);
                if (call.target == null) continue;
                if (ReferenceEquals(call.only, null)) call.target.SendMessage(call.method);
                else if (call.only != null) Call(call.only, call.method, null);   // Invoke: that behaviour only, unless destroyed
            }
        }

        // ---------------------------------------------------------------- Destroy

        internal static void QueueDestroy(Object obj, float t)
        {
            if (obj != null) destroyQueue.Add(new KeyValuePair<Object, double>(obj, Now + t));
        }

        static void RunDestroys()
        {
            foreach (var entry in destroyQueue.ToArray())
            {
                if (entry.Value > clock + 1e-9) continue;
                destroyQueue.Remove(entry);
                DestroyNow(entry.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                if (go.isAsset) { Debug.LogError("Destroying assets is not permitted to avoid data loss: " + go.name); return; }
                List<GameObject> tree = go.transform.Subtree();
                foreach (GameObject g in tree) foreach (Component c in g.components.ToArray()) Disable(c);
                foreach (GameObject g in tree) foreach (Component c in g.components.ToArray()) if (c.awoken) c.EngineDestroy();
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                foreach (GameObject g in tree) Forget(g);
                objects.RemoveAll(o => o.destroyed);
                behaviours.RemoveAll(b => b.destroyed);
            }
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            else if (obj is Component c)
            {
                if (c.owner.isAsset) return;
                Disable(c);
                if (c.awoken) c.EngineDestroy();
                c.destroyed = true;
                c.owner.components.Remove(c);
                if (c is Behaviour b) behaviours.Remove(b);
            }
            else obj.destroyed = true;
        }

        static void Disable(Component c)
        {
            if (c is Behaviour b && b.live) { b.live = false; b.EngineDisable(); }
            if (c is MonoBehaviour mb) mb.StopAllCoroutines();
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        internal object wait;
        internal int frame;
        internal double until;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Unlike Unity's AsyncOperation, which also offers progress and allowSceneActivation, this
        /// one has only isDone. Engine.Frame sets it once the queued scene has been built at the
        /// end of a frame.
        /// </summary>
        public bool isDone { get; internal set; }
    }

    /// <summary>
    /// This stub has no timeScale, unlike Unity. Time.time, deltaTime and WaitForSeconds therefore
    /// always advance at the full simulated rate and cannot be slowed or paused.
    /// </summary>
    public static class Time
    {
        public static float time { get { return (float)Engine.Now; } }
        public static float deltaTime { get { return Engine.inFixed ? fixedDeltaTime : Engine.FrameTime; } }
        /// <summary>
        /// Unity returns a smoothed measurement of recent frame times here. This stub returns
        /// FrameTime as it is, so a host change to FrameTime shows at once.
        /// </summary>
        public static float smoothDeltaTime { get { return Engine.FrameTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// In Unity this is real wall-clock time since startup. Here it is the simulated frame
        /// clock, which moves only by FrameTime per Engine.Frame, whatever real time passes.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)Engine.clock; } }
    }
}
