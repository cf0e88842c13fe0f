/*
 * Stand-in for the Unity player loop, scenes, Time, Input, Debug, Application, Screen and GUI.
 * Engine is the small static entry that the host and the tests drive: register scenes, set the
 * resources folder and the PlayerPrefs file, step frames, press keys, GUI labels and pointers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal const int DontDestroyScene = -1;
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<Component> s_Components = new List<Component>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        static readonly List<KeyValuePair<int, string>> s_Loaded = new List<KeyValuePair<int, string>>();
        static readonly Stack<int> s_Loading = new Stack<int>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        static int s_NextScene = 1, s_ActiveScene;
        static HashSet<KeyCode> s_KeysNext = new HashSet<KeyCode>();
        static string s_GuiNext;
        static List<KeyValuePair<string, string>> s_PointerNext = new List<KeyValuePair<string, string>>();
        static double s_FixedAccumulator;

        internal static HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        internal static string s_GuiPressed;
        internal static List<KeyValuePair<string, string>> s_Pointer = new List<KeyValuePair<string, string>>();

        /// <summary>Labels of the GUI buttons drawn in the last frame.</summary>
        public static readonly List<string> GuiLabels = new List<string>();
        public static string ResourcesPath = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string PrefsPath { get { return PlayerPrefs.s_Path; } set { PlayerPrefs.Open(value); } }

        public static void RegisterScene(string name, Action build) { s_Builders[name] = build; }
        public static void PressKey(KeyCode key) { s_KeysNext.Add(key); }
        public static void PressGui(string label) { s_GuiNext = label; }
        /// <summary>Queues a pointer action (down, up, click, enter, exit, drag) on a named object.</summary>
        public static void Pointer(string action, string objectName) { s_PointerNext.Add(new KeyValuePair<string, string>(action, objectName)); }
        public static void Pause(bool paused) { Broadcast("OnApplicationPause", false, paused); }
        public static void Quit() { Broadcast("OnApplicationQuit", false); }

        public static IEnumerable<GameObject> AllObjects() { return s_Objects.Where(g => !g.m_Destroyed).ToList(); }

        /// <summary>The live components of type T on active objects.</summary>
        internal static List<T> Live<T>() { return s_Components.Where(c => !c.m_Destroyed && c.gameObject.activeInHierarchy).OfType<T>().ToList(); }

        /// <summary>The root objects whose scene passes the test.</summary>
        static List<GameObject> Roots(Func<int, bool> inScene)
        {
            return AllObjects().Where(g => g.transform.parent == null && inScene(g.m_Scene)).ToList();
        }

        /// <summary>Destroys every object but those kept across scene loads, as a fresh scene would.</summary>
        public static void Reset()
        {
            foreach (var go in Roots(s => s != DontDestroyScene)) DestroyNow(go);
            s_Loaded.Clear();
        }

        /// <summary>Runs one frame of the given length.</summary>
        public static void Step(float seconds = 0.02f)
        {
            Time.Advance(seconds);
            s_KeysDown = s_KeysNext; s_KeysNext = new HashSet<KeyCode>();
            s_GuiPressed = s_GuiNext; s_GuiNext = null;
            s_Pointer = s_PointerNext; s_PointerNext = new List<KeyValuePair<string, string>>();
            RunStarts();
            s_FixedAccumulator += seconds * Time.timeScale;
            while (s_FixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                // Time.deltaTime keeps the frame's value while FixedUpdate runs here. Unity
                // returns fixedDeltaTime when it is read inside FixedUpdate.
                Broadcast("FixedUpdate", true);
                Physics.Step(Time.fixedDeltaTime);
            }
            Broadcast("Update", true);
            RunCoroutines(false);
            Broadcast("LateUpdate", true);
            GuiLabels.Clear();
            // OnGUI runs once per frame here. Unity calls it once for each GUI event, which means
            // at least a layout pass and a repaint pass per frame.
            Broadcast("OnGUI", true);
            foreach (var cam in Live<Camera>().Where(c => c.enabled))
                foreach (var mb in cam.GetComponents<MonoBehaviour>())
                    if (mb.isActiveAndEnabled) Send(mb, "OnRenderImage", cam.m_Target, cam.m_Target);
            RunCoroutines(true);
            foreach (var o in s_PendingDestroy.ToList()) DestroyNow(o);
            s_PendingDestroy.Clear();
        }

        static void RunStarts()
        {
            foreach (var mb in s_Components.OfType<MonoBehaviour>().ToList())
                if (mb.m_Awoken && !mb.m_Started && !mb.m_Destroyed && mb.isActiveAndEnabled)
                {
                    mb.m_Started = true;
                    Send(mb, "Start");
                }
        }

        static void Broadcast(string message, bool startedOnly, params object[] args)
        {
            foreach (var mb in s_Components.OfType<MonoBehaviour>().ToList())
                if (!mb.m_Destroyed && mb.isActiveAndEnabled && (!startedOnly || mb.m_Started)) Send(mb, message, args);
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo found;
            if (s_Methods.TryGetValue((type, name), out found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && !m.IsGenericMethod);
                if (found != null) break;
            }
            return s_Methods[(type, name)] = found;
        }

        /// <summary>Calls a script method by name, as Unity does; an exception is logged, not thrown.</summary>
        internal static void Send(MonoBehaviour mb, string name, params object[] args)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m == null) return;
            int n = m.GetParameters().Length;
            if (n != 0 && n != args.Length) return;
            try
            {
                var r = m.Invoke(mb, n == 0 ? null : args);
                if (r is IEnumerator e) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
        }

        internal static void Register(GameObject go)
        {
            go.m_IsAsset = false;
            go.m_Scene = s_Loading.Count > 0 ? s_Loading.Peek() : s_ActiveScene;
            s_Objects.Add(go);
            foreach (var c in go.m_Components) s_Components.Add(c);
        }

        internal static void Added(Component c)
        {
            s_Components.Add(c);
            if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_Awoken) { mb.m_Awoken = true; Send(mb, "Awake"); }
            if (mb.m_Enabled && !mb.m_EnableCalled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.m_EnableCalled = true;
                Send(mb, "OnEnable");
            }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_EnableCalled) return;
            mb.m_EnableCalled = false;
            StopCoroutines(mb);
            Send(mb, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            var mb = b as MonoBehaviour;
            if (mb == null || b.gameObject.m_IsAsset || !b.gameObject.activeInHierarchy) return;
            if (b.m_Enabled) Wake(mb); else Disable(mb);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (go.m_IsAsset || go.activeInHierarchy == wasActive) return;
            if (wasActive) Deactivate(go); else Activate(go);
        }

        internal static void Activate(GameObject go)
        {
            foreach (var mb in go.m_Components.OfType<MonoBehaviour>().ToList())
                if (go.activeInHierarchy && !mb.m_Destroyed) Wake(mb);
            foreach (Transform child in go.transform)
                if (child.gameObject.m_Active && go.activeInHierarchy) Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var mb in go.m_Components.OfType<MonoBehaviour>().ToList()) Disable(mb);
            foreach (Transform child in go.transform)
                if (child.gameObject.m_Active) Deactivate(child.gameObject);
        }

        internal static void Destroy(Object obj, bool immediate)
        {
            if (obj == null) return;
            if (immediate) DestroyNow(obj);
            else if (!s_PendingDestroy.Contains(obj)) s_PendingDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                var all = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
                if (go.activeInHierarchy) Deactivate(go);
                foreach (var g in all)
                    foreach (var c in g.m_Components.ToList()) Remove(c);
                if (go.transform.parent != null) go.transform.parent.m_Children.Remove(go.transform);
                foreach (var g in all) { g.m_Destroyed = true; s_Objects.Remove(g); }
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb) Disable(mb);
                Remove(c);
                c.gameObject.m_Components.Remove(c);
            }
            else obj.m_Destroyed = true;
        }

        static void Remove(Component c)
        {
            if (c.m_Destroyed) return;
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb);
                if (mb.m_Awoken) Send(mb, "OnDestroy");
            }
            c.m_Destroyed = true;
            s_Components.Remove(c);
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.m_Scene = DontDestroyScene;
        }

        internal static int SceneOf(GameObject go) { return go.transform.root.gameObject.m_Scene; }

        internal static void LoadScene(string name, LoadSceneMode mode)
        {
            Action build;
            if (!s_Builders.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            Debug.Log("[Scene] load " + name + (mode == LoadSceneMode.Additive ? " (additive)" : ""));
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in Roots(s => s != DontDestroyScene)) Destroy(go, false);
                s_Loaded.Clear();
            }
            int id = s_NextScene++;
            s_Loaded.Add(new KeyValuePair<int, string>(id, name));
            if (mode == LoadSceneMode.Single || s_Loaded.Count == 1) s_ActiveScene = id;
            s_Loading.Push(id);
            // The builder runs before LoadScene returns, so the new scene's objects exist at once.
            // The old roots are only queued, and they live on until the end of the current Step.
            // Unity finishes a LoadScene call in the next frame.
            try { build(); }
            finally { s_Loading.Pop(); }
        }

        internal static void UnloadScene(string name)
        {
            int i = s_Loaded.FindIndex(s => s.Value == name);
            if (i < 0) { Debug.LogError("Scene to unload is invalid: " + name); return; }
            int id = s_Loaded[i].Key;
            s_Loaded.RemoveAt(i);
            Debug.Log("[Scene] unload " + name);
            foreach (var go in Roots(s => s == id)) Destroy(go, false);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { m_Owner = owner, m_Routine = routine };
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in s_Coroutines) if (co.m_Owner == (object)owner) co.m_Done = true;
        }

        static void Advance(Coroutine co)
        {
            try
            {
                if (!co.m_Routine.MoveNext()) { co.m_Done = true; return; }
            }
            catch (Exception ex) { co.m_Done = true; Debug.LogException(ex); return; }
            co.m_Wait = co.m_Routine.Current;
            co.m_Frame = Time.frameCount;
            if (co.m_Wait is WaitForSeconds w) co.m_ResumeAt = Time.timeAsDouble + w.m_Seconds;
            else if (co.m_Wait is IEnumerator nested) co.m_Wait = StartCoroutine(co.m_Owner, nested);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in s_Coroutines.ToList())
            {
                if (co.m_Done) continue;
                bool ready;
                if (co.m_Wait is WaitForEndOfFrame) ready = endOfFrame;
                else if (endOfFrame || co.m_Frame >= Time.frameCount) ready = false;
                else if (co.m_Wait is WaitForSeconds) ready = Time.timeAsDouble >= co.m_ResumeAt - 1e-6;
                else if (co.m_Wait is Coroutine inner) ready = inner.m_Done;
                else ready = true;
                if (ready) Advance(co);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal object m_Wait;
        internal int m_Frame;
        internal double m_ResumeAt;
        internal bool m_Done;
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public static class Time
    {
        static double s_Time, s_Unscaled;
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        public static float time { get { return (float)s_Time; } }
        internal static double timeAsDouble { get { return s_Time; } }
        public static float unscaledTime { get { return (float)s_Unscaled; } }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        internal static void Advance(float seconds)
        {
            frameCount++;
            unscaledDeltaTime = seconds;
            deltaTime = seconds * timeScale;
            // No cap is applied to the step. Unity clamps deltaTime to Time.maximumDeltaTime.
            s_Time += deltaTime;
            s_Unscaled += seconds;
        }
    }

    public enum KeyCode
    {
        None = 0, Escape = 27,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.s_KeysDown.Contains(key); }
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go to standard output. Unity writes them to its console and log file.
        /// </summary>
        public static void Log(object message) { Console.Out.WriteLine(message); Console.Out.Flush(); }
        public static void LogWarning(object message) { Log("Warning: " + message); }
        public static void LogError(object message) { Log("Error: " + message); }
        public static void LogException(Exception exception)
        {
            Log("Exception: " + exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace);
        }
    }

    public static class Application
    {
        /// <summary>
        /// This is fixed at true. Unity gives false in the editor outside Play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static void LoadLevel(string name) { SceneManager.LoadScene(name); }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen starts at a fixed 1080 by 1920, not the size of a real display.
        /// </summary>
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        /// <summary>
        /// The new size shows at once and the fullscreen flag is ignored. Unity applies a
        /// resolution change when the current frame ends and does use the flag.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public static class GUI
    {
        /// <summary>True in the frame the host pressed a button with this label.</summary>
        public static bool Button(Rect position, string text)
        {
            // The rectangle is ignored and nothing is drawn. The result is true only in a frame
            // for which the host queued this exact label with Engine.PressGui, whereas Unity
            // checks for a click inside the rectangle.
            Engine.GuiLabels.Add(text);
            return Engine.s_GuiPressed == text;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public class AsyncOperation : YieldInstruction { }

    /// <summary>Stand-in: scenes are builders registered with Engine.RegisterScene.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.LoadScene(sceneName, mode); }
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            // The unload happens before this returns, and its roots are destroyed at the end of
            // the current Step. The returned operation carries no progress or completion state,
            // while Unity unloads over later frames.
            Engine.UnloadScene(sceneName);
            return new AsyncOperation();
        }
    }
}
