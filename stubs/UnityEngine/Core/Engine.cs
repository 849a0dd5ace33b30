// Stand-in for the UnityEngine runtime core (engine not present): the frame loop, the registry of live objects, messages by name and the end-of-frame destroys.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Stand-in only: does the engine's part. The start and the tests call RunFrame to run frames;
    /// it keeps every live GameObject and MonoBehaviour and sends Unity's messages by name.
    /// </summary>
    public static class Engine
    {
        private static readonly List<GameObject> s_objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        private static readonly List<Object> s_pendingDestroys = new List<Object>();
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        private static float s_frameStep = 1f / 30f;
        private static int s_frameCount;
        private static bool s_inFrame;
        private static bool s_inEndOfFrame;

        /// <summary>Called with (type, text) for every log line; type is Log, Warning, Error or Exception.</summary>
        public static event Action<string, string> LogMessage;

        /// <summary>When true, log lines are not written to the console (LogMessage still fires).</summary>
        public static bool Quiet { get; set; }

        /// <summary>The last address given to Application.OpenURL, or null.</summary>
        public static string LastOpenedUrl { get; internal set; }

        /// <summary>True once Application.Quit or Engine.Quit was called.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Seconds a frame lasts (unscaled); default 1/30.</summary>
        public static float FrameStep
        {
            get { return s_frameStep; }
            set { s_frameStep = value; }
        }

        /// <summary>Frames run so far.</summary>
        public static int FrameCount
        {
            get { return s_frameCount; }
        }

        internal static bool InFrame
        {
            get { return s_inFrame; }
        }

        internal static bool InEndOfFrame
        {
            get { return s_inEndOfFrame; }
        }

        internal static List<GameObject> Objects
        {
            get { return s_objects; }
        }

        /// <summary>Runs one frame: time, level loads, Start, FixedUpdate, Update, coroutines, Invoke timers, LateUpdate, end-of-frame coroutines, destroys.</summary>
        public static void RunFrame()
        {
            s_inFrame = true;
            try
            {
                s_frameCount++;
                Time.Advance(s_frameStep);
                Application.RunPendingAsyncLoads();
                RunStarts();
                ForEachLive("FixedUpdate");
                Coroutines.Resume(Coroutines.Phase.FixedUpdate);
                ForEachLive("Update");
                Coroutines.Resume(Coroutines.Phase.Update);
                MonoBehaviour.RunInvokes();
                ForEachLive("LateUpdate");
                s_inEndOfFrame = true;
                Coroutines.Resume(Coroutines.Phase.EndOfFrame);
                s_inEndOfFrame = false;
                RunPendingDestroys();
                Application.RunPendingLoad();
                RunPendingDestroys();
                s_behaviours.RemoveAll(b => b.m_destroyed);
            }
            finally
            {
                s_inFrame = false;
                s_inEndOfFrame = false;
            }
        }

        /// <summary>Runs the given number of frames.</summary>
        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                RunFrame();
            }
        }

        /// <summary>Runs frames until the condition holds (checked before each frame) or maxFrames ran; returns the condition.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return true;
                }
                RunFrame();
            }
            return condition();
        }

        /// <summary>Destroys every object and clears the stand-in's state: time, levels, resources, input, coroutines, timers.</summary>
        public static void Reset()
        {
            // The scene's objects first, then the kept ones, the prefab assets last: an OnDisable may still reach the persistent objects (and they their prefab).
            foreach (GameObject go in s_objects.Where(g => g.transform.parent == null).OrderBy(Rank).ToArray())
            {
                if (!go.m_destroyed)
                {
                    DestroyNow(go);
                }
            }
            s_objects.Clear();
            s_behaviours.Clear();
            s_pendingDestroys.Clear();
            Coroutines.Clear();
            MonoBehaviour.ClearInvokes();
            Time.Reset();
            Application.Reset();
            Resources.Reset();
            Input.Reset();
            s_frameCount = 0;
            LastOpenedUrl = null;
            QuitRequested = false;
        }

        /// <summary>The order Reset destroys roots in: scene objects, kept objects, prefab assets.</summary>
        private static int Rank(GameObject go)
        {
            return go.m_prefab ? 2 : go.m_keepOnLoad ? 1 : 0;
        }

        /// <summary>Sends OnApplicationPause(paused) to every live MonoBehaviour.</summary>
        public static void SendApplicationPause(bool paused)
        {
            ForEachLive("OnApplicationPause", paused);
        }

        /// <summary>Sends OnApplicationFocus(focused) to every live MonoBehaviour.</summary>
        public static void SendApplicationFocus(bool focused)
        {
            ForEachLive("OnApplicationFocus", focused);
        }

        /// <summary>Records the quit request and sends OnApplicationQuit to every live MonoBehaviour.</summary>
        public static void Quit()
        {
            QuitRequested = true;
            ForEachLive("OnApplicationQuit");
        }

        /// <summary>A new GameObject that is a prefab asset from the start: never active in the scene, found by no lookup, sent no message. Build its children under it, then register it (Resources.Register) or hand it to a field; Instantiate gives live copies.</summary>
        public static GameObject NewPrefab(string name)
        {
            GameObject go = new GameObject(name);
            go.m_prefab = true;
            return go;
        }

        internal static void Register(GameObject go)
        {
            s_objects.Add(go);
        }

        internal static void Register(MonoBehaviour behaviour)
        {
            s_behaviours.Add(behaviour);
        }

        internal static void Write(string type, string text)
        {
            if (!Quiet)
            {
                Console.Out.WriteLine(type == "Log" ? text : "[" + type + "] " + text);
            }
            Action<string, string> handler = LogMessage;
            if (handler != null)
            {
                handler(type, text);
            }
        }

        private static void RunStarts()
        {
            // Starts queued by a Start run in the same frame, as Unity runs Start for objects created in Start.
            for (int pass = 0; pass < 20; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour b in s_behaviours.ToArray())
                {
                    if (!b.m_destroyed && b.m_awoken && !b.m_started && b.m_live)
                    {
                        b.m_started = true;
                        any = true;
                        object result = Send(b, "Start", null);
                        System.Collections.IEnumerator routine = result as System.Collections.IEnumerator;
                        if (routine != null && !b.m_destroyed && b.gameObject.activeInHierarchy)
                        {
                            b.StartCoroutine(routine);
                        }
                    }
                }
                if (!any)
                {
                    break;
                }
            }
        }

        private static void ForEachLive(string message, params object[] args)
        {
            foreach (MonoBehaviour b in s_behaviours.ToArray())
            {
                if (!b.m_destroyed && b.m_live && (b.m_started || message.StartsWith("OnApplication", StringComparison.Ordinal)))
                {
                    Send(b, message, args.Length == 0 ? null : args);
                }
            }
        }

        /// <summary>Finds an instance method by name (private included, up the class chain) taking argCount parameters, or -1 for any count.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            Dictionary<string, MethodInfo> cache;
            if (!s_methods.TryGetValue(type, out cache))
            {
                cache = new Dictionary<string, MethodInfo>();
                s_methods[type] = cache;
            }
            string key = name + "/" + argCount;
            MethodInfo found;
            if (cache.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int count = m.GetParameters().Length;
                    if (m.Name == name && !m.IsGenericMethodDefinition && (argCount < 0 ? count <= 1 : count == argCount))
                    {
                        found = m;
                        break;
                    }
                }
            }
            cache[key] = found;
            return found;
        }

        /// <summary>Calls a message by name if the target has it (exceptions are logged); returns the method's result.</summary>
        internal static object Send(object target, string message, object[] args)
        {
            MethodInfo method = FindMethod(target.GetType(), message, args == null ? 0 : args.Length);
            if (method == null && args != null)
            {
                method = FindMethod(target.GetType(), message, 0);
                args = null;
            }
            if (method == null)
            {
                return null;
            }
            return Call(target, method, args);
        }

        internal static object Call(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        /// <summary>Brings the messages of a GameObject's hierarchy up to date: Awake when first active, OnEnable/OnDisable on changes, coroutines stopped when inactive.</summary>
        internal static void Refresh(GameObject go)
        {
            if (go.m_destroying)
            {
                return;
            }
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null)
                {
                    Refresh(b);
                }
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        internal static void Refresh(MonoBehaviour b)
        {
            if (b.m_destroying)
            {
                return;
            }
            bool active = b.gameObject.activeInHierarchy;
            if (active && !b.m_awoken)
            {
                b.m_awoken = true;
                Send(b, "Awake", null);
            }
            bool live = !b.m_destroyed && b.m_enabled && b.gameObject.activeInHierarchy;
            if (live && !b.m_live)
            {
                b.m_live = true;
                Send(b, "OnEnable", null);
            }
            else if (!live && b.m_live)
            {
                b.m_live = false;
                Send(b, "OnDisable", null);
            }
            if (!b.gameObject.activeInHierarchy)
            {
                Coroutines.StopAll(b);
            }
        }

        internal static void DestroyLater(Object obj)
        {
            if (!s_pendingDestroys.Contains(obj))
            {
                s_pendingDestroys.Add(obj);
            }
        }

        private static void RunPendingDestroys()
        {
            for (int pass = 0; pass < 20 && s_pendingDestroys.Count > 0; pass++)
            {
                Object[] batch = s_pendingDestroys.ToArray();
                s_pendingDestroys.Clear();
                foreach (Object obj in batch)
                {
                    DestroyNow(obj);
                }
            }
        }

        /// <summary>Destroys at once: OnDisable, then OnDestroy for what was awake, children included.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj == null || obj.m_destroying)
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            List<Object> dead = new List<Object>();
            if (go != null)
            {
                List<GameObject> all = new List<GameObject>();
                Collect(go, all);
                foreach (GameObject g in all)
                {
                    g.m_destroying = true;
                    dead.Add(g);
                    dead.AddRange(g.m_components);
                }
                foreach (Object o in dead)
                {
                    o.m_destroying = true;
                }
                foreach (Object o in dead.ToArray())
                {
                    MonoBehaviour b = o as MonoBehaviour;
                    if (b != null && b.m_live)
                    {
                        b.m_live = false;
                        Send(b, "OnDisable", null);
                    }
                }
                foreach (Object o in dead.ToArray())
                {
                    MonoBehaviour b = o as MonoBehaviour;
                    if (b != null && b.m_awoken)
                    {
                        Send(b, "OnDestroy", null);
                    }
                }
                Transform parent = go.transform.m_parent;
                if (parent != null)
                {
                    parent.m_children.Remove(go.transform);
                    go.transform.m_parent = null;
                }
                foreach (GameObject g in all)
                {
                    s_objects.Remove(g);
                }
            }
            else if (component != null)
            {
                if (component is Transform)
                {
                    Debug.LogError("Destroying the Transform of '" + component.gameObject.name + "' is not permitted.");
                    return;
                }
                component.m_destroying = true;
                dead.Add(component);
                MonoBehaviour b = component as MonoBehaviour;
                if (b != null && b.m_live)
                {
                    b.m_live = false;
                    Send(b, "OnDisable", null);
                }
                if (b != null && b.m_awoken)
                {
                    Send(b, "OnDestroy", null);
                }
                component.gameObject.m_components.Remove(component);
            }
            else
            {
                obj.m_destroying = true;
                dead.Add(obj);
                if (obj is ScriptableObject)
                {
                    Send(obj, "OnDisable", null);
                    Send(obj, "OnDestroy", null);
                }
            }
            foreach (Object o in dead)
            {
                o.m_destroyed = true;
                MonoBehaviour b = o as MonoBehaviour;
                if (b != null)
                {
                    Coroutines.StopAll(b);
                    b.CancelInvoke();
                }
            }
        }

        private static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.m_children)
            {
                Collect(child.gameObject, into);
            }
        }
    }
}
