// Stand-in for the Unity engine (not Unity): the player loop that sends the scripts their messages in Unity's
// order, runs coroutines, Invoke and deferred Destroy, loads scenes and records what the stand-ins were asked.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStub
{
    public static class Engine
    {
        /// <summary>Where Resources.Load, Application.streamingAssetsPath and persistentDataPath point.</summary>
        public static string ResourcesPath, StreamingAssetsPath, PersistentDataPath;
        public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
        public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>Where the log and the stand-ins' reports are printed.</summary>
        public static Action<string> Output = Console.WriteLine;
        /// <summary>Everything the stand-ins were asked, as "[who] what" lines.</summary>
        public static readonly List<string> Reports = new List<string>();
        /// <summary>Exceptions thrown by the scripts' messages and callbacks (Unity logs them and goes on).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static int Frame { get; private set; }
        /// <summary>The stand-ins' settings ("name" = "value"), given by the Player's --set flags or by a test.</summary>
        public static readonly Dictionary<string, string> Settings = new Dictionary<string, string>();
        public static string Setting(string name, string defaultValue = null)
        {
            return Settings.TryGetValue(name, out var v) ? v : defaultValue;
        }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<KeyValuePair<string, AsyncOperation>> sceneLoads = new List<KeyValuePair<string, AsyncOperation>>();
        internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        internal static string activeScene = "";

        /// <summary>Starts a fresh, empty world: no objects, time zero, PlayerPrefs read again from persistentDataPath.</summary>
        public static void Reset(string resourcesPath, string persistentDataPath, string streamingAssetsPath)
        {
            ResourcesPath = resourcesPath;
            PersistentDataPath = persistentDataPath;
            StreamingAssetsPath = streamingAssetsPath;
            Directory.CreateDirectory(persistentDataPath);
            foreach (var go in objects)
            {
                foreach (var c in go.components) c.destroyed = true;
                go.destroyed = true;
            }
            objects.Clear(); behaviours.Clear(); routines.Clear(); invokes.Clear(); destroyQueue.Clear(); sceneLoads.Clear();
            keysUp.Clear(); Reports.Clear(); Exceptions.Clear();
            Frame = 0;
            activeScene = "";
            Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Time.Reset();
            Resources.ClearCache();
            PlayerPrefs.Load();
        }

        public static void Report(string who, string what)
        {
            var line = "[" + who + "] " + what;
            lock (Reports) Reports.Add(line);
            Output?.Invoke(line);
        }

        // ---- frames ----

        /// <summary>Runs one frame of dt unscaled seconds.</summary>
        public static void Tick(float dt)
        {
            Frame++;
            Time.Advance(dt);
            LoadPendingScenes();
            RunStarts();
            // No FixedUpdate or physics step is run in a frame; only Start, Update, Invoke,
            // coroutines, LateUpdate and deferred Destroy are.
            foreach (var mb in behaviours.ToArray())
                if (mb.started && mb.onEnabled && !mb.destroyed) Send(mb, "Update");
            RunInvokes();
            RunRoutines(false);
            foreach (var mb in behaviours.ToArray())
                if (mb.started && mb.onEnabled && !mb.destroyed) Send(mb, "LateUpdate");
            RunRoutines(true);
            RunDestroys();
            keysUp.Clear();
        }

        /// <summary>Runs frames of dt seconds for the given time.</summary>
        public static void Run(float seconds, float dt = 1 / 30f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += dt) Tick(dt);
        }

        /// <summary>Runs frames until done() holds; false if it did not within maxSeconds of game time.</summary>
        public static bool RunUntil(Func<bool> done, float maxSeconds = 30, float dt = 1 / 30f)
        {
            for (float t = 0; t < maxSeconds; t += dt)
            {
                if (done()) return true;
                Tick(dt);
                if (PendingWork) System.Threading.Thread.Sleep(1);
            }
            return done();
        }

        /// <summary>True while a web request is in flight: frames are then worth waiting for in real time.</summary>
        internal static int requestsInFlight;
        static bool PendingWork { get { return requestsInFlight > 0; } }

        public static void PressKey(KeyCode key) { keysUp.Add(key); }

        public static void ApplicationPause(bool paused)
        {
            foreach (var mb in behaviours.ToArray()) if (!mb.destroyed) Send(mb, "OnApplicationPause", paused);
        }

        public static void Quit()
        {
            // Only OnApplicationQuit is sent and the objects stay alive; Unity then also destroys
            // the scene, sending OnDisable and OnDestroy.
            foreach (var mb in behaviours.ToArray()) if (!mb.destroyed) Send(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        // ---- objects ----

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static IEnumerable<GameObject> AllSceneObjects() { return objects.Where(g => !g.destroyed).ToArray(); }
        internal static IEnumerable<GameObject> Roots() { return AllSceneObjects().Where(g => g.transform.parent == null); }

        /// <summary>Unity throws on a destroyed object's members.</summary>
        internal static void Check(Object o)
        {
            if (o.destroyed) throw new MissingReferenceException("The object of type '" + o.GetType().Name + "' has been destroyed but you are still trying to access it.");
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                behaviours.Add(mb);
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.onEnabled && !mb.destroyed && mb.owner.activeInHierarchy)
            {
                mb.onEnabled = true;
                Send(mb, "OnEnable");
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.awoken || mb.destroyed || !mb.owner.activeInHierarchy) return;
            if (mb.enabled) Wake(mb);
            else if (mb.onEnabled) { mb.onEnabled = false; Send(mb, "OnDisable"); }
        }

        /// <summary>OnDisable to the enabled scripts of an object that left the active hierarchy, and its coroutines stop.</summary>
        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.onEnabled)
                {
                    mb.onEnabled = false;
                    foreach (var r in RoutinesOf(mb)) r.done = true;
                    Send(mb, "OnDisable");
                }
            foreach (var child in go.transform.children.ToArray())
                if (child.owner.activeSelf) Deactivate(child.owner);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            foreach (var pair in destroyQueue.ToArray())
            {
                if (pair.Value > Time.time + 1e-5f) continue;
                destroyQueue.Remove(pair);
                if (!pair.Key.destroyed) DestroyNow(pair.Key);
            }
        }

        /// <summary>
        /// Destroying a Transform here destroys its whole GameObject, where Unity refuses to
        /// destroy a Transform component and logs an error instead.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                if (!go.isAsset && go.activeInHierarchy) Deactivate(go);
                go.transform.AttachTo(null);
                DestroyTree(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb) EndBehaviour(mb);
                c.destroyed = true;
                c.owner.components.Remove(c);
            }
            else if (obj is Transform t) DestroyNow(t.owner);
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb) EndBehaviour(mb);
                c.destroyed = true;
            }
            foreach (var child in go.transform.children.ToArray()) DestroyTree(child.owner);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void EndBehaviour(MonoBehaviour mb)
        {
            if (mb.onEnabled) { mb.onEnabled = false; Send(mb, "OnDisable"); }
            foreach (var r in RoutinesOf(mb)) r.done = true;
            invokes.RemoveAll(i => i.owner == (object)mb);
            if (mb.awoken && !mb.destroyed) Send(mb, "OnDestroy");
            behaviours.Remove(mb);
        }

        // ---- scenes ----

        internal static AsyncOperation LoadScene(string name)
        {
            var op = new AsyncOperation();
            sceneLoads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
            return op;
        }

        /// <summary>A scene load destroys every root object not kept by DontDestroyOnLoad; scene files are not read.</summary>
        static void LoadPendingScenes()
        {
            foreach (var load in sceneLoads.ToArray())
            {
                sceneLoads.Remove(load);
                foreach (var root in Roots().ToArray())
                    if (!root.keepOnLoad) DestroyNow(root);
                activeScene = load.Key;
                Output?.Invoke("[scene] " + load.Key + " loaded");
                load.Value.Complete();
            }
        }

        // ---- messages ----

        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = type.FullName + "::" + name;
            if (methodCache.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name);
            return methodCache[key] = m;
        }

        static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            var m = FindMethod(mb.GetType(), message);
            if (m == null) return;
            var ps = m.GetParameters().Length;
            var result = Call(mb, m, ps == 0 ? null : args);
            // An Awake that returns an IEnumerator is run as a coroutine here too; in Unity only
            // Start can act as a coroutine.
            if (result is IEnumerator e && (message == "Start" || message == "Awake")) StartRoutine(mb, e, message);
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
            catch (Exception e) { LogException(e); }
            return null;
        }

        internal static void LogException(Exception e)
        {
            lock (Exceptions) Exceptions.Add(e);
            Output?.Invoke("[Exception] " + e);
        }

        static void RunStarts()
        {
            for (bool any = true; any;)
            {
                any = false;
                foreach (var mb in behaviours.ToArray())
                    if (!mb.started && mb.onEnabled && !mb.destroyed)
                    {
                        mb.started = true;
                        any = true;
                        Send(mb, "Start");
                    }
            }
        }

        // ---- Invoke ----

        class Invocation { public MonoBehaviour owner; public string method; public float at, repeat; }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            invokes.Add(new Invocation { owner = mb, method = method, at = Time.time + time, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            invokes.RemoveAll(i => i.owner == (object)mb && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (inv.at > Time.time + 1e-5f || !invokes.Contains(inv)) continue;
                if (inv.repeat > 0) inv.at += inv.repeat; else invokes.Remove(inv);
                if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
                var m = FindMethod(inv.owner.GetType(), inv.method);
                if (m == null) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
                else Call(inv.owner, m, null);
            }
        }

        // ---- coroutines ----

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator enumerator;
            public string name;
            public bool done;
            public object waitFor;
            public float resumeAt;
            public int yieldFrame;
            public Coroutine handle;
        }

        internal static IEnumerable<Routine> RoutinesOf(MonoBehaviour mb) { return routines.Where(r => r.owner == (object)mb).ToArray(); }

        internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator e, string name)
        {
            if (e == null) return null;
            if (!mb.owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var r = new Routine { owner = mb, enumerator = e, name = name };
            r.handle = new Coroutine(r);
            routines.Add(r);
            Step(r);
            return r.handle;
        }

        static void Step(Routine r)
        {
            bool more;
            try { more = r.enumerator.MoveNext(); }
            catch (Exception e) { LogException(e); more = false; }
            if (!more) { r.done = true; return; }
            var y = r.enumerator.Current;
            r.yieldFrame = Frame;
            if (y is IEnumerator nested && !(y is CustomYieldInstruction)) y = StartRoutine(r.owner, nested, null);
            if (y is WaitForSeconds w) r.resumeAt = Time.time + w.seconds;
            r.waitFor = y;
        }

        static bool Ready(Routine r, bool endOfFrame)
        {
            switch (r.waitFor)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= r.resumeAt - 1e-5f;
                case Coroutine c: return !endOfFrame && c.routine.done;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                case CustomYieldInstruction cy: return !endOfFrame && !cy.keepWaiting;
                default: return !endOfFrame && r.yieldFrame < Frame;
            }
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (var r in routines.ToArray())
            {
                if (!r.done && (r.owner.destroyed || !r.owner.owner.activeInHierarchy)) r.done = true;
                if (!r.done && Ready(r, endOfFrame)) Step(r);
            }
            routines.RemoveAll(r => r.done);
        }
    }
}
