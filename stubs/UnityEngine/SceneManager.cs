// Stand-in for the Unity engine (no renderer, physics, sound or scene files): SceneManager. A scene is built by
// the host (EngineHost.SceneBuilder) when it is loaded, at the start of the next frame as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        static int s_NextHandle = 1;
        internal static readonly Scene DontDestroy = new Scene { m_Handle = -1, m_Name = "DontDestroyOnLoad", m_BuildIndex = -1 };
        int m_Handle;
        string m_Name;
        int m_BuildIndex;

        internal static Scene Create(string name)
        {
            return new Scene { m_Handle = s_NextHandle++, m_Name = name, m_BuildIndex = EngineHost.SceneNames.IndexOf(name) };
        }

        public string name { get { return m_Name; } }
        public int buildIndex { get { return m_BuildIndex; } }
        public int handle { get { return m_Handle; } }
        public bool isLoaded { get { return SceneManager.IsLoaded(this); } }
        /// <summary>
        /// The path is always built under Assets/Scenes from the name here, whereas Unity gives the
        /// real asset path of the scene, wherever it lies.
        /// </summary>
        public string path { get { return "Assets/Scenes/" + m_Name + ".unity"; } }
        public int rootCount { get { return GetRootGameObjects().Length; } }

        public bool IsValid() { return m_Handle != 0; }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in EngineHost.SceneRoots())
                if (go.m_Scene.m_Handle == m_Handle)
                    list.Add(go);
            return list.ToArray();
        }

        public static bool operator ==(Scene a, Scene b) { return a.m_Handle == b.m_Handle; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Handle != b.m_Handle; }
        public override bool Equals(object other) { return other is Scene s && s.m_Handle == m_Handle; }
        public override int GetHashCode() { return m_Handle; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static readonly List<Scene> s_Loaded = new List<Scene>();
        static Scene s_Active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        public static int sceneCount { get { return s_Loaded.Count; } }

        public static int sceneCountInBuildSettings { get { return EngineHost.SceneNames.Count; } }

        public static Scene GetActiveScene() { return s_Active; }

        public static bool SetActiveScene(Scene scene)
        {
            if (!IsLoaded(scene))
                return false;
            Scene old = s_Active;
            s_Active = scene;
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }

        public static Scene GetSceneAt(int index) { return s_Loaded[index]; }

        /// <summary>
        /// Only the exact name is compared here, while Unity also accepts a scene path.
        /// </summary>
        public static Scene GetSceneByName(string name)
        {
            foreach (Scene s in s_Loaded)
                if (s.name == name)
                    return s;
            return default(Scene);
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        public static void LoadScene(string sceneName, LoadSceneMode mode) { EngineHost.RequestSceneLoad(sceneName, mode, null); }

        public static void LoadScene(int sceneBuildIndex) { LoadScene(EngineHost.SceneNames[sceneBuildIndex]); }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadScene(EngineHost.SceneNames[sceneBuildIndex], mode); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            EngineHost.RequestSceneLoad(sceneName, mode, op);
            return op;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(EngineHost.SceneNames[sceneBuildIndex]); }

        /// <summary>
        /// The scene is unloaded at once and an already completed operation is returned, whereas
        /// Unity unloads over later frames; the active scene is also left as it was, where Unity
        /// would make another loaded scene active.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            Scene s = GetSceneByName(sceneName);
            foreach (GameObject go in s.GetRootGameObjects())
                go.DestroyNow();
            s_Loaded.Remove(s);
            sceneUnloaded?.Invoke(s);
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }

        internal static bool IsLoaded(Scene s) { return s == Scene.DontDestroy || s_Loaded.Contains(s); }

        internal static void ResetScenes()
        {
            s_Loaded.Clear();
            s_Active = default(Scene);
        }

        internal static void UnloadAll()
        {
            foreach (Scene s in s_Loaded.ToArray())
                sceneUnloaded?.Invoke(s);
            s_Loaded.Clear();
        }

        internal static Scene AddLoaded(string name, bool makeActive)
        {
            Scene s = Scene.Create(name);
            s_Loaded.Add(s);
            if (makeActive || !s_Active.IsValid())
            {
                Scene old = s_Active;
                s_Active = s;
                activeSceneChanged?.Invoke(old, s);
            }
            return s;
        }

        internal static void RaiseLoaded(Scene s, LoadSceneMode mode)
        {
            Time.LevelLoaded();
            sceneLoaded?.Invoke(s, mode);
        }
    }
}
