// Stand-in for Unity's Time, Input, Application, Debug, PlayerPrefs, Resources, assets and attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        // The length of one frame of the player loop, in seconds (a setting for hosts and tests).
        public static float frameLength = 1f / 60f;
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }

        internal static void Advance()
        {
            deltaTime = frameLength * timeScale;
            time += deltaTime;
            unscaledTime += frameLength;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = 0f;
            time = unscaledTime = 0f;
        }
    }

    public enum KeyCode { None, Escape, UpArrow, DownArrow, LeftArrow, RightArrow, Space, Return }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    // Keys, buttons and touches a host sets for the next frame; keys held stay down until released.
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly HashSet<string> buttons = new HashSet<string>();
        static Touch[] touches = new Touch[0];

        public static void PressKey(KeyCode key) { pressed.Add(key); held.Add(key); }
        public static void ReleaseKey(KeyCode key) => held.Remove(key);
        public static void PressButton(string buttonName) => buttons.Add(buttonName);
        public static void SetTouches(params Touch[] next) => touches = next;

        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetButtonDown(string buttonName) => buttons.Contains(buttonName);
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];

        internal static void EndFrame()
        {
            pressed.Clear();
            buttons.Clear();
            touches = new Touch[0];
        }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }

    public static class Application
    {
        // The platform the game runs on: a setting of the stand-in.
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static string version = "1.0";
        public static int targetFrameRate = -1;
        public static bool quitRequested;
        public static void Quit() => quitRequested = true;
    }

    public static class Debug
    {
        public static readonly List<string> logs = new List<string>();
        public static void Log(object message) => logs.Add(Convert.ToString(message));
        public static void LogError(object message) { logs.Add(Convert.ToString(message)); Console.Error.WriteLine(message); }
        public static void LogException(Exception exception) => LogError(exception);
    }

    // Kept in a JSON file whose path is a setting, so a second start finds what the first saved.
    public static class PlayerPrefs
    {
        public static string path = Path.Combine(Path.GetTempPath(), "unity-playerprefs.json");
        static Dictionary<string, JsonElement> values;
        static string loadedPath;

        static Dictionary<string, JsonElement> Values()
        {
            if (values == null || loadedPath != path)
            {
                loadedPath = path;
                values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)) : new Dictionary<string, JsonElement>();
            }
            return values;
        }

        static void Set(string key, object value)
        {
            Values()[key] = JsonSerializer.SerializeToElement(value);
            File.WriteAllText(path, JsonSerializer.Serialize(values));
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Values().TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out int i) ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values().TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values().TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        public static bool HasKey(string key) => Values().ContainsKey(key);

        public static void DeleteKey(string key)
        {
            if (Values().Remove(key)) File.WriteAllText(path, JsonSerializer.Serialize(values));
        }
    }

    // Resources.Load returns what the host registered under that name, as Unity loads it from a Resources folder.
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();

        // The object becomes an asset: out of the scene, no messages, only cloned.
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject g) PlayerLoop.MarkAsset(g);
            prefabs[path] = asset;
        }

        public static T Load<T>(string path) where T : Object => prefabs.TryGetValue(path, out Object o) ? o as T : null;
        public static Object Load(string path) => Load<Object>(path);
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Sprite : Object
    {
        public Rect rect;
    }

    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
        public int order;
    }
}
