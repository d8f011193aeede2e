// Stand-in for the Unity engine (not Unity): Time, Application, Screen, Input, Debug, PlayerPrefs and SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityStub;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Reset() { deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0; timeScale = 1; }
        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            // realtimeSinceStartup grows only by the dt given to each frame, not by wall-clock
            // time as in Unity, so it stops between frames and runs as fast as frames are run.
            realtimeSinceStartup += dt;
        }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WP8Player = 20 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23, Portuguese = 28, Russian = 30, Spanish = 34, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

    public static class Application
    {
        public static RuntimePlatform platform { get { return Engine.Platform; } }
        public static string version { get; set; } = "1.0.0";
        public static string persistentDataPath { get { return Engine.PersistentDataPath; } }
        public static string streamingAssetsPath { get { return Engine.StreamingAssetsPath; } }
        public static string dataPath { get { return Path.GetDirectoryName(Engine.ResourcesPath); } }
        public static NetworkReachability internetReachability { get { return Engine.Reachability; } }
        /// <summary>Opens nothing: records the address asked for.</summary>
        public static void OpenURL(string url) { Engine.Report("url", url); }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1080 by 1920 portrait screen unless something sets it; Unity's Screen.width and
        /// height are read-only and report the real display.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }


    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Mouse0 = 323 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        public static bool GetKeyUp(KeyCode key) { return Engine.keysUp.Contains(key); }
        /// <summary>
        /// No touches are ever reported, so any call to GetTouch throws, as Unity's does for an
        /// index at or past touchCount.
        /// </summary>
        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Output?.Invoke("[Log] " + message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Engine.Output?.Invoke("[Warning] " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Engine.Output?.Invoke("[Error] " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception e) { Engine.LogException(e); }
    }

    public class MissingReferenceException : Exception { public MissingReferenceException(string message) : base(message) { } }

    /// <summary>Kept in persistentDataPath/PlayerPrefs.json, written on every change so that progress survives a restart.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> prefs = new Dictionary<string, JsonElement>();
        static string FilePath { get { return Path.Combine(Engine.PersistentDataPath, "PlayerPrefs.json"); } }

        internal static void Load()
        {
            prefs = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                : new Dictionary<string, JsonElement>();
        }

        static void Set(string key, object value)
        {
            prefs[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            return prefs.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out var i) ? i : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "")
        {
            return prefs.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        }
        public static void DeleteKey(string key) { if (prefs.Remove(key)) Save(); }
        public static void DeleteAll() { prefs.Clear(); Save(); }
        public static void Save()
        {
            // With no persistentDataPath set, nothing is written and the values live only in
            // memory; Unity always keeps them on the device.
            if (Engine.PersistentDataPath == null) return;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs, new JsonSerializerOptions { WriteIndented = true }));
        }
    }

    public static class Social
    {
        public static void ShowLeaderboardUI() { Engine.Report("social", "ShowLeaderboardUI"); }
    }
}

namespace UnityEngine.SceneManagement
{

    public static class SceneManager
    {
        /// <summary>On the next frame every root object not kept by DontDestroyOnLoad is destroyed, then the operation is done.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.LoadScene(sceneName); }
    }
}
