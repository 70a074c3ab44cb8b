// Stand-in for Unity's UnityEngine (not the real engine): Application, Debug, Input, Time, Resources,
// PlayerPrefs, WWW, camera, audio and rendering components, attributes. No rendering, physics or sound output.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        private static LogCallback registered;
        public static event LogCallback logMessageReceived;

        public static string loadedLevelName { get; internal set; } = "";
        public static bool isEditor { get; internal set; }
        public static bool isWebPlayer { get { return false; } }
        public static int targetFrameRate { get; set; } = -1;
        public static string dataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "Assets");
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-stand-in");

        /// <summary>
        /// This only sets a flag on Engine, while Unity ends the running player.
        /// </summary>
        public static void Quit() { Engine.QuitRequested = true; }
        /// <summary>
        /// Nothing is opened here; the URL is only logged, while Unity hands it to the system
        /// browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("[Store] open url " + url); }

        // The old API: one callback, the last registration wins.
        public static void RegisterLogCallback(LogCallback handler) { registered = handler; }

        internal static void Emit(string condition, string stackTrace, LogType type)
        {
            try
            {
                registered?.Invoke(condition, stackTrace, type);
                logMessageReceived?.Invoke(condition, stackTrace, type);
            }
            catch (Exception) { /* a failing log handler must not break the caller, as in Unity */ }
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Application.Emit(Text(message), "", LogType.Log); }
        public static void LogWarning(object message) { Application.Emit(Text(message), "", LogType.Warning); }
        public static void LogError(object message) { Application.Emit(Text(message), "", LogType.Error); }
        public static void LogException(Exception e) { Application.Emit(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Exception); }
        static string Text(object message) { return message == null ? "Null" : message.ToString(); }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = Engine.FrameStep;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt
    }

    // Unity's getters, plus the stand-in's setters that host/ and the tests drive.
    public static class Input
    {
        private static readonly HashSet<int> buttons = new HashSet<int>(), buttonsDown = new HashSet<int>(), buttonsUp = new HashSet<int>();
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButton(int button) { return buttons.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return buttonsDown.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return buttonsUp.Contains(button); }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

        public static void SetMousePosition(Vector3 p) { mousePosition = p; }
        public static void SetMouseButton(int button, bool down) { Set(buttons, buttonsDown, buttonsUp, button, down); }
        public static void SetKey(KeyCode key, bool down) { Set(keys, keysDown, keysUp, key, down); }

        // Down and Up flags last until the end of the next frame.
        static void Set<T>(HashSet<T> held, HashSet<T> downs, HashSet<T> ups, T item, bool down)
        {
            if (down ? held.Add(item) : held.Remove(item)) (down ? downs : ups).Add(item);
        }

        internal static void EndFrame() { buttonsDown.Clear(); buttonsUp.Clear(); keysDown.Clear(); keysUp.Clear(); }
        internal static void Reset() { EndFrame(); buttons.Clear(); keys.Clear(); mousePosition = Vector3.zero; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public static class Resources
    {
        // Application.dataPath + "/Resources/" + path with .json, .txt or .bytes; null when none exists.
        public static Object Load(string path)
        {
            foreach (var ext in new[] { ".json", ".txt", ".bytes" })
            {
                var file = Application.dataPath + "/Resources/" + path + ext;
                if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this dictionary for the current run, while Unity keeps PlayerPrefs
        /// between runs.
        /// </summary>
        private static readonly Dictionary<string, string> strings = new Dictionary<string, string>();
        public static string GetString(string key) { return strings.TryGetValue(key, out var v) ? v : ""; }
        public static void SetString(string key, string value) { strings[key] = value; }
    }

    public class WWW
    {
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
    }

    // A 2D orthographic camera with one world unit per screen pixel.
    public class Camera : Behaviour
    {
        [field: SerializeField] public bool orthographic { get; set; } = true;

        public static Camera main
        {
            get
            {
                // This returns the first enabled Camera whatever its tag, while Unity's
                // Camera.main looks for an enabled camera tagged MainCamera.
                foreach (var c in Engine.SceneComponents())
                    if (c is Camera cam && cam.enabled) return cam;
                return null;
            }
        }

        /// <summary>
        /// The point comes back unchanged, ignoring the camera's position and size, while Unity's
        /// result depends on them.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
        public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
    }

    public class AudioClip : Object { }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    // Plays nothing: each Play/PlayOneShot is logged as "[Sound] <clip name>" and kept in Played.
    public class AudioSource : Behaviour
    {
        [field: SerializeField] public AudioClip clip { get; set; }
        [field: SerializeField] public bool loop { get; set; }
        [field: SerializeField] public float volume { get; set; } = 1f;
        [field: SerializeField] public bool mute { get; set; }
        [field: SerializeField] public bool playOnAwake { get; set; } = true;
        public List<string> Played { get; } = new List<string>();

        public void Play() { Record(clip); }
        public void Stop() { }
        public void PlayOneShot(AudioClip clip) { Record(clip); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { Record(clip); }

        void Record(AudioClip c)
        {
            if (c == null) return;
            var line = c.name + (mute ? " (muted)" : "");
            Played.Add(line);
            Debug.Log("[Sound] " + line);
        }
    }

    public class Material : Object
    {
        public Material() { }
        public Material(Material source) { if (source != null) { name = source.name; renderQueue = source.renderQueue; } }
        [field: SerializeField] public int renderQueue { get; set; } = 2000;
    }

    public class Renderer : Component
    {
        [field: SerializeField] public Material sharedMaterial { get; set; }
        [field: SerializeField] public string sortingLayerName { get; set; } = "Default";
        private bool ownMaterial;

        // Like Unity, reading material gives this renderer its own copy of the shared one.
        public Material material
        {
            get
            {
                // The copy keeps the source name as it is, while Unity's instanced material gets "
                // (Instance)" added to its name.
                if (!ownMaterial && sharedMaterial != null) sharedMaterial = new Material(sharedMaterial);
                ownMaterial = true;
                return sharedMaterial;
            }
            set { sharedMaterial = value; ownMaterial = true; }
        }
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Renderer
    {
        [field: SerializeField] public Color color { get; set; } = Color.white;
        [field: SerializeField] public Sprite sprite { get; set; }
    }

    public class TextMesh : Component
    {
        [field: SerializeField] public string text { get; set; } = "";
    }

    public class ParticleSystem : Component { }

    public class Collider : Component
    {
        [field: SerializeField] public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public readonly string menuItem;
        public ContextMenu(string itemName) { menuItem = itemName; }
    }
}
