// Host side of the Unity engine stand-in: the frame loop, script messages, scenes, resources and
// object lifetime. The example and the tests play the engine's part through this class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal class Invocation { public string method; public float at, repeat; }

        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<string> sceneOrder = new List<string>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static string pendingLevel;
        static AsyncOperation pendingOp;
        static bool inFrame, building;

        /// <summary>Addresses that Application.OpenURL was asked to open (nothing is opened).</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>Exceptions that scripts threw; Unity logs them and goes on with the frame.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested;
        /// <summary>
        /// Fixed to this value whatever machine runs the code, where Unity reports the platform it
        /// actually runs on.
        /// </summary>
        public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// Every frame lasts this fixed time, whereas Unity's frame times follow the real clock.
        /// </summary>
        public static float FrameTime = 1f / 30f;

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
            if (!sceneOrder.Contains(name)) sceneOrder.Add(name);
        }
        public static void RegisterResource(string path, Object asset)
        {
            GameObject go = asset as GameObject;
            if (go != null && !go.isAsset) { go.transform.parent = null; RemoveRoot(go); go.isAsset = true; }
            resources[path] = asset;
        }
        internal static Object LoadResource(string path) { Object o; return resources.TryGetValue(path, out o) ? o : null; }

        /// <summary>An asset object outside the scene (a prefab): it gets no messages until instantiated.</summary>
        public static GameObject Prefab(string name) { return new GameObject(name, true); }
        /// <summary>A new object under a parent, parented before any component is added.</summary>
        public static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>Fills a component's unassigned public object fields with new objects (under parent when given), as a scene holds them.</summary>
        public static T Fill<T>(T c, GameObject parent = null) where T : Component
        {
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                Type t = f.FieldType;
                if (!typeof(Object).IsAssignableFrom(t) || t.IsAbstract || (Object)f.GetValue(c) != null) continue;
                Object value;
                Func<GameObject> make = () => parent != null ? Child(parent, f.Name) : new GameObject(f.Name);
                if (t == typeof(GameObject)) value = make();
                else if (t == typeof(Transform)) value = make().transform;
                else if (typeof(Component).IsAssignableFrom(t)) value = make().AddComponent(t);
                else { value = (Object)Activator.CreateInstance(t); value.name = f.Name; }
                f.SetValue(c, value);
            }
            return c;
        }

        /// <summary>Back to an empty world: every object destroyed, time, input, scenes and resources cleared.</summary>
        public static void Reset()
        {
            foreach (GameObject go in roots.ToArray()) DestroyNow(go);
            roots.Clear(); scenes.Clear(); sceneOrder.Clear(); resources.Clear(); pendingDestroy.Clear();
            pendingLevel = null; pendingOp = null; inFrame = false;
            OpenedUrls.Clear(); Errors.Clear(); QuitRequested = false; Platform = RuntimePlatform.LinuxPlayer;
            Time.Reset(); Input.Reset(); Application.loadedLevelName = ""; Application.loadedLevel = 0;
            AudioListener.volume = 1;
        }

        /// <summary>What Unity does when the program ends: the preferences are written to disk.</summary>
        public static void Shutdown() { PlayerPrefs.Save(); QuitRequested = true; }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f; t += FrameTime) Step(FrameTime);
        }
        public static void Frames(int n) { for (int i = 0; i < n; i++) Step(FrameTime); }

        /// <summary>One frame: Start, triggers, Update, invokes, coroutines, engine components, LateUpdate, destroys, level load.</summary>
        public static void Step(float dt)
        {
            inFrame = true;
            Time.Advance(dt);
            // Unlike Unity's loop, this frame sends no FixedUpdate message.
            List<MonoBehaviour> mbs = Behaviours();
            foreach (MonoBehaviour mb in mbs)
                if (mb.isActiveAndEnabled && !mb.destroyed && mb.awoken && !mb.started) { mb.started = true; Call(mb, "Start", null, false); }
            Physics.UpdateTriggers();
            foreach (MonoBehaviour mb in mbs) if (mb.started && Running(mb)) Call(mb, "Update", null, false);
            foreach (MonoBehaviour mb in mbs)
            {
                if (mb.destroyed || !mb.go.activeInHierarchy) continue;
                foreach (Invocation inv in mb.invokes.ToArray())
                {
                    if (Time.time < inv.at) continue;
                    if (inv.repeat >= 0) inv.at += Math.Max(inv.repeat, 1e-3f); else mb.invokes.Remove(inv);
                    Call(mb, inv.method, null, false);
                }
            }
            foreach (MonoBehaviour mb in mbs)
                foreach (Coroutine co in mb.coroutines.ToArray())
                {
                    if (mb.destroyed) break;
                    if (co.done) { mb.coroutines.Remove(co); continue; }
                    try { if (co.Ready() && !co.Advance()) mb.coroutines.Remove(co); }
                    catch (Exception e) { Debug.LogException(e); co.done = true; mb.coroutines.Remove(co); }
                }
            foreach (GameObject go in SceneObjects().ToList())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray()) if (!c.destroyed) c.EngineUpdate(Time.deltaTime, dt);
            foreach (MonoBehaviour mb in mbs) if (mb.started && Running(mb)) Call(mb, "LateUpdate", null, false);
            foreach (var p in pendingDestroy.ToArray())
                if (p.Value <= Time.time) { pendingDestroy.Remove(p); DestroyNow(p.Key); }
            inFrame = false;
            Input.EndFrame();
            if (pendingLevel != null) { string level = pendingLevel; pendingLevel = null; Load(level); }
        }

        internal static AsyncOperation RequestLoad(string name)
        {
            pendingLevel = name;
            pendingOp = new AsyncOperation();
            return pendingOp;
        }

        static void Load(string name)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in roots.ToArray()) if (!go.keepOnLoad) DestroyNow(go);
            Application.loadedLevelName = name;
            Application.loadedLevel = sceneOrder.IndexOf(name);
            Time.levelLoadTime = Time.time;
            Build(build);
            foreach (MonoBehaviour mb in Behaviours()) if (!mb.destroyed && mb.go.activeInHierarchy) Call(mb, "OnLevelWasLoaded", Application.loadedLevel, true);
            if (pendingOp != null) pendingOp.done = true;
        }

        /// <summary>
        /// Builds objects as a scene load does: the scripts get Awake and OnEnable only once every
        /// object is made and wired, in the order they were made.
        /// </summary>
        public static void Build(Action build)
        {
            bool outer = !building;
            building = true;
            try { build(); }
            finally { if (outer) building = false; }
            if (!outer) return;
            Apply(Behaviours().Where(mb => !mb.awoken).Select(mb => new KeyValuePair<MonoBehaviour, bool>(mb, false)).ToList());
        }

        internal static void AddRoot(GameObject go) { if (!go.isAsset && !roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }
        static bool Live(GameObject go) { return !go.destroyed && !go.transform.root.gameObject.isAsset; }
        static bool Running(MonoBehaviour mb) { return !mb.destroyed && mb.enabledFlag && mb.go.activeInHierarchy && Live(mb.go); }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            var stack = new Stack<Transform>();
            for (int i = roots.Count - 1; i >= 0; i--) stack.Push(roots[i].transform);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                if (t.gameObject.destroyed) continue;
                yield return t.gameObject;
                for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
        }
        static List<MonoBehaviour> Behaviours()
        {
            return SceneObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        internal static List<KeyValuePair<MonoBehaviour, bool>> Snapshot(GameObject go)
        {
            return go.GetComponentsInChildren<MonoBehaviour>(true).Select(mb => new KeyValuePair<MonoBehaviour, bool>(mb, Running(mb))).ToList();
        }
        internal static void Apply(List<KeyValuePair<MonoBehaviour, bool>> before)
        {
            if (building) return;
            foreach (var p in before)
            {
                MonoBehaviour mb = p.Key;
                bool active = !mb.destroyed && mb.go.activeInHierarchy && Live(mb.go);
                if (active && !mb.awoken) { mb.awoken = true; Call(mb, "Awake", null, false); }
                bool now = Running(mb);
                if (now && !p.Value) Call(mb, "OnEnable", null, false);
                else if (!now && p.Value) Call(mb, "OnDisable", null, false);
                if (!mb.destroyed && !mb.go.activeInHierarchy) mb.StopAllCoroutines();
            }
        }
        internal static void Attached(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb != null) Apply(new List<KeyValuePair<MonoBehaviour, bool>> { new KeyValuePair<MonoBehaviour, bool>(mb, false) });
        }
        // Makes a freshly built (cloned) hierarchy live: Awake and OnEnable as for new objects.
        internal static void GoLive(GameObject go)
        {
            AddRoot(go);
            Apply(go.GetComponentsInChildren<MonoBehaviour>(true).Select(mb => new KeyValuePair<MonoBehaviour, bool>(mb, false)).ToList());
        }

        internal static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null)) return;
            // Outside a frame, an object with no delay is destroyed at once, whereas Unity always
            // defers Destroy until after the current update loop.
            if (t > 0 || inFrame) pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
            else DestroyNow(obj);
        }
        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go == null && obj is Transform) go = ((Transform)obj).gameObject;
            if (go != null)
            {
                MonoBehaviour[] mbs = go.GetComponentsInChildren<MonoBehaviour>(true);
                foreach (MonoBehaviour mb in mbs) if (Running(mb)) Call(mb, "OnDisable", null, false);
                foreach (MonoBehaviour mb in mbs) if (mb.awoken) Call(mb, "OnDestroy", null, false);
                foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) t.gameObject.destroyed = true;
                foreach (Component c in go.GetComponentsInChildren<Component>(true)) { c.destroyed = true; (c as MonoBehaviour)?.StopAllCoroutines(); }
                if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
                RemoveRoot(go);
                return;
            }
            var comp = obj as Component;
            if (comp != null)
            {
                var mb = comp as MonoBehaviour;
                if (mb != null && Running(mb)) Call(mb, "OnDisable", null, false);
                if (mb != null && mb.awoken) Call(mb, "OnDestroy", null, false);
                comp.destroyed = true;
                mb?.StopAllCoroutines();
                comp.gameObject.components.Remove(comp);
                return;
            }
            obj.destroyed = true;
        }

        internal static MethodInfo Find(Type type, string name)
        {
            string key = type.FullName + "::" + name;
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            methods[key] = m;
            return m;
        }

        /// <summary>Sends a message to a script as Unity does, private methods included; an IEnumerator result runs as a coroutine.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg, bool withArg)
        {
            MethodInfo m = Find(mb.GetType(), name);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new object[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            object result;
            try { result = m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return true; }
            if (result is IEnumerator) mb.StartCoroutine((IEnumerator)result);
            return true;
        }
    }
}
