// Stand-in for UnityEngine.SceneManagement: scenes come from builders that the host registers by name and build index.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Scenes come from builder callbacks that the host registers. Every load or unload is queued
    /// as an AsyncOperation and run by Process at a frame's end, strictly in queue order. An
    /// operation runs only once it has reached 0.9 and activation is allowed. Synchronous loads and
    /// unloads start at 0.9, so they skip the three-frame ramp that async loads take. Building a
    /// scene suspends lifecycle calls while the builder runs. The new roots are tagged with the
    /// scene's handle and activated only afterwards.
    /// </summary>
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public int handle { get; internal set; }

        public bool isLoaded
        {
            get { int h = handle; return SceneManager.loaded.Any(s => s.handle == h); }
        }

        public bool IsValid()
        {
            return handle != 0;
        }
    }

    public static class SceneManager
    {
        internal const int DontDestroyOnLoadHandle = -1;

        class Registered
        {
            public string Name;
            public int BuildIndex;
            public Action Builder;
        }

        static readonly List<Registered> registry = new List<Registered>();
        internal static List<Scene> loaded = new List<Scene>();
        static List<(AsyncOperation op, Action run)> pending = new List<(AsyncOperation, Action)>();
        static int activeHandle;
        static int nextHandle;

        internal static void Reset()
        {
            registry.Clear();
            loaded = new List<Scene>();
            pending = new List<(AsyncOperation, Action)>();
            activeHandle = 0;
            nextHandle = 0;
        }

        // The host registers what each scene holds.
        public static void Register(string name, int buildIndex, Action builder)
        {
            registry.Add(new Registered { Name = name, BuildIndex = buildIndex, Builder = builder });
        }

        public static int sceneCount
        {
            get { return loaded.Count; }
        }

        public static Scene GetSceneAt(int index)
        {
            return loaded[index];
        }

        public static Scene GetActiveScene()
        {
            return loaded.FirstOrDefault(s => s.handle == activeHandle);
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded)
            {
                return false;
            }
            activeHandle = scene.handle;
            return true;
        }

        internal static Scene GetSceneByHandle(int handle)
        {
            if (handle == DontDestroyOnLoadHandle)
            {
                return new Scene { name = "DontDestroyOnLoad", buildIndex = -1, handle = handle };
            }
            return loaded.FirstOrDefault(s => s.handle == handle);
        }

        static Registered Find(string name)
        {
            return registry.FirstOrDefault(r => r.Name == name) ?? throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
        }

        static Registered Find(int buildIndex)
        {
            return registry.FirstOrDefault(r => r.BuildIndex == buildIndex) ?? throw new ArgumentException("Scene with build index " + buildIndex + " couldn't be loaded because it has not been added to the build settings");
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Queue(Find(sceneName), mode, true);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            Queue(Find(sceneBuildIndex), mode, true);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            return Queue(Find(sceneName), mode, false);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            return Queue(Find(sceneBuildIndex), mode, false);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return Unload(loaded.FirstOrDefault(s => s.name == sceneName));
        }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            return Unload(loaded.FirstOrDefault(s => s.buildIndex == sceneBuildIndex));
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            return Unload(scene);
        }

        static AsyncOperation Queue(Registered scene, LoadSceneMode mode, bool immediate)
        {
            var op = new AsyncOperation { progress = immediate ? 0.9f : 0f };
            pending.Add((op, () => Build(scene, mode)));
            return op;
        }

        /// <summary>
        /// Unloading the only loaded scene goes ahead here and leaves no active scene, whereas
        /// Unity refuses to unload the last loaded scene.
        /// </summary>
        static AsyncOperation Unload(Scene scene)
        {
            if (!scene.isLoaded)
            {
                return null;
            }
            var op = new AsyncOperation { progress = 0.9f };
            pending.Add((op, () =>
            {
                foreach (GameObject root in EngineLoop.Roots().Where(g => g.sceneHandle == scene.handle))
                {
                    EngineLoop.DestroyNow(root);
                }
                loaded.RemoveAll(s => s.handle == scene.handle);
                if (activeHandle == scene.handle)
                {
                    activeHandle = loaded.Count > 0 ? loaded[0].handle : 0;
                }
            }));
            return op;
        }

        // Called at each frame's end: a load moves on by a third a frame up to 0.9, and completes once activation is allowed.
        internal static void Process()
        {
            foreach (var (op, run) in pending.ToArray())
            {
                if (op.progress < 0.9f)
                {
                    op.progress = Math.Min(0.9f, op.progress + 0.3f);
                    continue;
                }
                if (!op.allowSceneActivation || pending.IndexOf((op, run)) != 0)
                {
                    continue;
                }
                pending.RemoveAt(0);
                run();
                op.progress = 1f;
                op.isDone = true;
            }
        }

        static void Build(Registered scene, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject root in EngineLoop.Roots().Where(g => g.sceneHandle != DontDestroyOnLoadHandle))
                {
                    EngineLoop.DestroyNow(root);
                }
                loaded.Clear();
            }
            var s = new Scene { name = scene.Name, buildIndex = scene.BuildIndex, handle = ++nextHandle };
            loaded.Add(s);
            if (mode == LoadSceneMode.Single || activeHandle == 0)
            {
                activeHandle = s.handle;
            }
            var roots = new List<GameObject>();
            using (EngineLoop.SuspendLifecycle())
            {
                int previous = EngineLoop.buildingScene;
                EngineLoop.buildingScene = s.handle;
                try
                {
                    scene.Builder();
                }
                catch (Exception e)
                {
                    EngineLoop.Report(e);
                }
                EngineLoop.buildingScene = previous;
                roots.AddRange(EngineLoop.Roots().Where(g => g.sceneHandle == s.handle));
            }
            foreach (GameObject root in roots)
            {
                EngineLoop.Activate(root);
            }
        }
    }
}
