// Stand-in for Unity's Input, Screen, Application and PlayerPrefs: the host's pointer and keys, a 1080x1920 screen, prefs in JSON.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Unity also has Ended and Canceled; here a lifted pointer just leaves touches empty.
    /// </summary>
    public enum TouchPhase { Began, Moved, Stationary }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode { None, Space, Return, Escape, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

    public static class Input
    {
        static bool down, wasDown;
        static Vector2 pointer, lastPointer;
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), pressedThisFrame = new HashSet<KeyCode>();

        internal static void Reset()
        {
            down = wasDown = false;
            pointer = lastPointer = Vector2.zero;
            pressed.Clear();
            pressedThisFrame.Clear();
        }

        internal static void SetPointer(bool isDown, Vector2 position)
        {
            down = isDown;
            pointer = position;
        }

        internal static void Press(KeyCode key) => pressed.Add(key);

        internal static void BeginFrame()
        {
            pressedThisFrame.Clear();
            pressedThisFrame.UnionWith(pressed);
            pressed.Clear();
        }

        internal static void EndFrame()
        {
            wasDown = down;
            lastPointer = pointer;
        }

        public static Touch[] touches => down
            ? new[] { new Touch { position = pointer, deltaPosition = wasDown ? pointer - lastPointer : Vector2.zero,
                phase = !wasDown ? TouchPhase.Began : pointer != lastPointer ? TouchPhase.Moved : TouchPhase.Stationary } }
            : new Touch[0];

        public static int touchCount => down ? 1 : 0;
        public static Vector3 mousePosition => pointer;
        public static bool GetMouseButton(int button) => button == 0 && down;
        public static bool GetMouseButtonDown(int button) => button == 0 && down && !wasDown;
        public static bool GetKeyDown(KeyCode key) => pressedThisFrame.Contains(key);
        /// <summary>
        /// Always 0 here, unlike Unity, which reads the configured input axis.
        /// </summary>
        public static float GetAxis(string axisName) => 0f;
        public static float GetAxisRaw(string axisName) => 0f;
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class Screen
    {
        /// <summary>
        /// A fixed size, unlike Unity, which reports the real screen resolution.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static int sleepTimeout { get; set; }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static int targetFrameRate { get; set; }
        public static bool isPlaying => true;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// Only logs, unlike Unity, which opens the URL.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("[OpenURL] " + url);
    }

    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store = new Store();
        static string path;

        internal static void UseMemory()
        {
            store = new Store();
            path = null;
        }

        internal static void UseFile(string file)
        {
            path = file;
            store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();
        }

        public static int GetInt(string key, int defaultValue = 0) => store.Ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => store.Floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => store.Strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) { DeleteKey(key); store.Ints[key] = value; }
        public static void SetFloat(string key, float value) { DeleteKey(key); store.Floats[key] = value; }
        public static void SetString(string key, string value) { DeleteKey(key); store.Strings[key] = value; }

        public static void DeleteKey(string key)
        {
            store.Ints.Remove(key);
            store.Floats.Remove(key);
            store.Strings.Remove(key);
        }

        public static void Save()
        {
            if (path != null) File.WriteAllText(path, JsonSerializer.Serialize(store, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
