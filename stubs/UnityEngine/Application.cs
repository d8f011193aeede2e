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
        public static float unscaledTime { get; private set; }
        public static float timeSinceLevelLoad { get { return time; } }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get { return Engine.Frame; } }

        internal static void Reset() { deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = 0; timeScale = 1; }
        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
            realtimeSinceStartup += dt;
        }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WP8Player = 20 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23, Portuguese = 28, Russian = 30, Spanish = 34, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

    public static class Application
    {
        public static RuntimePlatform platform { get { return Engine.Platform; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return false; } }
        public static string version { get; set; } = "1.0.0";
        public static string identifier { get { return "com.example.savethegirl.cn"; } }
        public static string persistentDataPath { get { return Engine.PersistentDataPath; } }
        public static string temporaryCachePath { get { return Path.Combine(Engine.PersistentDataPath, "Cache"); } }
        public static string streamingAssetsPath { get { return Engine.StreamingAssetsPath; } }
        public static string dataPath { get { return Path.GetDirectoryName(Engine.ResourcesPath); } }
        public static NetworkReachability internetReachability { get { return Engine.Reachability; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        /// <summary>Opens nothing: records the address asked for.</summary>
        public static void OpenURL(string url) { Engine.Report("url", url); }
        public static void Quit() { Engine.Report("app", "quit"); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get { return 440; } }
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Mouse0 = 323 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public int fingerId { get; set; }
    }

    public static class Input
    {
        public static bool GetKeyUp(KeyCode key) { return Engine.keysUp.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return Engine.keysUp.Contains(key); }
        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
        public static bool multiTouchEnabled { get; set; }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }
        public static void Log(object message) { Engine.Output?.Invoke("[Log] " + message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Engine.Output?.Invoke("[Warning] " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { Engine.Output?.Invoke("[Error] " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception e) { Engine.LogException(e); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0) { }
        public static void Assert(bool condition, object message = null) { if (!condition) LogError("Assertion failed " + message); }
    }

    public class MissingReferenceException : Exception { public MissingReferenceException(string message) : base(message) { } }
    public class UnityException : Exception { public UnityException(string message) : base(message) { } }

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
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            return prefs.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out var i) ? i : defaultValue;
        }
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return prefs.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "")
        {
            return prefs.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        }
        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { if (prefs.Remove(key)) Save(); }
        public static void DeleteAll() { prefs.Clear(); Save(); }
        public static void Save()
        {
            if (Engine.PersistentDataPath == null) return;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs, new JsonSerializerOptions { WriteIndented = true }));
        }
    }

    public static class Social
    {
        public static void ShowLeaderboardUI() { Engine.Report("social", "ShowLeaderboardUI"); }
        public static void ShowAchievementsUI() { Engine.Report("social", "ShowAchievementsUI"); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        /// <summary>On the next frame every root object not kept by DontDestroyOnLoad is destroyed, then the operation is done.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.LoadScene(sceneName); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Engine.LoadScene("Scene" + sceneBuildIndex); }
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
    }
}
