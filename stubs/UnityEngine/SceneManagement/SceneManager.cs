// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine): loads the scenes that Player.RegisterScene built.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public static class SceneManager
    {
        static readonly List<SceneInfo> loaded = new List<SceneInfo>();
        static readonly List<(AsyncOperation op, Action act, int frame)> queue = new List<(AsyncOperation, Action, int)>();
        static SceneInfo active, loading;
        static int nextHandle;
        internal static readonly SceneInfo dontDestroyOnLoad = new SceneInfo { handle = -1, buildIndex = -1, name = "DontDestroyOnLoad", isLoaded = true };

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        // New objects go to the scene being built, else to the active one.
        internal static SceneInfo TargetScene => loading ?? Active();

        static SceneInfo Active()
        {
            if (active == null)
            {
                active = new SceneInfo { handle = ++nextHandle, buildIndex = -1, name = "", isLoaded = true };
                loaded.Add(active);
            }
            return active;
        }

        public static int sceneCount => loaded.Count;
        public static int sceneCountInBuildSettings => Player.scenes.Count;
        public static Scene GetActiveScene() => new Scene(Active());
        public static Scene GetSceneAt(int index) => new Scene(loaded[index]);
        /// <summary>
        /// Unity's GetSceneByName also accepts a scene path; only names match here.
        /// </summary>
        public static Scene GetSceneByName(string name) => new Scene(loaded.Find(s => s.name == name));
        public static Scene GetSceneByBuildIndex(int buildIndex) => new Scene(loaded.Find(s => s.buildIndex == buildIndex));

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded || scene.info == dontDestroyOnLoad) return false;
            Scene old = GetActiveScene();
            active = scene.info;
            if (old != scene) activeSceneChanged?.Invoke(old, scene);
            return true;
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Request(Index(sceneName), mode, false);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => Request(sceneBuildIndex, mode, false);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Request(Index(sceneName), mode, true);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => Request(sceneBuildIndex, mode, true);

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(Path.GetFileNameWithoutExtension(sceneName)));
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            // Unity refuses to unload the only loaded scene; this stub unloads it and later makes
            // a new empty active one.
            if (!scene.isLoaded) return null;
            return Enqueue(() => Unload(scene.info), Time.frameCount);
        }

        static int Index(string nameOrPath)
        {
            string name = Path.GetFileNameWithoutExtension(nameOrPath);
            int i = Player.scenes.FindIndex(s => s.name == name);
            if (i < 0) Debug.LogError("Scene '" + nameOrPath + "' couldn't be loaded because it has not been added to the build settings.");
            return i;
        }

        // Loads at once when asked outside the player loop and outside a load; else LoadScene waits for the frame's
        // (or the load's) end, LoadSceneAsync for the next frame.
        static AsyncOperation Request(int index, LoadSceneMode mode, bool async)
        {
            if (index < 0 || index >= Player.scenes.Count) return null;
            // Unity's LoadScene never loads within the call; the scene appears in the next frame.
            if (!async && !Player.inFrame && loading == null)
            {
                Load(index, mode);
                return null;
            }
            return Enqueue(() => Load(index, mode), async ? Time.frameCount : -1);
        }

        static AsyncOperation Enqueue(Action act, int frame)
        {
            var op = new AsyncOperation { progress = 0f };
            queue.Add((op, act, frame));
            return op;
        }

        internal static void RunQueued()
        {
            while (queue.Count > 0 && queue[0].frame < Time.frameCount)
            {
                (AsyncOperation op, Action act, int frame) q = queue[0];
                if (!q.op.allowSceneActivation)
                {
                    q.op.progress = 0.9f;
                    return;
                }
                queue.RemoveAt(0);
                q.act();
                q.op.Finish();
            }
        }

        static void Load(int index, LoadSceneMode mode)
        {
            (string name, Action build) = Player.scenes[index];
            Scene old = GetActiveScene();
            if (mode == LoadSceneMode.Single)
                foreach (SceneInfo s in loaded.ToArray()) Unload(s);
            var info = new SceneInfo { handle = ++nextHandle, buildIndex = index, name = name };
            loaded.Add(info);
            if (mode == LoadSceneMode.Single) active = info;
            SceneInfo outer = loading;
            loading = info;
            Player.BeginDefer();
            try { build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally
            {
                Player.EndDefer();
                loading = outer;
            }
            info.isLoaded = true;
            if (mode == LoadSceneMode.Single)
            {
                Time.levelLoadAt = Time.now;
                activeSceneChanged?.Invoke(old, new Scene(info));
            }
            sceneLoaded?.Invoke(new Scene(info), mode);
            if (!Player.inFrame && loading == null) RunQueued();
        }

        static void Unload(SceneInfo s)
        {
            foreach (GameObject go in new Scene(s).GetRootGameObjects()) Player.DestroyNow(go);
            loaded.Remove(s);
            s.isLoaded = false;
            if (active == s) active = loaded.Count > 0 ? loaded[0] : null;
            sceneUnloaded?.Invoke(new Scene(s));
        }

        internal static void Reset()
        {
            loaded.Clear();
            queue.Clear();
            active = loading = null;
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }
    }
}
