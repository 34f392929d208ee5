// Stand-in for the Unity engine (UnityEngine): its value types, static services and assets, with
// only the members the game calls. Time and input move only through EngineLoop, the frame pump.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using LitJson;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z = 0f) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * Mathf.Clamp01(t);
        }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            float length = Vector3.Distance(axis, new Vector3(0f, 0f, 0f));
            double half = angle * Mathf.Deg2Rad / 2.0;
            float s = (float)Math.Sin(half) / length;
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
        }

        /// <summary>Unity's order: around z, then x, then y.</summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            return AngleAxis(y, Vector3.up) * AngleAxis(x, new Vector3(1f, 0f, 0f)) * AngleAxis(z, new Vector3(0f, 0f, 1f));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            float sign = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0f ? -1f : 1f;
            Quaternion q = new Quaternion(a.x + (sign * b.x - a.x) * t, a.y + (sign * b.y - a.y) * t, a.z + (sign * b.z - a.z) * t, a.w + (sign * b.w - a.w) * t);
            float length = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white { get { return new Color(1f, 1f, 1f); } }
        public static Color red { get { return new Color(1f, 0f, 0f); } }

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180.0);

        public static float Clamp01(float value) { return value < 0f ? 0f : value > 1f ? 1f : value; }

        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float step)
        {
            // Scaled and unscaled time are always equal here, since there is no Time.timeScale.
            deltaTime = unscaledDeltaTime = step;
            time += step;
            unscaledTime += step;
            frameCount++;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            frameCount = 0;
        }
    }

    public enum KeyCode { Escape }

    /// <summary>The player's keys and pointer: PressKey and SetMouse are the stand-in's controls,
    /// seen by the game from the next frame on.</summary>
    public static class Input
    {
        public static bool multiTouchEnabled;
        public static Vector3 mousePosition;

        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static bool mouseHeld;
        static bool held;
        static bool heldBefore;

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        /// <summary>
        /// Only button 0 is ever reported here; Unity also reports the other mouse buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && held && !heldBefore; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !held && heldBefore; }

        public static void PressKey(KeyCode key) { pressed.Add(key); }

        public static void SetMouse(bool isHeld, Vector3 position)
        {
            mouseHeld = isHeld;
            mousePosition = position;
        }

        internal static void BeginFrame()
        {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
            heldBefore = held;
            held = mouseHeld;
        }

        internal static void Reset()
        {
            pressed.Clear();
            down.Clear();
            mouseHeld = held = heldBefore = false;
        }
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;

        /// <summary>
        /// Applies at once and ignores fullscreen; Unity switches resolution only when the current
        /// frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class QualitySettings
    {
        /// <summary>
        /// Nothing reads this, nor targetFrameRate: frames here last as long as the step given to
        /// EngineLoop.
        /// </summary>
        public static int vSyncCount = 1;
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage { English, German, Korean, Unknown }

    public static class Application
    {
        public static int targetFrameRate = -1;
        /// <summary>Settable here, to play a device that is offline.</summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string loadedLevelName = string.Empty;
        /// <summary>What the stand-in did in the device's place: the last URL opened, and whether
        /// the app was asked to quit.</summary>
        public static string openedURL;
        public static bool isQuitRequested;

        /// <summary>The device language, from the process culture (LANG).</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                // Unity names many more languages; any language but these three is Unknown here.
                switch (CultureInfo.CurrentCulture.TwoLetterISOLanguageName)
                {
                    case "en": return SystemLanguage.English;
                    case "de": return SystemLanguage.German;
                    case "ko": return SystemLanguage.Korean;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        public static void OpenURL(string url)
        {
            openedURL = url;
            Debug.Log("Application.OpenURL " + url);
        }

        public static void Quit()
        {
            isQuitRequested = true;
            Debug.Log("Application.Quit");
        }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            AsyncOperation operation = new AsyncOperation(levelName);
            EngineLoop.loads.Add(operation);
            return operation;
        }

        internal static void Reset()
        {
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            loadedLevelName = string.Empty;
            openedURL = null;
            isQuitRequested = false;
        }
    }

    /// <summary>A scene load: progress climbs each frame, holds at 0.9 while activation is held,
    /// then the scene is activated.</summary>
    public sealed class AsyncOperation : YieldInstruction
    {
        readonly string levelName;

        public float progress;
        public bool allowSceneActivation = true;
        public bool isDone;

        internal AsyncOperation(string levelName) { this.levelName = levelName; }

        internal override bool keepWaiting { get { return !isDone; } }

        internal void Advance()
        {
            // Progress rises 0.3 a frame whatever the scene: 0.3, 0.6, then 0.9. The scene
            // activates on that third frame if allowed, otherwise on the first frame after
            // allowSceneActivation turns true.
            progress = Math.Min(0.9f, progress + 0.3f);
            if (progress < 0.9f || !allowSceneActivation)
                return;
            progress = 1f;
            isDone = true;
            // Activation only records the name: no scene's objects are created or removed.
            Application.loadedLevelName = levelName;
            Debug.Log("Scene activated: " + levelName);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class Camera : Behaviour { }

    public static class Resources
    {
        /// <summary>Loads a text asset from the output's Resources folder; a path names a file
        /// without its extension. Anything else (art, sound) is not shipped: null.</summary>
        public static Object Load(string path)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            if (!Directory.Exists(folder))
                return null;
            foreach (string file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
            {
                string extension = Path.GetExtension(file);
                if (extension == ".json" || extension == ".txt" || extension == ".bytes")
                    return new TextAsset { text = File.ReadAllText(file) };
            }
            return null;
        }
    }

    /// <summary>A real HTTP GET, done in the background; yield it to wait for it.</summary>
    public sealed class WWW : YieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<string> request;

        public WWW(string url)
        {
            request = client.GetStringAsync(url);
        }

        public bool isDone { get { return request.IsCompleted; } }
        public string error { get { return request.IsFaulted ? request.Exception.InnerException.Message : null; } }
        public string text { get { return request.IsCompletedSuccessfully ? request.Result : string.Empty; } }
        /// <summary>
        /// An empty Texture2D whatever was downloaded, since the body is only read as text.
        /// </summary>
        public Texture2D texture { get { return request.IsCompletedSuccessfully ? new Texture2D() : null; } }

        internal override bool keepWaiting { get { return !isDone; } }

        public void Dispose() { }
    }

    /// <summary>Kept in PlayerPrefs.json beside the program; written on Save.</summary>
    public static class PlayerPrefs
    {
        static readonly string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(path) ? JsonMapper.ToObject<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        /// <summary>
        /// Every value is stored as text here, so GetInt on a key written by SetString parses it
        /// and throws on non-numeric text; Unity keeps types apart and returns the default.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) { return HasKey(key) ? int.Parse(Values[key]) : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
        public static string GetString(string key, string defaultValue = "") { return HasKey(key) ? Values[key] : defaultValue; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static void DeleteAll() { Values.Clear(); Save(); }
        /// <summary>
        /// Only this and DeleteAll write the file; Unity also saves on quit, which this stub never
        /// does.
        /// </summary>
        public static void Save() { File.WriteAllText(path, JsonMapper.ToJson(Values)); }
    }

    /// <summary>No Android activity runs here: every static field reads as null.</summary>
    public class AndroidJavaObject
    {
        public T GetStatic<T>(string fieldName) { return default(T); }
        /// <summary>
        /// Calls do nothing.
        /// </summary>
        public void Call(string methodName, params object[] args) { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }
}
