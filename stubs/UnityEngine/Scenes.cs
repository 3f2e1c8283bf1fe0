// Stand-in for the Unity engine (UnityEngine.SceneManagement): Scene, SceneManager, LoadSceneMode,
// and UnityEngine.AsyncOperation. Scenes are built by builders the host registers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal enum SceneKind
    {
        Scene, DontDestroy, Asset, Limbo
    }

    internal sealed class SceneData
    {
        static int s_nextHandle;

        internal readonly string name;
        internal readonly int handle;
        internal readonly SceneKind kind;
        internal bool loaded;
        internal bool placeholder;

        internal SceneData(string name, SceneKind kind)
        {
            this.name = name;
            this.kind = kind;
            handle = ++s_nextHandle;
        }

        internal bool IsSceneKind => kind == SceneKind.Scene || kind == SceneKind.DontDestroy;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Action m_work;
        bool m_done;

        internal AsyncOperation(Action work)
        {
            m_work = work;
        }

        public bool isDone => m_done;

        /// <summary>
        /// Runs the whole load or unload at once when the host drains the pending list, so isDone
        /// goes from false to true in one step. Unity instead spreads this work over frames.
        /// </summary>
        internal void Complete()
        {
            m_work?.Invoke();
            m_done = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        readonly int m_Handle;

        internal Scene(int handle)
        {
            m_Handle = handle;
        }

        internal SceneData Data => SceneManager.Find(m_Handle);

        public string name => Data?.name;
        public bool isLoaded => Data != null && Data.loaded;

        public GameObject[] GetRootGameObjects()
        {
            SceneData data = Data;
            // A scene that is not loaded, including one already unloaded or a default Scene,
            // yields an empty array here. Unity instead throws an ArgumentException.
            return data == null ? new GameObject[0] : Engine.RootsOf(data).ToArray();
        }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
        // Loaded scenes in load order (the DontDestroyOnLoad scene is not among them).
        static readonly List<SceneData> s_loaded = new List<SceneData>();
        static readonly List<AsyncOperation> s_pending = new List<AsyncOperation>();
        static SceneData s_active;
        static SceneData s_building;
        static SceneData s_dontDestroy;

        public static int sceneCount => s_loaded.Count;

        public static Scene GetSceneAt(int index)
        {
            if (index < 0 || index >= s_loaded.Count)
                throw new ArgumentException("The scene index is out of range: " + index);
            return new Scene(s_loaded[index].handle);
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData s in s_loaded)
            {
                if (s.name == name)
                    return new Scene(s.handle);
            }
            return default;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (sceneName == null || !s_builders.TryGetValue(sceneName, out Action build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var op = new AsyncOperation(() => Load(sceneName, build, mode));
            s_pending.Add(op);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            SceneData data = scene.Data;
            // This check lets the last loaded scene be unloaded. Unity instead logs an error and
            // returns null when asked to unload the only loaded scene.
            if (data == null || !data.loaded || data.kind != SceneKind.Scene)
            {
                Debug.LogError("Scene to unload is invalid");
                return null;
            }
            var op = new AsyncOperation(() => Unload(data));
            s_pending.Add(op);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return UnloadSceneAsync(GetSceneByName(sceneName));
        }

        // ---- engine side ----

        internal static void Register(string name, Action build)
        {
            s_builders[name ?? throw new ArgumentNullException(nameof(name))] = build ?? throw new ArgumentNullException(nameof(build));
        }

        internal static SceneData Find(int handle)
        {
            if (handle == 0)
                return null;
            foreach (SceneData s in s_loaded)
            {
                if (s.handle == handle)
                    return s;
            }
            return s_dontDestroy != null && s_dontDestroy.handle == handle ? s_dontDestroy : null;
        }

        internal static SceneData DontDestroyScene
        {
            get
            {
                if (s_dontDestroy == null)
                    s_dontDestroy = new SceneData("DontDestroyOnLoad", SceneKind.DontDestroy) { loaded = true };
                return s_dontDestroy;
            }
        }

        // Runtime objects go to the scene being built, else the active scene. Objects made before any
        // scene was loaded go to a placeholder scene that the first loaded scene replaces as active.
        internal static SceneData SceneForNewObject()
        {
            if (s_building != null)
                return s_building;
            if (s_active == null)
            {
                s_active = new SceneData("", SceneKind.Scene) { loaded = true, placeholder = true };
                s_loaded.Add(s_active);
            }
            return s_active;
        }

        internal static void CompletePending()
        {
            var ops = s_pending.ToArray();
            s_pending.Clear();
            foreach (AsyncOperation op in ops)
                op.Complete();
        }

        static void Load(string name, Action build, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData s in s_loaded.ToArray())
                    Unload(s);
            }
            var scene = new SceneData(name, SceneKind.Scene) { loaded = true };
            s_loaded.Add(scene);
            if (s_active == null || s_active.placeholder || mode == LoadSceneMode.Single)
                s_active = scene;
            SceneData previous = s_building;
            s_building = scene;
            Engine.s_suppress++;
            try
            {
                build();
            }
            finally
            {
                Engine.s_suppress--;
                s_building = previous;
            }
            Engine.RefreshAll();
        }

        static void Unload(SceneData scene)
        {
            if (!s_loaded.Contains(scene))
                return;
            foreach (GameObject root in Engine.RootsOf(scene))
                Engine.DestroyNow(root, true);
            scene.loaded = false;
            s_loaded.Remove(scene);
            if (ReferenceEquals(s_active, scene))
                s_active = s_loaded.Count > 0 ? s_loaded[0] : null;
        }

        internal static void ResetState()
        {
            s_builders.Clear();
            s_loaded.Clear();
            s_pending.Clear();
            s_active = null;
            s_building = null;
            s_dontDestroy = null;
        }
    }
}
