// Stand-in for the Unity engine (no renderer, physics, sound or scene files): the player loop that the host
// drives. The host (the example, the tests) calls Tick once a frame and builds scenes by name through SceneBuilder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Component> s_Pending = new List<Component>();
        static readonly List<Invocation> s_Invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
        static int s_DeferDepth;
        internal static bool s_CreatingAsset;
        internal static Scene s_LoadingScene;
        static string s_PendingScene;
        static LoadSceneMode s_PendingMode;
        static AsyncOperation s_PendingOp;

        /// <summary>Builds the named scene's root objects and their scripts; false if there is no such scene.</summary>
        public static Func<string, bool> SceneBuilder;

        /// <summary>The scenes in build order (for LoadScene by index).</summary>
        public static List<string> SceneNames = new List<string>();

        /// <summary>Folder of the data that Resources loads (src/Resources as copied to the output).</summary>
        public static string ResourcesPath = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Called when the game asks to quit.</summary>
        public static event Action QuitRequested;

        class Invocation
        {
            public MonoBehaviour Target;
            public string Method;
            public float Time;
            public float Repeat;
        }

        /// <summary>Drops every object and scene: a fresh player (tests call it between cases).</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                go.m_Destroyed = true;
                foreach (Component c in go.Components)
                    c.m_Destroyed = true;
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Pending.Clear();
            s_Invokes.Clear();
            s_DestroyQueue.Clear();
            s_DeferDepth = 0;
            s_PendingScene = null;
            s_PendingOp = null;
            SceneManager.ResetScenes();
            Time.Reset();
            Input.Reset();
            AssetBundle.ResetLoaded();
        }

        /// <summary>Loads the first scene now, as the player does at start.</summary>
        public static void Boot(string sceneName)
        {
            s_PendingScene = sceneName;
            s_PendingMode = LoadSceneMode.Single;
            ProcessSceneLoad();
        }

        /// <summary>One frame: scene load, Start, physics, Update, Invoke, coroutines, LateUpdate, end of frame, destruction.</summary>
        public static void Tick(float deltaTime)
        {
            Time.Advance(deltaTime);
            ProcessSceneLoad();
            RunStarts();
            Physics.Step(deltaTime);
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Started && mb.isActiveAndEnabled)
                    Send(mb, "Update");
            RunInvokes();
            StepCoroutines(false);
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Started && mb.isActiveAndEnabled)
                    Send(mb, "LateUpdate");
            StepCoroutines(true);
            RunDestroys();
            Input.EndFrame();
        }

        /// <summary>Runs frames of the given step until the time has passed.</summary>
        public static void Run(float seconds, float step = 0.02f)
        {
            for (float t = 0; t < seconds; t += step)
                Tick(step);
        }

        /// <summary>The root objects of every loaded scene (DontDestroyOnLoad included), for the host.</summary>
        public static GameObject[] RootObjects() { return new List<GameObject>(SceneRoots()).ToArray(); }

        /// <summary>The object at a path (root name, then child names) if it exists; makes nothing.</summary>
        public static GameObject FindExisting(string path)
        {
            string[] parts = path.Trim('/').Split(new[] { '/' }, 2);
            foreach (GameObject go in SceneRoots())
            {
                if (go.name != parts[0])
                    continue;
                Transform t = parts.Length == 1 ? go.transform : go.transform.FindExisting(parts[1]);
                if (t != null)
                    return t.gameObject;
            }
            return null;
        }

        /// <summary>Every live script in the loaded scenes, active or not, for the host.</summary>
        public static MonoBehaviour[] Behaviours() { return s_Behaviours.FindAll(b => !b.m_Destroyed).ToArray(); }

        internal static Scene CreationScene { get { return s_LoadingScene.IsValid() ? s_LoadingScene : SceneManager.GetActiveScene(); } }

        internal static void Register(GameObject go)
        {
            if (s_CreatingAsset)
            {
                go.m_IsAsset = true;
                return;
            }
            s_Objects.Add(go);
        }

        internal static void Unregister(GameObject go) { s_Objects.Remove(go); }

        internal static IEnumerable<GameObject> AllObjects() { return s_Objects.ToArray(); }

        internal static IEnumerable<GameObject> SceneRoots()
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (go.transform.parent == null)
                    yield return go;
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    yield return go;
                foreach (Component c in go.Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c))
                        yield return c;
            }
        }

        /// <summary>Engine and plug-in types are made blank on look-up; the game's own scripts never are.</summary>
        internal static bool IsBlankable(Type type)
        {
            if (type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type))
                return false;
            return IsEngineType(type);
        }

        static bool IsEngineType(Type type)
        {
            string asm = type.Assembly.GetName().Name;
            return asm == "UnityEngine" || asm == "Plugins";
        }

        /// <summary>Objects made meanwhile get Awake/OnEnable only when the outermost EndDefer runs (scene load, Instantiate).</summary>
        internal static void BeginDefer() { s_DeferDepth++; }

        internal static void EndDefer()
        {
            if (--s_DeferDepth > 0)
                return;
            Component[] pending = s_Pending.ToArray();
            s_Pending.Clear();
            foreach (Component c in pending)
                if (c is MonoBehaviour mb)
                    Wire(mb);
            foreach (Component c in pending)
                Activate(c);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.gameObject.m_IsAsset)
                return;
            if (c is MonoBehaviour mb)
                s_Behaviours.Add(mb);
            if (s_DeferDepth > 0)
            {
                s_Pending.Add(c);
                return;
            }
            if (c is MonoBehaviour m)
                Wire(m);
            Activate(c);
        }

        static void Activate(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || mb.m_Destroyed || !mb.gameObject.activeInHierarchy)
                return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Send(mb, "Awake");
            }
            if (mb.isActiveAndEnabled)
                Send(mb, "OnEnable");
        }

        internal static void HierarchyActiveChanged(GameObject go, bool active)
        {
            foreach (Component c in go.Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed || go.m_IsAsset)
                    continue;
                if (active)
                    Activate(mb);
                else if (mb.m_Awoken)
                {
                    if (mb.enabled)
                        Send(mb, "OnDisable");
                    mb.StopAllCoroutines();
                }
            }
            foreach (Transform child in go.transform.Children.ToArray())
                if (child.gameObject.activeSelf)
                    HierarchyActiveChanged(child.gameObject, active);
        }

        internal static void EnabledChanged(Behaviour b, bool enabledNow)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || b.gameObject.m_IsAsset)
                return;
            if (enabledNow)
                Activate(mb);
            else if (mb.m_Awoken)
                Send(mb, "OnDisable");
        }

        internal static void ComponentDestroyed(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null)
                return;
            if (mb.isActiveAndEnabled && mb.m_Awoken)
                Send(mb, "OnDisable");
            mb.StopAllCoroutines();
            CancelInvoke(mb, null);
            if (mb.m_Awoken)
                Send(mb, "OnDestroy");
            s_Behaviours.Remove(mb);
        }

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                {
                    if (mb.m_Started || !mb.m_Awoken || !mb.isActiveAndEnabled)
                        continue;
                    mb.m_Started = true;
                    any = true;
                    object r = Send(mb, "Start");
                    if (r is IEnumerator routine)
                        mb.StartCoroutine(routine);
                }
            }
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                foreach (Coroutine co in mb.m_Coroutines.ToArray())
                {
                    if (co.m_Done || co.WaitsForEndOfFrame != endOfFrame || mb.m_Destroyed || !mb.gameObject.activeInHierarchy)
                        continue;
                    if (!endOfFrame && co.m_Frame == Time.frameCount)
                        continue;
                    if (co.Ready())
                        co.Step();
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            s_Invokes.Add(new Invocation { Target = mb, Method = method, Time = Time.time + time, Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            s_Invokes.RemoveAll(i => i.Target == (object)mb && (method == null || i.Method == method));
        }

        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            return s_Invokes.Exists(i => i.Target == (object)mb && (method == null || i.Method == method));
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(inv) || Time.time + 1e-4f < inv.Time)
                    continue;
                if (inv.Target.m_Destroyed)
                {
                    s_Invokes.Remove(inv);
                    continue;
                }
                if (inv.Repeat >= 0)
                    inv.Time += Math.Max(inv.Repeat, 0.0001f);
                else
                    s_Invokes.Remove(inv);
                if (inv.Target.gameObject.activeInHierarchy)
                    Guard(() => CallMethod(inv.Target, inv.Method, null));
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        /// <summary>Whether the object is to be destroyed at the end of this frame.</summary>
        internal static bool IsDestroyQueued(Object obj)
        {
            return s_DestroyQueue.Exists(d => ReferenceEquals(d.Key, obj) && d.Value <= Time.time);
        }

        static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> d in s_DestroyQueue.ToArray())
            {
                if (d.Value > Time.time)
                    continue;
                s_DestroyQueue.Remove(d);
                d.Key.DestroyNow();
            }
        }

        internal static void RequestSceneLoad(string name, LoadSceneMode mode, AsyncOperation op)
        {
            s_PendingScene = name;
            s_PendingMode = mode;
            s_PendingOp = op;
        }

        static void ProcessSceneLoad()
        {
            if (s_PendingScene == null)
                return;
            string name = s_PendingScene;
            AsyncOperation op = s_PendingOp;
            s_PendingScene = null;
            s_PendingOp = null;
            if (SceneBuilder == null)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: the host builds no scenes.");
                return;
            }
            if (s_PendingMode == LoadSceneMode.Single)
            {
                foreach (GameObject go in SceneRoots())
                    if (go.m_Scene.handle != Scene.DontDestroy.handle)
                        go.DestroyNow();
                SceneManager.UnloadAll();
            }
            Scene scene = SceneManager.AddLoaded(name, s_PendingMode == LoadSceneMode.Single);
            s_LoadingScene = scene;
            BeginDefer();
            bool known;
            try
            {
                known = SceneBuilder(name);
            }
            finally
            {
                s_LoadingScene = default(Scene);
                EndDefer();
            }
            if (!known)
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            SceneManager.RaiseLoaded(scene, s_PendingMode);
            if (op != null)
                op.Complete();
        }

        static string Key(Type t, string name) { return t.FullName + "::" + name; }

        static MethodInfo FindMethod(Type type, string name, int maxParams)
        {
            string key = Key(type, name) + maxParams;
            MethodInfo mi;
            if (s_Methods.TryGetValue(key, out mi))
                return mi;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= maxParams)
                    {
                        mi = m;
                        break;
                    }
                }
                if (mi != null)
                    break;
            }
            s_Methods[key] = mi;
            return mi;
        }

        /// <summary>Sends an engine message (Awake, Update, ...) if the script has it; exceptions are logged as Unity does.</summary>
        internal static object Send(MonoBehaviour mb, string message)
        {
            MethodInfo mi = FindMethod(mb.GetType(), message, 0);
            if (mi == null)
                return null;
            object result = null;
            Guard(() => result = mi.Invoke(mb, null));
            return result;
        }

        /// <summary>Sends a message with a value (OnApplicationPause, ...) to every live script that has it.</summary>
        public static void Broadcast(string message, object value)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Awoken && !mb.m_Destroyed)
                    Guard(() => CallMethod(mb, message, value));
        }

        internal static object CallMethod(MonoBehaviour mb, string name, object value)
        {
            MethodInfo mi = FindMethod(mb.GetType(), name, 1);
            if (mi == null)
                return null;
            object[] args = mi.GetParameters().Length == 0 ? null : new[] { value };
            try
            {
                return mi.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                return null;
            }
        }

        static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>Fills a script's null serialized fields as a scene would: engine objects get a blank object named
        /// after the field, scripts get their instance in the loaded scenes, arrays and lists start empty.</summary>
        internal static void Wire(MonoBehaviour mb)
        {
            for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour) && t.Assembly != typeof(MonoBehaviour).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (f.IsPublic && (f.Attributes & FieldAttributes.NotSerialized) == 0) || f.IsDefined(typeof(SerializeField), true);
                    if (!serialized || f.IsInitOnly || f.GetValue(mb) != null)
                        continue;
                    object value = SerializedDefault(mb, f.FieldType, f.Name);
                    if (value != null)
                        f.SetValue(mb, value);
                }
            }
        }

        static object SerializedDefault(MonoBehaviour owner, Type type, string name)
        {
            if (type == typeof(string))
                return "";
            if (type.IsArray)
                return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return Activator.CreateInstance(type);
            if (type == typeof(GameObject))
                return BlankChild(owner, name, false).gameObject;
            if (typeof(Transform).IsAssignableFrom(type))
                return BlankChild(owner, name, type == typeof(RectTransform) || owner.transform is RectTransform).transform;
            if (type == typeof(Camera) && Camera.main != null)
                return Camera.main;
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (IsBlankable(type))
                    return BlankChild(owner, name, owner.transform is RectTransform).gameObject.AddComponent(type);
                if (type.Assembly == typeof(Component).Assembly)
                    return null;
                foreach (GameObject go in s_Objects.ToArray())
                {
                    Component c = go.FindComponent(type);
                    if (c != null && go.m_Scene.IsValid())
                        return c;
                }
                return null;
            }
            if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && IsEngineType(type))
                return Resources.Blank(type, name);
            if (type.IsClass && !type.IsAbstract && type.IsSerializable && type.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
                return Activator.CreateInstance(type);
            return null;
        }

        /// <summary>A blank root object in the owner's scene; it follows the owner into DontDestroyOnLoad.</summary>
        static Transform BlankChild(MonoBehaviour owner, string name, bool rect)
        {
            GameObject go = new GameObject(name, null, rect || owner.transform is RectTransform);
            go.m_Scene = owner.transform.root.gameObject.m_Scene;
            owner.m_Blanks.Add(go);
            return go.transform;
        }

        internal static void RequestQuit()
        {
            Broadcast("OnApplicationQuit", null);
            QuitRequested?.Invoke();
        }
    }
}
