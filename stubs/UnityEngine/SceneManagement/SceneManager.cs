// Stand-in for Unity's SceneManager (UnityEngine.SceneManagement): loads the scenes that the host registered by name
// (a scene the host does not know loads empty, since the game's scenes are not in the repository), destroys what was
// not kept with DontDestroyOnLoad, and raises sceneLoaded and activeSceneChanged.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        class LoadedScene
        {
            public string name;
            public int buildIndex;
        }

        class PendingLoad
        {
            public string name;
            public LoadSceneMode mode;
            public AsyncOperation operation;
        }

        internal const int dontDestroyOnLoadHandle = -1;
        static readonly Dictionary<int, LoadedScene> s_Loaded = new Dictionary<int, LoadedScene>();
        static readonly List<PendingLoad> s_Pending = new List<PendingLoad>();
        static readonly List<string> s_BuildScenes = new List<string>();
        static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        static int s_NextHandle;
        internal static int activeHandle;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static int sceneCount { get { return s_Loaded.Count; } }

        internal static void Reset()
        {
            sceneLoaded = null;
            activeSceneChanged = null;
            s_Loaded.Clear();
            s_Pending.Clear();
            s_BuildScenes.Clear();
            s_Builders.Clear();
            s_NextHandle = 0;
            activeHandle = NewScene("Boot");
        }

        /// <summary>Host side: what loading the named scene creates; scenes get build indexes in the order registered.</summary>
        internal static void Register(string name, Action build)
        {
            if (!s_BuildScenes.Contains(name))
                s_BuildScenes.Add(name);
            s_Builders[name] = build;
        }

        static int NewScene(string name)
        {
            int handle = ++s_NextHandle;
            s_Loaded[handle] = new LoadedScene { name = name, buildIndex = s_BuildScenes.IndexOf(name) };
            return handle;
        }

        internal static string NameOf(int handle)
        {
            if (handle == dontDestroyOnLoadHandle)
                return "DontDestroyOnLoad";
            LoadedScene s;
            return s_Loaded.TryGetValue(handle, out s) ? s.name : null;
        }

        internal static int BuildIndexOf(int handle)
        {
            LoadedScene s;
            return s_Loaded.TryGetValue(handle, out s) ? s.buildIndex : -1;
        }

        internal static bool IsLoaded(int handle)
        {
            return s_Loaded.ContainsKey(handle);
        }

        public static Scene GetActiveScene()
        {
            return new Scene(activeHandle);
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (KeyValuePair<int, LoadedScene> s in s_Loaded)
                if (s.Value.name == name)
                    return new Scene(s.Key);
            return new Scene(0);
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded)
                return false;
            Scene old = GetActiveScene();
            activeHandle = scene.handle;
            if (activeSceneChanged != null && old != scene)
                activeSceneChanged(old, scene);
            return true;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            s_Pending.Add(new PendingLoad { name = sceneName, mode = mode });
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= s_BuildScenes.Count)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            LoadScene(s_BuildScenes[sceneBuildIndex], mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            PendingLoad load = new PendingLoad { name = sceneName, mode = mode, operation = new AsyncOperation() };
            s_Pending.Add(load);
            return load.operation;
        }

        /// <summary>Start of a frame: carries out the loads asked for since the last frame.</summary>
        internal static void ProcessPendingLoads()
        {
            foreach (PendingLoad load in s_Pending.ToArray())
            {
                if (load.operation != null && !load.operation.allowSceneActivation)
                {
                    // The progress jumps straight to 0.9 and stays there, with no loading steps
                    // before it, while Unity's progress rises during loading before it stops at
                    // 0.9 to wait for allowSceneActivation.
                    load.operation.m_Progress = 0.9f;
                    continue;
                }
                s_Pending.Remove(load);
                Load(load.name, load.mode);
                if (load.operation != null)
                    load.operation.Complete();
            }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            Scene old = GetActiveScene();
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in PlayerLoop.LiveGameObjects())
                    if (go.transform.parent == null && go.m_SceneHandle != dontDestroyOnLoadHandle)
                        PlayerLoop.DestroyNow(go);
                s_Loaded.Clear();
            }
            int created = NewScene(name);
            Scene scene = new Scene(created);
            int previous = activeHandle;
            activeHandle = created;
            Action build;
            // A name with no registered builder still makes a new, empty scene, makes it active
            // for Single loads and raises both events, while Unity logs an error and loads nothing
            // for a scene that is not in the build settings.
            if (s_Builders.TryGetValue(name, out build) && build != null)
                build();
            if (mode == LoadSceneMode.Additive)
                activeHandle = previous;
            else if (activeSceneChanged != null)
                Raise(() => activeSceneChanged(old, scene));
            if (sceneLoaded != null)
                Raise(() => sceneLoaded(scene, mode));
        }

        /// <summary>A script's exception in a scene event is logged and the load goes on, as in Unity.</summary>
        static void Raise(Action raise)
        {
            try
            {
                raise();
            }
            catch (Exception e)
            {
                PlayerLoop.ReportException(e);
            }
        }
    }
}
