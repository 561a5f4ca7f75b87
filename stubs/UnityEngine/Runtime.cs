// Stands in for the Unity engine: time, input, screen, log, saved prefs and scene loading.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>All figures but realTime are scaled by timeScale; fixedTime moves with each frame's FixedUpdate.</summary>
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float smoothDeltaTime { get; private set; }
        public static float fixedTime { get; private set; }
        internal static float time { get; private set; }
        internal static float realTime { get; private set; }
        public static float timeScale { get; set; } = 1;

        internal static void Advance(float realSeconds)
        {
            deltaTime = realSeconds * timeScale;
            // Equals the raw frame time, unlike Unity, which smooths it over recent frames.
            smoothDeltaTime = deltaTime;
            time += deltaTime;
            realTime += realSeconds;
            fixedTime += deltaTime;
        }

        internal static void Reset() { deltaTime = smoothDeltaTime = fixedTime = time = realTime = 0; timeScale = 1; }
    }

    public enum KeyCode { R = 114, CapsLock = 301, Escape = 27 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    /// <summary>The host sets the frame's input with the Set methods; keys and mouse buttons count for one
    /// frame, axes and touches until set again.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<int> buttonsDown = new HashSet<int>(), buttonsUp = new HashSet<int>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Touch[] touches { get; private set; } = new Touch[0];
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetMouseButtonDown(int button) => buttonsDown.Contains(button);
        public static bool GetMouseButtonUp(int button) => buttonsUp.Contains(button);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;

        public static void SetKeyDown(KeyCode key) => keysDown.Add(key);
        public static void SetMouseButtonDown(int button) => buttonsDown.Add(button);
        public static void SetMouseButtonUp(int button) => buttonsUp.Add(button);
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        public static void SetTouches(params Touch[] current) => touches = current;

        internal static void EndFrame() { keysDown.Clear(); buttonsDown.Clear(); buttonsUp.Clear(); }
        internal static void Reset() { EndFrame(); axes.Clear(); touches = new Touch[0]; }
    }

    public static class Screen
    {
        public static int width { get; set; }
        public static int height { get; set; }
        public static float dpi { get; set; }
    }

    public static class SystemInfo
    {
        public static bool supportsImageEffects { get; set; } = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// Draws nothing, unlike Unity, which draws the line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static void SetInt(string key, int value) => ints[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static void DeleteAll() => ints.Clear();
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; }
        /// <summary>There are no scene files here: the named scene becomes the loaded one.</summary>
        public static void LoadLevelAsync(string levelName) => loadedLevelName = levelName;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
