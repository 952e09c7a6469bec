// Stand-in for Unity's player: the scene and prefab tables, the player loop stepped a frame at a time, reset and quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static class Player
    {
        internal sealed class Invocation
        {
            public MonoBehaviour owner;
            public string name;
            public double time;
            public float repeat;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> live = new List<Component>();
        internal static readonly List<Component> startQueue = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<(Object obj, double time)> destroyQueue = new List<(Object, double)>();
        internal static readonly List<GameObject> pending = new List<GameObject>();
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static int deferDepth, assetDepth;
        internal static long tick;
        internal static bool inFrame;

        public static event Action FixedUpdateHook, UpdateHook, LateUpdateHook;
        // For the engine's other modules: run by Reset after it cleared everything (hooks included), to clear their state.
        public static event Action Resetting;
        public static bool QuitRequested { get; private set; }

        public static void RegisterScene(string name, Action build) => scenes.Add((name, build));

        public static void RegisterPrefab(string resourcesPath, Func<GameObject> build)
        {
            prefabBuilders[resourcesPath] = build;
            prefabs.Remove(resourcesPath);
        }

        public static GameObject Prefab(string resourcesPath)
        {
            if (prefabs.TryGetValue(resourcesPath, out GameObject p)) return p;
            if (!prefabBuilders.TryGetValue(resourcesPath, out Func<GameObject> build)) return null;
            assetDepth++;
            try { p = build(); }
            finally { assetDepth--; }
            return prefabs[resourcesPath] = p;
        }

        internal static IEnumerable<string> PrefabPaths => prefabBuilders.Keys;

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>
        /// Turns seconds into a whole number of frames by dividing by Time.FrameTime and rounding,
        /// so 0.5 seconds at a frame time of 1/60 gives 30 frames, whereas in a Unity player the
        /// number of frames in a span follows real time.
        /// </summary>
        public static void Run(float seconds) => Step((int)Math.Round(seconds / Time.FrameTime));

        public static bool RunUntil(Func<bool> done, float maxSeconds)
        {
            for (int i = (int)Math.Ceiling(maxSeconds / Time.FrameTime); i > 0 && !done(); i--) Frame();
            return done();
        }

        static void Frame()
        {
            inFrame = true;
            try
            {
                Time.NextFrame();
                SceneManager.RunQueued();
                RunStarts();
                // What the scene loads and Starts destroyed is gone before the physics step, as in Unity.
                RunDestroys();
                while (Time.fixedNow + Time.fixedDeltaTime <= Time.now + 1e-9)
                {
                    Time.fixedNow += Time.fixedDeltaTime;
                    Time.inFixedStep = true;
                    try
                    {
                        Loop(0);
                        Hook(FixedUpdateHook);
                        RunCoroutines(0);
                    }
                    finally { Time.inFixedStep = false; }
                }
                RunStarts();
                Loop(1);
                Hook(UpdateHook);
                RunInvokes();
                RunCoroutines(1);
                Loop(2);
                Hook(LateUpdateHook);
                RunCoroutines(2);
                RunDestroys();
            }
            finally { inFrame = false; }
            SceneManager.RunQueued();
            Compact();
        }

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                Component[] list = startQueue.ToArray();
                startQueue.Clear();
                foreach (Component c in list)
                {
                    c.startQueued = false;
                    if (!c.live || c.started) continue;
                    c.started = true;
                    Send(c, "Start");
                }
            }
        }

        static void Loop(int which)
        {
            tick++;
            int n = live.Count;
            for (int i = 0; i < n; i++)
            {
                Component c = live[i];
                if (!c.live || !c.started) continue;
                Messages m = Messages.Of(c.GetType());
                Messages.Msg msg = which == 0 ? m.fixedUpdate : which == 1 ? m.update : m.lateUpdate;
                if (msg != null) Call(c, msg, null);
            }
        }

        static void Hook(Action hook)
        {
            if (hook == null) return;
            foreach (Action a in hook.GetInvocationList())
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        static void RunCoroutines(int phase)
        {
            tick++;
            int n = coroutines.Count;
            for (int i = 0; i < n; i++)
            {
                Coroutine c = coroutines[i];
                if (c.done) continue;
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy) c.done = true;
                else if (c.Ready(phase)) c.Advance();
            }
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || i.time > Time.timeAsDouble + 1e-6) continue;
                if (i.repeat > 0f && i.owner != null) i.time += i.repeat;
                else invokes.Remove(i);
                if (i.owner != null && !Send(i.owner, i.name))
                    Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
            }
        }

        static void RunDestroys()
        {
            Predicate<(Object obj, double time)> due = d => d.time <= Time.timeAsDouble + 1e-6;
            for (List<(Object obj, double time)> batch; (batch = destroyQueue.FindAll(due)).Count > 0;)
            {
                destroyQueue.RemoveAll(due);
                foreach ((Object obj, double time) d in batch) DestroyNow(d.obj);
            }
        }

        static void Compact()
        {
            objects.RemoveAll(g => g.destroyed);
            live.RemoveAll(c =>
            {
                if (c.live) return false;
                c.listed = false;
                return true;
            });
            coroutines.RemoveAll(c => c.done);
        }

        internal static bool Send(Object target, string method, object arg = null)
        {
            Messages.Msg m = Messages.Find(target.GetType(), method, arg != null);
            if (m == null) return false;
            Call(target, m, arg);
            return true;
        }

        static void Call(Object target, Messages.Msg m, object arg)
        {
            try
            {
                object r = m.method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.hasArg ? new[] { arg } : null, null);
                if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (Exception e) { Debug.LogException(e); }
        }

        // Objects created until the matching EndDefer wait for it before their Awake/OnEnable (scene builds, Instantiate).
        internal static void BeginDefer() => deferDepth++;

        internal static void EndDefer()
        {
            if (--deferDepth > 0) return;
            while (pending.Count > 0)
            {
                GameObject[] list = pending.ToArray();
                pending.Clear();
                foreach (GameObject g in list) g.pending = false;
                foreach (GameObject g in list) g.Refresh();
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            switch (o)
            {
                case GameObject go:
                    List<GameObject> tree = go.transform.SelfAndDescendants().Select(t => t.gameObject).ToList();
                    foreach (GameObject g in tree)
                        foreach (Component c in g.components.ToArray()) Disable(c);
                    foreach (GameObject g in tree)
                        foreach (Component c in g.components.ToArray()) Kill(c);
                    go.transform.SetParentRaw(null);
                    foreach (GameObject g in tree) g.destroyed = true;
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not allowed.");
                    break;
                case Component c:
                    Disable(c);
                    Kill(c);
                    c.gameObject.components.Remove(c);
                    break;
                default:
                    if (o is ScriptableObject) Send(o, "OnDisable");
                    Send(o, "OnDestroy");
                    o.destroyed = true;
                    break;
            }
        }

        static void Disable(Component c)
        {
            if (!c.live) return;
            c.live = false;
            Send(c, "OnDisable");
        }

        static void Kill(Component c)
        {
            if (c.destroyed) return;
            if (c.awoken) Send(c, "OnDestroy");
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                mb.CancelInvoke();
            }
        }

        static void SendAll(string message, object arg)
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour && c.awoken && !c.destroyed) Send(c, message, arg);
        }

        // The application losing (true) or regaining (false) the foreground: OnApplicationFocus and OnApplicationPause.
        public static void Pause(bool paused)
        {
            SendAll("OnApplicationFocus", !paused);
            SendAll("OnApplicationPause", paused);
        }

        /// <summary>
        /// Only records the request, sends OnApplicationQuit and saves PlayerPrefs; later calls do
        /// nothing and frames can still be stepped, whereas quitting a Unity player ends it.
        /// </summary>
        public static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            SendAll("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        public static void Reset()
        {
            deferDepth = assetDepth = 0;
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            objects.Clear();
            live.Clear();
            startQueue.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            pending.Clear();
            scenes.Clear();
            prefabBuilders.Clear();
            prefabs.Clear();
            FixedUpdateHook = UpdateHook = LateUpdateHook = null;
            QuitRequested = false;
            Time.Reset();
            SceneManager.Reset();
            PlayerPrefs.Forget();
            Resources.Forget();
            Screen.Reset();
            Resetting?.Invoke();
        }
    }
}
