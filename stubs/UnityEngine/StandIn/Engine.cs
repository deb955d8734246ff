// Stands in for the Unity engine: the player loop, the object registry and scene loading (stand-in API).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine.StandIn
{
    public static class Engine
    {
        sealed class Timer
        {
            public double Due;
            public Object Target;       // Destroy(o, t)
            public MonoBehaviour Owner; // Invoke(name, t)
            public string Method;
        }

        static readonly List<GameObject> s_Roots = new List<GameObject>();
        static readonly List<Component> s_Components = new List<Component>();
        static readonly List<Component> s_Unawoken = new List<Component>();
        static Component[] s_Ordered;
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Timer> s_Timers = new List<Timer>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly List<AsyncOperation> s_Loads = new List<AsyncOperation>();
        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> s_Resources = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<Type, int> s_Orders = new Dictionary<Type, int>();
        static string s_PendingScene;
        static int s_BuildDepth;
        static bool s_InFrame;
        static long s_Sequence;
        internal static string s_ActiveScene = "";
        internal static string s_DataPath;

        public static TextWriter Log = Console.Out;

        public static event Action FrameUpdate;

        // Among the Updates, after the scripts of the default order (0) and before later ones: where a
        // component that a library makes at run time updates (DOTween ticks here).
        public static event Action DefaultOrderUpdate;

        // Other stand-ins in this assembly (DOTween, Doozy, the ad SDK) forget their running state here.
        internal static event Action Resetting;

        // Forgets every live object (no callbacks) and all running state; builders, resources and prefabs stay.
        public static void Reset(string dataPath = null)
        {
            foreach (GameObject root in s_Roots)
            {
                foreach (GameObject go in Subtree(root))
                {
                    go.m_Destroyed = true;
                    foreach (Component c in go.m_Components)
                        c.m_Destroyed = true;
                }
            }
            s_Roots.Clear();
            s_Components.RemoveAll(c => c.m_Destroyed);
            s_Unawoken.Clear();
            s_Ordered = null;
            s_Coroutines.Clear();
            s_Timers.Clear();
            s_DestroyQueue.Clear();
            s_Loads.Clear();
            s_PendingScene = null;
            s_BuildDepth = 0;
            s_InFrame = false;
            s_ActiveScene = "";
            Time.Reset();
            InputFeed.Reset();
            s_DataPath = dataPath;
            PlayerPrefs.Load();
            Resetting?.Invoke();
        }

        public static void RegisterScene(string name, Action build) { s_Scenes[name] = build; }

        public static void RegisterResource(string path, Object asset) { s_Resources[path] = asset; }

        // An asset object: no lifecycle calls, not found by Find, kept across scene loads; Instantiate gives live copies.
        public static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            s_Roots.Remove(go);
            go.m_IsAssetRoot = true;
            return go;
        }

        public static IEnumerable<GameObject> AllGameObjects
        {
            get
            {
                foreach (GameObject root in s_Roots.ToArray())
                {
                    foreach (GameObject go in Subtree(root))
                    {
                        if (!go.m_Destroyed)
                            yield return go;
                    }
                }
            }
        }

        // Runs whole frames until seconds of unscaled time have passed.
        public static void Run(float seconds, float dt = 1f / 30f)
        {
            int frames = (int)Math.Round(seconds / dt);
            for (int i = 0; i < frames; i++)
                Step(dt);
        }

        // One frame, in Unity's order.
        public static void Step(float dt = 1f / 30f)
        {
            s_InFrame = true;
            Time.Advance(dt);
            RunTimers();
            foreach (Component c in Ordered())
            {
                if (!c.m_Started && c.m_EnabledState && !c.m_Destroyed)
                {
                    c.m_Started = true;
                    Send(c, "Start");
                }
            }
            while (Time.NextFixedStep())
                SendAll("FixedUpdate");
            Time.EndFixedSteps();
            SendAll("Update", DefaultOrderUpdate);
            RunCoroutines();
            FrameUpdate?.Invoke();
            SendAll("LateUpdate");
            while (s_DestroyQueue.Count > 0)
            {
                Object obj = s_DestroyQueue[0];
                s_DestroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
            RunSceneLoads();
            InputFeed.EndFrame();
            s_InFrame = false;
        }

        public static void Pause(bool paused)
        {
            foreach (Component c in Ordered())
            {
                if (c.m_Awoken && !c.m_Destroyed && c.m_GameObject.activeInHierarchy)
                    Send(c, "OnApplicationPause", paused);
            }
        }

        /// <summary>
        /// Only OnApplicationQuit is sent and every object stays live, unlike Unity, which follows
        /// quitting with OnDisable and OnDestroy.
        /// </summary>
        public static void Quit()
        {
            foreach (Component c in Ordered())
            {
                if (c.m_Awoken && !c.m_Destroyed && c.m_GameObject.activeInHierarchy)
                    Send(c, "OnApplicationQuit");
            }
        }

        // ---- registry

        internal static void AddRoot(GameObject go)
        {
            if (!go.m_IsAssetRoot && !s_Roots.Contains(go))
                s_Roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go) { s_Roots.Remove(go); }

        internal static void MoveRootLast(GameObject go)
        {
            if (s_Roots.Remove(go))
                s_Roots.Add(go);
        }

        internal static void Register(Component c)
        {
            c.m_Sequence = ++s_Sequence;
            s_Components.Add(c);
            s_Ordered = null;
        }

        // A new component: Awake and OnEnable now when its object is live and active, else later.
        internal static void Attach(GameObject go, Component c)
        {
            c.m_GameObject = go;
            go.m_Components.Add(c);
            Register(c);
            if (go.IsAsset)
                return;
            if (s_BuildDepth == 0 && go.activeInHierarchy)
                Awaken(c);
            else
                Hold(c);
        }

        internal static List<GameObject> Subtree(GameObject go)
        {
            List<GameObject> list = new List<GameObject>();
            AddSubtree(go.transform, list);
            return list;
        }

        static void AddSubtree(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (Transform child in t.m_Children)
                AddSubtree(child, list);
        }

        internal static IEnumerable<T> FindLive<T>() where T : Object
        {
            foreach (GameObject go in AllGameObjects)
            {
                if (!go.activeInHierarchy)
                    continue;
                if (go is T found)
                    yield return found;
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c is T component && !c.m_Destroyed)
                        yield return component;
                }
            }
        }

        // ---- lifecycle

        // Awake and OnEnable are held back while a scene or a copy is built, then run in execution order.
        internal static void BeginBuild() { s_BuildDepth++; }

        static void Hold(Component c)
        {
            if (c.m_Held)
                return;
            c.m_Held = true;
            s_Unawoken.Add(c);
        }

        static bool Release(Component c)
        {
            if (!c.m_Destroyed && !c.m_Awoken)
                return false;
            c.m_Held = false;
            return true;
        }

        internal static void EndBuild()
        {
            if (--s_BuildDepth > 0)
                return;
            s_Unawoken.RemoveAll(Release);
            List<Component> ready = s_Unawoken.FindAll(c => c.m_GameObject.activeInHierarchy && !c.m_GameObject.IsAsset);
            ready.Sort(CompareOrder);
            foreach (Component c in ready)
            {
                if (!c.m_Awoken && !c.m_Destroyed && c.m_GameObject.activeInHierarchy)
                    Awaken(c);
            }
            s_Unawoken.RemoveAll(Release);
        }

        static void Awaken(Component c)
        {
            c.m_Awoken = true;
            c.StandInAwake();
            Send(c, "Awake");
            Refresh(c);
        }

        // Calls OnEnable or OnDisable when the component's enabled-and-active state changed.
        internal static void Refresh(Component c)
        {
            if (!c.m_Awoken || c.m_Destroyed)
                return;
            bool on = c.m_GameObject.activeInHierarchy && !(c is Behaviour b && !b.m_Enabled) && !c.m_GameObject.IsAsset;
            if (on == c.m_EnabledState)
                return;
            c.m_EnabledState = on;
            if (on)
            {
                c.StandInEnable();
                Send(c, "OnEnable");
            }
            else
            {
                c.StandInDisable();
                Send(c, "OnDisable");
            }
        }

        // After SetActive or SetParent: wake, enable or disable the objects below go; inactive ones lose their coroutines.
        internal static void HierarchyChanged(GameObject go)
        {
            if (go.IsAsset)
                return;
            foreach (GameObject o in Subtree(go))
            {
                bool active = o.activeInHierarchy;
                foreach (Component c in o.m_Components.ToArray())
                {
                    if (c.m_Destroyed)
                        continue;
                    if (!c.m_Awoken)
                    {
                        if (active && s_BuildDepth == 0)
                            Awaken(c);
                        else
                            Hold(c);
                    }
                    else
                        Refresh(c);
                }
                if (!active)
                    StopCoroutines(o);
            }
        }

        internal static void DestroyLater(Object obj, float t)
        {
            if (obj == null)
                return;
            if (t > 0f)
                s_Timers.Add(new Timer { Due = Time.s_Time + t, Target = obj });
            else if (!s_DestroyQueue.Contains(obj))
                s_DestroyQueue.Add(obj);
        }

        /// <summary>
        /// An Object that is neither a GameObject nor a Component, such as a ScriptableObject, is
        /// only marked destroyed and gets no callback, unlike Unity, which calls OnDisable and
        /// OnDestroy on a destroyed ScriptableObject.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
                return;
            if (obj is GameObject go)
            {
                List<GameObject> objects = Subtree(go);
                foreach (GameObject o in objects)
                {
                    foreach (Component c in o.m_Components.ToArray())
                        Disable(c);
                }
                foreach (GameObject o in objects)
                {
                    foreach (Component c in o.m_Components.ToArray())
                        SendDestroy(c);
                }
                foreach (GameObject o in objects)
                {
                    o.m_Destroyed = true;
                    foreach (Component c in o.m_Components)
                        c.m_Destroyed = true;
                    StopCoroutines(o);
                }
                Transform parent = go.transform.m_Parent;
                if (parent != null)
                    parent.m_Children.Remove(go.transform);
                else
                    s_Roots.Remove(go);
                s_Ordered = null;
            }
            else if (obj is Transform)
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            else if (obj is Component component)
            {
                Disable(component);
                SendDestroy(component);
                component.m_Destroyed = true;
                component.m_GameObject.m_Components.Remove(component);
                s_Ordered = null;
            }
            else
                obj.m_Destroyed = true;
        }

        static void Disable(Component c)
        {
            if (!c.m_EnabledState)
                return;
            c.m_EnabledState = false;
            c.StandInDisable();
            Send(c, "OnDisable");
        }

        static void SendDestroy(Component c)
        {
            if (!c.m_Awoken)
                return;
            c.StandInDestroy();
            Send(c, "OnDestroy");
        }

        static int OrderOf(Type type)
        {
            if (!s_Orders.TryGetValue(type, out int order))
            {
                DefaultExecutionOrder attribute = (DefaultExecutionOrder)Attribute.GetCustomAttribute(type, typeof(DefaultExecutionOrder), false);
                order = attribute != null ? attribute.order : 0;
                s_Orders[type] = order;
            }
            return order;
        }

        static int CompareOrder(Component a, Component b)
        {
            int byOrder = OrderOf(a.GetType()).CompareTo(OrderOf(b.GetType()));
            return byOrder != 0 ? byOrder : a.m_Sequence.CompareTo(b.m_Sequence);
        }

        static Component[] Ordered()
        {
            if (s_Ordered == null)
            {
                s_Components.RemoveAll(c => c.m_Destroyed);
                List<Component> list = s_Components.FindAll(c => !(c is Transform));
                list.Sort(CompareOrder);
                s_Ordered = list.ToArray();
            }
            return s_Ordered;
        }

        static void SendAll(string message, Action atDefaultOrder = null)
        {
            foreach (Component c in Ordered())
            {
                if (atDefaultOrder != null && OrderOf(c.GetType()) > 0)
                {
                    atDefaultOrder();
                    atDefaultOrder = null;
                }
                if (c.m_Started && c.m_EnabledState && !c.m_Destroyed)
                    Send(c, message);
            }
            atDefaultOrder?.Invoke();
        }

        // The most derived method of that name, of any access; message methods take no argument but OnApplicationPause.
        static MethodInfo FindMethod(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo found))
                return found;
            Type[] parameters = name == "OnApplicationPause" ? new[] { typeof(bool) } : Type.EmptyTypes;
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
                if (found != null)
                    break;
            }
            s_Methods[(type, name)] = found;
            return found;
        }

        static void Send(Component c, string message, params object[] args)
        {
            MethodInfo method = FindMethod(c.GetType(), message);
            if (method == null)
                return;
            try
            {
                // The return value is dropped, so a message method that returns an IEnumerator,
                // such as a coroutine Start, never runs its body, unlike Unity, which runs such a
                // method as a coroutine.
                method.Invoke(c, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        // ---- Invoke and timed Destroy

        internal static void Invoke(MonoBehaviour owner, string method, float time)
        {
            s_Timers.Add(new Timer { Due = Time.s_Time + time, Owner = owner, Method = method });
        }

        static void RunTimers()
        {
            List<Timer> due = s_Timers.FindAll(t => t.Due <= Time.s_Time);
            if (due.Count == 0)
                return;
            s_Timers.RemoveAll(t => t.Due <= Time.s_Time);
            due.Sort((a, b) => a.Due.CompareTo(b.Due));
            foreach (Timer timer in due)
            {
                if (timer.Target != null)
                    DestroyLater(timer.Target, -1f);
                else if (timer.Owner != null)
                {
                    if (FindMethod(timer.Owner.GetType(), timer.Method) == null)
                        Debug.LogError("Trying to Invoke method: " + timer.Owner.GetType().Name + "." + timer.Method + " couldn't be called.");
                    else
                        Send(timer.Owner, timer.Method);
                }
            }
        }

        // ---- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        // Runs the routine (and nested ones) to its next wait.
        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                if (co.m_Stack.Count == 0)
                {
                    co.m_Done = true;
                    return;
                }
                IEnumerator top = co.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.m_Done = true;
                    return;
                }
                if (!more)
                {
                    co.m_Stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                co.m_Wait = current;
                if (current is WaitForSeconds wait)
                    co.m_ResumeTime = Time.s_Time + wait.m_Seconds;
                co.m_LastFrame = Time.frameCount;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            switch (co.m_Wait)
            {
                case WaitForSeconds _:
                    return Time.s_Time >= co.m_ResumeTime;
                case AsyncOperation operation:
                    return operation.isDone;
                case Coroutine other:
                    return other.m_Done;
                // Any other yielded value, null included, resumes in the next frame's coroutine
                // pass after Update, so a WaitForEndOfFrame or WaitForFixedUpdate waits a whole
                // frame here, where Unity resumes it at the end of the same frame or right after
                // the next FixedUpdate.
                default:
                    return true;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done || co.m_LastFrame >= Time.frameCount)
                    continue;
                if (co.m_Owner.m_Destroyed)
                {
                    co.m_Done = true;
                    continue;
                }
                if (Ready(co))
                    Advance(co);
            }
            s_Coroutines.RemoveAll(co => co.m_Done);
        }

        static void StopCoroutines(GameObject go)
        {
            foreach (Coroutine co in s_Coroutines)
            {
                if (co.m_Owner.m_GameObject == go)
                    co.m_Done = true;
            }
        }

        // ---- scenes

        internal static AsyncOperation LoadScene(string name, bool async)
        {
            if (!s_Scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            if (async)
            {
                AsyncOperation operation = new AsyncOperation { m_SceneName = name };
                s_Loads.Add(operation);
                return operation;
            }
            if (s_InFrame)
                s_PendingScene = name;
            else
                LoadNow(name);
            return null;
        }

        // An async load reaches 0.9 over three frames, then activates once allowSceneActivation is true.
        static void RunSceneLoads()
        {
            if (s_PendingScene != null)
            {
                string name = s_PendingScene;
                s_PendingScene = null;
                LoadNow(name);
            }
            foreach (AsyncOperation operation in s_Loads.ToArray())
            {
                if (operation.progress < 0.9f)
                    operation.progress = Math.Min(0.9f, operation.progress + 0.3f);
                else if (operation.allowSceneActivation)
                {
                    s_Loads.Remove(operation);
                    LoadNow(operation.m_SceneName);
                    operation.progress = 1f;
                    operation.isDone = true;
                }
            }
        }

        // Unloads every live root but those kept by DontDestroyOnLoad, then builds the scene.
        static void LoadNow(string name)
        {
            foreach (GameObject root in s_Roots.ToArray())
            {
                if (!root.m_DontDestroyOnLoad)
                    DestroyNow(root);
            }
            s_ActiveScene = name;
            BeginBuild();
            try
            {
                s_Scenes[name]();
            }
            finally
            {
                EndBuild();
            }
        }
    }
}
