// Stand-in for the engine's runtime services (UnityEngine: Time, Debug, PlayerPrefs, Application,
// Screen, Input, Resources, JsonUtility, QualitySettings, AsyncOperation, AndroidJavaClass/Object):
// written from the scripts' calls. PlayerPrefs live in a file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale = 1f;
        public static int frameCount { get; private set; }
        /// <summary>Each frame lasts 1/60 s of game time.</summary>
        public static float frameDuration = 1f / 60f;
        /// <summary>
        /// Time moves by a fixed frameDuration each frame, scaled by timeScale, and
        /// realtimeSinceStartup by an unscaled frameDuration, instead of following the clock as
        /// Unity does.
        /// </summary>
        internal static void Advance()
        {
            frameCount++;
            deltaTime = frameDuration * timeScale;
            time += deltaTime;
            realtimeSinceStartup += frameDuration;
        }
        internal static void Reset() { deltaTime = 0; time = 0; realtimeSinceStartup = 0; frameCount = 0; timeScale = 1; }
    }

    public static class Debug
    {
        /// <summary>Where the scripts' log goes; the host keeps it quiet unless asked.</summary>
        public static Action<string> sink = s => { };
        /// <summary>
        /// With the default sink, Log prints nothing, unlike Unity, which shows it; LogError
        /// bypasses the sink and always writes to standard error.
        /// </summary>
        public static void Log(object message) => sink(message?.ToString() ?? "Null");
        public static void LogError(object message) => Console.Error.WriteLine("error: " + message);
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string File => Path.Combine(Application.persistentDataPath, "playerprefs.json");
        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, string>();
                return values;
            }
        }
        /// <summary>Drops the values held in memory so that the file is read again (a restart).</summary>
        public static void Reload() => values = null;
        /// <summary>
        /// Each set writes the whole file at once, whereas Unity keeps changes in memory until Save
        /// or quit.
        /// </summary>
        static void Set(string key, string v) { Values[key] = v; Save(); }
        public static void SetInt(string key, int v) => Set(key, v.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float v) => Set(key, v.ToString("R", CultureInfo.InvariantCulture));
        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values.TryGetValue(key, out var v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : defaultValue;
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Values));
        }
    }

    public enum RuntimePlatform { Android, IPhonePlayer, OSXPlayer, LinuxPlayer, WindowsPlayer }
    public enum SystemLanguage { English, Japanese, Unknown }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>Setting PLAYER_DATA_DIR: where saves and PlayerPrefs go.</summary>
        public static string persistentDataPath =>
            Environment.GetEnvironmentVariable("PLAYER_DATA_DIR") is string d && d != ""
                ? d : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "puzzle-player");
        public static string temporaryCachePath => Path.GetTempPath();
        public static string identifier = "com.example.numberblocks";
        public static string version = "1.0";
        public static RuntimePlatform platform = RuntimePlatform.Android;
        /// <summary>
        /// Only stored; the frame length stays at frameDuration whatever this holds.
        /// </summary>
        public static int targetFrameRate;
        /// <summary>Setting PLAYER_LANGUAGE (e.g. Japanese): the system language.</summary>
        public static SystemLanguage systemLanguage =>
            Enum.TryParse<SystemLanguage>(Environment.GetEnvironmentVariable("PLAYER_LANGUAGE"), true, out var l) ? l : SystemLanguage.English;
        /// <summary>Setting PLAYER_ONLINE=0: the device has no network.</summary>
        public static NetworkReachability internetReachability =>
            Environment.GetEnvironmentVariable("PLAYER_ONLINE") == "0" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
        public static List<string> openedUrls = new List<string>();
        public static void OpenURL(string url) { openedUrls.Add(url); Console.WriteLine("[open url] " + url); }
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
        public static float dpi = 420;
    }

    public static class QualitySettings
    {
        public static int vSyncCount, antiAliasing;
    }

    public enum KeyCode { None, Escape, Space, Return }

    public static class Input
    {
        static bool held, wasHeld;
        static KeyCode keyDown;
        public static Vector3 mousePosition;
        /// <summary>The host's pointer: pressed or not, at a screen point, for the next frame.</summary>
        public static void SetPointer(bool down, Vector3 screenPoint) { held = down; mousePosition = screenPoint; }
        public static void PressKey(KeyCode key) => keyDown = key;
        /// <summary>
        /// Only button 0 exists here, so every other button always answers false.
        /// </summary>
        public static bool GetMouseButton(int b) => b == 0 && held;
        public static bool GetMouseButtonDown(int b) => b == 0 && held && !wasHeld;
        public static bool GetMouseButtonUp(int b) => b == 0 && !held && wasHeld;
        public static bool GetKeyDown(KeyCode k) => keyDown == k;
        internal static void EndFrame() { wasHeld = held; keyDown = KeyCode.None; }
        internal static void Reset() { held = wasHeld = false; keyDown = KeyCode.None; mousePosition = Vector3.zero; }
    }

    public class TextAsset : Object
    {
        public string text;
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        /// <summary>The host's prefabs and sprites: a builder a path.</summary>
        public static Dictionary<string, Func<Object>> registry = new Dictionary<string, Func<Object>>();
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        /// <summary>Setting PLAYER_RESOURCES: the Resources folder; by default the one beside the program.</summary>
        public static string folder => Environment.GetEnvironmentVariable("PLAYER_RESOURCES") is string d && d != ""
            ? d : Path.Combine(AppContext.BaseDirectory, "Resources");
        internal static void ClearCache() => cache.Clear();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        static Object Load(string path, Type type)
        {
            if (cache.TryGetValue(path, out var o) && type.IsInstanceOfType(o)) return o;
            if (registry.TryGetValue(path, out var build))
            {
                Engine.assetMode++;
                try { o = build(); } finally { Engine.assetMode--; }
            }
            else if (type.IsAssignableFrom(typeof(TextAsset)) && File.Exists(Path.Combine(folder, path + ".json")))
                o = new TextAsset(File.ReadAllText(Path.Combine(folder, path + ".json"))) { name = Path.GetFileName(path) };
            else if (type == typeof(Sprite))
                o = Sprite.Blank(Path.GetFileName(path));
            else return null;
            return cache[path] = o;
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool allowSceneActivation = true;
        public float progress;
        public bool isDone;
    }

    /// <summary>
    /// Android's Java bridge: records each call. Objects asked for (the activity, its package
    /// manager) stand in empty; no other app is installed, so a launch intent is null.
    /// </summary>
    public class AndroidJavaObject
    {
        public static List<string> calls = new List<string>();
        protected readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; calls.Add("new " + className); }
        public T Call<T>(string method, params object[] args)
        {
            calls.Add(className + "." + method + "(" + string.Join(", ", args) + ")");
            // No Java runs. A call asking for an AndroidJavaObject gets a new empty one named
            // after the method, while getLaunchIntentForPackage and every other return type give
            // the default.
            return typeof(T) == typeof(AndroidJavaObject) && method != "getLaunchIntentForPackage" ? (T)(object)new AndroidJavaObject(method) : default;
        }
        public void Call(string method, params object[] args) => Call<object>(method, args);
        public T GetStatic<T>(string field)
        {
            calls.Add(className + "." + field);
            // A string field gives its own name instead of the value held on the Java side.
            return typeof(T) == typeof(string) ? (T)(object)field : typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(field) : default;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
