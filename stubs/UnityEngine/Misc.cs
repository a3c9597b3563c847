// Stand-in for the Unity engine: time, input fed by the host, console, cursor, screen,
// application, camera and materials.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1;
        public static float deltaTime => Engine.FrameTime * timeScale;
        /// <summary>
        /// Here this is the frame time, read-only and not scaled by timeScale; in Unity,
        /// fixedDeltaTime is its own settable physics step, 0.02 seconds by default.
        /// </summary>
        public static float fixedDeltaTime => Engine.FrameTime;
        public static float time => (float)Engine.time;
        public static float realtimeSinceStartup => (float)Engine.realtime;
        public static int frameCount => Engine.frameCount;
    }

    public enum KeyCode { None, Backspace, Tab, Return, Escape, Space, A, D, S, W, E, Q, F }

    /// <summary>The host feeds it: axes stay as set, presses count as down for the next frame.</summary>
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> pendingButtons = new HashSet<string>(), buttons = new HashSet<string>();
        static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();

        public static void SetAxis(string axis, float value) => axes[axis] = Math.Clamp(value, -1f, 1f);
        public static void PressButton(string button) => pendingButtons.Add(button);
        public static void PressKey(KeyCode key) => pendingKeys.Add(key);

        /// <summary>
        /// An axis that was never set reads 0 here, while Unity throws an ArgumentException for an
        /// axis not set up in the input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;
        public static bool GetButtonDown(string buttonName) => buttons.Contains(buttonName);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool anyKey => buttons.Count > 0 || keys.Count > 0 || axes.Values.Any(v => v != 0);

        internal static void BeginFrame()
        {
            buttons.UnionWith(pendingButtons); pendingButtons.Clear();
            keys.UnionWith(pendingKeys); pendingKeys.Clear();
        }

        internal static void EndFrame() { buttons.Clear(); keys.Clear(); }

        internal static void Reset() { axes.Clear(); pendingButtons.Clear(); buttons.Clear(); pendingKeys.Clear(); keys.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        // Nothing to draw on here.
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; private set; } = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Application
    {
        internal static bool quit;
        public static event Action quitting;

        public static void Quit()
        {
            quit = true;
            quitting?.Invoke();
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main =>
            Engine.FindComponents<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material(string name) { this.name = name; }
        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public Color GetColor(string propertyName) => colors.TryGetValue(propertyName, out var c) ? c : Color.black;
        public void SetColor(string propertyName, Color color) => colors[propertyName] = color;
    }

    public class Renderer : Component
    {
        public Material[] sharedMaterials = new Material[0];
        [NonSerialized] Material[] instances;

        /// <summary>The first read makes this renderer's own copies, as the engine does.</summary>
        public Material[] materials
        {
            get => instances ??= sharedMaterials.Select(m => new Material(m) { name = m.name + " (Instance)" }).ToArray();
            set => instances = value;
        }
    }

    public class MeshRenderer : Renderer { }
}
