// Stand-in for the Unity player loop: time, log, messages, coroutines, Invoke, destroy and the host that drives frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        public const float Frame = 1f / 60f;
        public static float timeScale = 1f;
        public static int frameCount { get; internal set; }
        public static float time { get; internal set; }
        /// <summary>
        /// A fixed step, unlike Unity, where deltaTime is the measured time of the last frame.
        /// </summary>
        public static float deltaTime => Frame * timeScale;
        public static float unscaledDeltaTime => Frame;
        /// <summary>
        /// Defaults to 1/60 here, unlike Unity's 0.02.
        /// </summary>
        public static float fixedDeltaTime { get; set; } = Frame;
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Log(message?.ToString());
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Host.Log("Warning: " + message);
        public static void LogError(object message) { Host.Errors.Add(message?.ToString()); Host.Log("Error: " + message); }
        public static void LogException(Exception e)
        {
            var stack = string.Join(" | ", (e.StackTrace ?? "").Split('\n').Take(4).Select(s => s.Trim()));
            LogError(e.GetType().Name + ": " + e.Message + " at " + stack);
        }
    }

    public class YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) => this.seconds = seconds; }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal IEnumerator Root { get; }
        internal bool Done { get; private set; }
        float until = -1f;
        bool endOfFrame;
        Coroutine waitingFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            Root = routine;
            stack.Push(routine);
        }

        internal void Stop()
        {
            Done = true;
            owner.coroutines.Remove(this);
        }

        internal bool Ready(bool frameEnd)
        {
            if (Done) return false;
            if (endOfFrame) return frameEnd;
            if (frameEnd) return false;
            if (waitingFor != null && !waitingFor.Done) return false;
            return Time.time >= until;
        }

        internal void Advance()
        {
            until = -1f;
            endOfFrame = false;
            waitingFor = null;
            while (!Done)
            {
                bool moved;
                try { moved = stack.Peek().MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                switch (stack.Peek().Current)
                {
                    case IEnumerator nested: stack.Push(nested); continue;
                    case WaitForSeconds w: until = Time.time + w.seconds; return;
                    case WaitForEndOfFrame _: endOfFrame = true; return;
                    case Coroutine c: waitingFor = c; return;
                    default: return;
                }
            }
        }
    }

    /// Finds engine messages by name on the most derived type that declares them, private ones included.
    static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out var found)) return found;
            found = new MethodInfo[0];
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters).ToArray();
                if (ms.Length > 0) { found = ms; break; }
            }
            return cache[(type, name)] = found;
        }

        internal static bool Has(MonoBehaviour mb, string name) => Find(mb.GetType(), name).Length > 0;

        internal static bool Call(MonoBehaviour mb, string name, object[] args = null, bool sendMessage = false)
        {
            var ms = Find(mb.GetType(), name);
            if (ms.Length == 0) return false;
            var m = args == null
                ? ms.FirstOrDefault(x => x.GetParameters().Length == 0) ?? ms[0]
                : ms.FirstOrDefault(x => x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(args[0]))
                  ?? ms.FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m == null)
            {
                if (sendMessage) Debug.LogError("Failed to call function " + name + " of class " + mb.GetType().Name);
                return false;
            }
            try
            {
                var p = m.GetParameters();
                m.Invoke(mb, p.Length == 0 ? null : args ?? new object[] { p[0].ParameterType.IsValueType ? Activator.CreateInstance(p[0].ParameterType) : null });
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return true;
        }
    }

    /// The host program's side of the engine: it builds scenes, runs frames and feeds input. start/ and the tests drive it.
    public static class Host
    {
        public static Action<string> Log = Console.WriteLine;
        public static readonly List<string> Errors = new List<string>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Component> allComponents = new List<Component>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static readonly List<SceneData> loadedScenes = new List<SceneData>();
        static readonly List<Action> endOfFrame = new List<Action>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly List<(MonoBehaviour mb, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static string[] layers = new string[32];
        static int building;
        static SceneData buildingScene;
        // In the background (OnApplicationPause(true)) no frames run until the app comes back.
        static bool paused;

        public static void Reset()
        {
            foreach (var go in objects.ToList()) go.destroyed = true;
            foreach (var c in allComponents) c.destroyed = true;
            objects.Clear(); behaviours.Clear(); allComponents.Clear(); loadedScenes.Clear();
            endOfFrame.Clear(); destroyQueue.Clear(); invokes.Clear(); Errors.Clear();
            building = 0; buildingScene = null; paused = false;
            Time.frameCount = 0; Time.time = 0f; Time.timeScale = 1f;
            Input.Reset();
            Physics2D.Reset();
            PlayerPrefs.UseMemory();
            // A fixed seed, unlike Unity, which seeds Random differently on each start.
            Random.InitState(12345);
        }

        public static void DeclareLayers(params string[] names)
        {
            layers = new string[32];
            Array.Copy(names, layers, names.Length);
        }

        public static void RegisterScene(string name, Action build) => sceneBuilders[name] = build;

        public static void LoadBootScene(string name) => LoadNow(name);

        public static void UsePrefsFile(string path) => PlayerPrefs.UseFile(path);

        /// Runs code like a scene or prefab load: what it creates gets Awake/OnEnable only after it returns.
        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { building--; }
            if (building == 0) SyncAll();
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            go.sceneData = buildingScene ?? loadedScenes.FirstOrDefault();
        }

        internal static void Register(Component c)
        {
            allComponents.Add(c);
            if (c is MonoBehaviour mb) behaviours.Add(mb);
        }

        internal static IEnumerable<Object> FindObjects(Type type) =>
            allComponents.Where(c => !c.destroyed && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy).Cast<Object>()
                .Concat(objects.Where(g => type == typeof(GameObject) && g.activeInHierarchy));

        static void SyncAll()
        {
            foreach (var go in objects.Where(g => !g.destroyed && g.transform.parent == null).ToList()) Sync(go);
        }

        /// Brings Awake/OnEnable/OnDisable up to date with the object's activity, down its hierarchy.
        internal static void Sync(GameObject go)
        {
            if (building > 0 || go.destroyed) return;
            bool active = go.activeInHierarchy;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.destroyed) continue;
                if (active && !mb.awoken)
                {
                    mb.awoken = true;
                    Messages.Call(mb, "Awake");
                    if (mb.destroyed || !go.activeInHierarchy) return;
                }
                bool want = active && mb.enabled && mb.awoken;
                if (want == mb.enabledState) continue;
                mb.enabledState = want;
                if (!active) foreach (var co in mb.coroutines.ToList()) co.Stop();
                Messages.Call(mb, want ? "OnEnable" : "OnDisable");
            }
            foreach (var child in go.transform.Children.ToList()) Sync(child.gameObject);
        }

        internal static void ScheduleDestroy(Object obj, float delay) => destroyQueue.Add((obj, Time.time + delay));

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.Children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToList()) DestroyComponent(c);
                go.destroyed = true;
                go.transform.DetachFromParent();
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.enabledState) { mb.enabledState = false; Messages.Call(mb, "OnDisable"); }
                if (mb.awoken) Messages.Call(mb, "OnDestroy");
                foreach (var co in mb.coroutines.ToList()) co.Stop();
                behaviours.Remove(mb);
            }
            c.destroyed = true;
            allComponents.Remove(c);
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay) => invokes.Add((mb, method, Time.time + delay));
        internal static void CancelInvokes(MonoBehaviour mb) => invokes.RemoveAll(i => i.mb == mb);

        internal static void AtEndOfFrame(Action action) => endOfFrame.Add(action);

        static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.enabledState && mb.started;

        static void Each(string message)
        {
            foreach (var mb in behaviours.ToList())
                if (Runs(mb)) Messages.Call(mb, message);
        }

        /// One frame of 1/60 s in Unity's order.
        public static void Step()
        {
            if (paused) return;
            Time.frameCount++;
            Time.time += Time.deltaTime;
            Input.BeginFrame();

            for (bool any = true; any;)
            {
                any = false;
                foreach (var mb in behaviours.ToList())
                {
                    if (mb.destroyed || !mb.enabledState || mb.started) continue;
                    mb.started = any = true;
                    Messages.Call(mb, "Start");
                }
            }

            // FixedUpdate and physics run exactly once per frame whenever timeScale is above zero,
            // whatever fixedDeltaTime holds. Unity runs them as many times as fixed steps fit in
            // the elapsed time, often zero or several.
            if (Time.timeScale > 0f)
            {
                Each("FixedUpdate");
                Physics2D.Step();
            }
            Each("Update");
            RunCoroutines(false);
            foreach (var inv in invokes.Where(i => i.at <= Time.time).ToList())
            {
                invokes.Remove(inv);
                if (!inv.mb.destroyed) Messages.Call(inv.mb, inv.method, null, true);
            }
            Each("LateUpdate");

            RunCoroutines(true);
            foreach (var d in destroyQueue.Where(d => d.at <= Time.time).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
            var actions = endOfFrame.ToList();
            endOfFrame.Clear();
            foreach (var a in actions) a();
            Input.EndFrame();
        }

        static void RunCoroutines(bool frameEnd)
        {
            foreach (var mb in behaviours.ToList())
                foreach (var co in mb.coroutines.ToList())
                    if (!mb.destroyed && co.Ready(frameEnd)) co.Advance();
        }

        public static void Run(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds / Time.Frame);
            for (int i = 0; i < frames; i++) Step();
        }

        public static void PointerDown(Vector2 position) => Input.SetPointer(true, position);
        public static void PointerMove(Vector2 position) => Input.SetPointer(true, position);
        public static void PointerUp() => Input.SetPointer(false, Input.mousePosition);
        public static void PressKey(KeyCode key) => Input.Press(key);

        public static void Pause(bool paused)
        {
            Host.paused = paused;
            Broadcast("OnApplicationPause", paused);
        }

        public static void Quit()
        {
            // Unlike Unity's quit, no object is destroyed, so OnDisable and OnDestroy are not
            // sent.
            Broadcast("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        static void Broadcast(string message, object arg)
        {
            foreach (var mb in behaviours.ToList())
                if (!mb.destroyed && mb.gameObject.activeInHierarchy)
                    Messages.Call(mb, message, arg == null ? null : new[] { arg });
        }

        internal static void QueueLoad(string name, LoadSceneMode mode) => AtEndOfFrame(() =>
        {
            if (mode == LoadSceneMode.Single)
                foreach (var s in loadedScenes.ToList()) Unload(s);
            LoadNow(name);
        });

        static void LoadNow(string name)
        {
            if (!sceneBuilders.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            var scene = new SceneData { name = name };
            loadedScenes.Add(scene);
            var previous = buildingScene;
            buildingScene = scene;
            try { Build(build); }
            finally { buildingScene = previous; }
        }

        internal static void Unload(SceneData scene)
        {
            foreach (var go in objects.Where(g => !g.destroyed && g.transform.parent == null && g.sceneData == scene).ToList())
                DestroyNow(go);
            loadedScenes.Remove(scene);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal class SceneData { public string name; }

    public struct Scene
    {
        readonly SceneData data;
        internal Scene(SceneData data) => this.data = data;
        public string name => data?.name;
    }

    /// <summary>
    /// Unity's AsyncOperation is in the UnityEngine namespace and has isDone and progress; this one
    /// is in SceneManagement and has no members.
    /// </summary>
    public class AsyncOperation : YieldInstruction { }

    public static class SceneManager
    {
        public static int sceneCount => Host.loadedScenes.Count;
        public static Scene GetSceneAt(int index) => new Scene(Host.loadedScenes[index]);

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Host.QueueLoad(sceneName, mode);

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            Host.AtEndOfFrame(() =>
            {
                var scene = Host.loadedScenes.FirstOrDefault(s => s.name == sceneName);
                if (scene != null) Host.Unload(scene);
            });
            return new AsyncOperation();
        }
    }
}
