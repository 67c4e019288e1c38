// Stand-in for Unity's runtime services: Time, Input, Application, Screen, SystemInfo, Debug, PlayerPrefs, Resources.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale = 1f;
        internal static void Reset() { time = 0; deltaTime = 0; frameCount = 0; timeScale = 1f; }
        internal static void Advance(float dt)
        {
            frameCount++;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public float deltaTime;
        public int tapCount;
        public TouchPhase phase;
    }
    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

    /// <summary>Input as the start sets it: one pointer (mouse button 0), keys held or pressed, typed text.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> queuedDown = new HashSet<KeyCode>(), queuedUp = new HashSet<KeyCode>();
        static bool buttonHeld, buttonDown, buttonUp, queuedPress, queuedRelease;
        static string queuedText = "";
        public static Vector3 mousePosition { get; private set; }
        public static string inputString { get; private set; }
        static Vector3 lastPointer;
        /// <summary>The pointer is a finger on a touch screen: one touch while it is down, and in the frame it lifts.</summary>
        public static Touch[] touches
        {
            get
            {
                if (!buttonHeld && !buttonUp) return new Touch[0];
                var phase = buttonDown ? TouchPhase.Began : buttonUp ? TouchPhase.Ended : (mousePosition != lastPointer ? TouchPhase.Moved : TouchPhase.Stationary);
                // tapCount is always 1 here, while Unity counts quick repeated taps.
                return new[] { new Touch { fingerId = 0, position = mousePosition, deltaPosition = mousePosition - lastPointer, deltaTime = Time.deltaTime, tapCount = 1, phase = phase } };
            }
        }
        public static int touchCount { get { return touches.Length; } }
        /// <summary>The object a typed tap names; the engine sends its mouse messages to it.</summary>
        public static GameObject forcedTarget { get; private set; }

        internal static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear(); queuedDown.Clear(); queuedUp.Clear();
            buttonHeld = buttonDown = buttonUp = queuedPress = queuedRelease = false;
            queuedText = ""; inputString = ""; mousePosition = Vector3.zero; forcedTarget = null;
        }

        // ---- set by the start ----
        public static void SetPointer(Vector2 screen) { mousePosition = new Vector3(screen.x, screen.y, 0); }
        public static void Press(GameObject target = null) { queuedPress = true; forcedTarget = target; }
        public static void Release() { queuedRelease = true; }
        public static void KeyDown(KeyCode k) { queuedDown.Add(k); }
        public static void KeyUp(KeyCode k) { queuedUp.Add(k); }
        public static void Type(string text) { queuedText += text; }
        public static bool PointerHeld { get { return buttonHeld || queuedPress; } }

        internal static void BeginFrame()
        {
            down.Clear(); up.Clear();
            foreach (var k in queuedDown) { if (held.Add(k)) down.Add(k); }
            foreach (var k in queuedUp) { if (held.Remove(k)) up.Add(k); }
            queuedDown.Clear(); queuedUp.Clear();
            buttonDown = buttonUp = false;
            if (queuedPress) { queuedPress = false; if (!buttonHeld) { buttonHeld = true; buttonDown = true; } }
            else if (queuedRelease) { queuedRelease = false; if (buttonHeld) { buttonHeld = false; buttonUp = true; } }
            inputString = queuedText;
            queuedText = "";
        }
        internal static void EndFrame()
        {
            lastPointer = mousePosition;
            if (buttonUp) forcedTarget = null;
        }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        /// <summary>
        /// A name matches a KeyCode member name in any case, or a digit for a number key, so
        /// Unity's own key names such as "up" or "left shift" match nothing here; an unknown name
        /// gives false instead of the ArgumentException Unity throws.
        /// </summary>
        public static bool GetKeyDown(string key) { return down.Any(k => k.ToString().Equals(key, StringComparison.OrdinalIgnoreCase) || KeyName(k) == key); }
        public static bool GetKey(string key) { return held.Any(k => k.ToString().Equals(key, StringComparison.OrdinalIgnoreCase) || KeyName(k) == key); }
        static string KeyName(KeyCode k) { return k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9 ? ((int)k - 48).ToString() : k.ToString().ToLowerInvariant(); }
        /// <summary>
        /// Only button 0 exists here, so buttons 1 and 2 always report false.
        /// </summary>
        public static bool GetMouseButtonDown(int b) { return b == 0 && buttonDown; }
        public static bool GetMouseButtonUp(int b) { return b == 0 && buttonUp; }
        public static bool GetMouseButton(int b) { return b == 0 && buttonHeld; }
        /// <summary>"Mouse X"/"Mouse Y": the pointer's move this frame, at the default sensitivity of 0.1 per pixel.</summary>
        public static float GetAxis(string name)
        {
            if (name == "Mouse X") return (mousePosition.x - lastPointer.x) * 0.1f;
            if (name == "Mouse Y") return (mousePosition.y - lastPointer.y) * 0.1f;
            // Every other axis name, including "Horizontal" and "Vertical", gives 0 here; Unity
            // reads those axes from its input settings and throws for a name that is not set up.
            return 0f;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
        WindowsEditor = 7, IPhonePlayer = 8, XBOX360 = 10, PS3 = 9, Android = 11, NaCl = 12, LinuxPlayer = 13, FlashPlayer = 15,
        WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20, WP8Player = 21, BlackBerryPlayer = 22, TizenPlayer = 23,
        PSP2 = 24, PS4 = 25, PSMPlayer = 26, XboxOne = 27, SamsungTVPlayer = 28
    }

    public static class Application
    {
        internal static int loadedLevelValue = -1;
        internal static string loadedLevelNameValue = "";
        /// <summary>
        /// This is a fixed, assignable value here; in Unity it is read-only and reports the
        /// platform the game runs on.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;
        static int frameRate = -1;
        /// <summary>
        /// The rate is stored and printed but paces nothing, unlike Unity, where it limits the
        /// frame rate.
        /// </summary>
        public static int targetFrameRate { get { return frameRate; } set { frameRate = value; Engine.Output("[app] target frame rate " + value); } }
        public static string loadedLevelName { get { return loadedLevelNameValue; } }
        public static int loadedLevel { get { return loadedLevelValue; } }
        public static string version = "1.0";
        /// <summary>The program's data folder; the start may point it elsewhere (the GAME_DATA_DIR variable).</summary>
        public static string persistentDataPath = DefaultDataPath();
        /// <summary>What Application.ExternalCall reaches: the page that hosts the game (a stand-in the start hands in).</summary>
        public static Action<string, object[]> ExternalCallHandler;
        public static readonly List<string> OpenedUrls = new List<string>();

        static string DefaultDataPath()
        {
            var env = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
            if (!string.IsNullOrEmpty(env)) return env;
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "valvitix");
        }
        internal static void Reset() { loadedLevelValue = -1; loadedLevelNameValue = ""; OpenedUrls.Clear(); }

        public static void LoadLevel(string name) { Engine.QueueLoad(Engine.SceneIndex(name), name); }
        public static void LoadLevel(int index) { Engine.QueueLoad(index, index.ToString()); }
        public static AsyncOperation LoadLevelAsync(string name) { return Engine.QueueLoad(Engine.SceneIndex(name), name, true); }
        public static AsyncOperation LoadLevelAsync(int index) { return Engine.QueueLoad(index, index.ToString(), true); }
        public static void Quit() { Engine.Output("[app] quit"); Engine.Quit(); }
        /// <summary>
        /// No browser opens here; the address is only recorded in OpenedUrls and printed.
        /// </summary>
        public static void OpenURL(string url) { OpenedUrls.Add(url); Engine.Output("[open-url] " + url); }
        public static void ExternalCall(string functionName, params object[] args)
        {
            if (ExternalCallHandler != null) ExternalCallHandler(functionName, args);
            else Debug.LogWarning("ExternalCall " + functionName + ": no page hosts this game");
        }
    }


    public static class Screen
    {
        /// <summary>
        /// Fixed sizes that code may assign here; in Unity they are read-only and follow the real
        /// screen or window.
        /// </summary>
        public static int width = 480;
        public static int height = 800;
    }

    public static class SystemInfo
    {
        /// <summary>A device id from this machine (its machine id, else its host name).</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                try { if (File.Exists("/etc/machine-id")) return File.ReadAllText("/etc/machine-id").Trim(); } catch (IOException) { }
                return Environment.MachineName;
            }
        }
        public static string deviceModel { get { return "Host " + Environment.OSVersion.Platform; } }
        /// <summary>
        /// Always Handheld here, whatever machine runs it.
        /// </summary>
        public static DeviceType deviceType { get { return DeviceType.Handheld; } }
    }

    public static class Debug
    {
        static void Write(string tag, object message)
        {
            Engine.Output("[" + tag + "] " + (message == null ? "Null" : message.ToString()));
        }
        public static void Log(object message) { Write("log", message); }
        public static void LogWarning(object message) { Write("warning", message); }
        public static void LogError(object message) { Write("error", message); }
        public static void LogException(Exception ex)
        {
            // The exception and the frame it came from, as the console shows them.
            var at = (ex.StackTrace ?? "").Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0) ?? "";
            Write("exception", ex.GetType().Name + ": " + ex.Message + " " + at);
        }
        /// <summary>
        /// Only prints a line here; in the Unity editor this pauses play.
        /// </summary>
        public static void Break() { Engine.Output("[break] Debug.Break"); }
        /// <summary>
        /// Draws nothing here.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    /// <summary>Kept in a file (playerprefs.txt) in the program's data folder, so a second start sees them.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

        /// <summary>Reads the file again (a new start).</summary>
        public static void Reload()
        {
            values = new Dictionary<string, string>();
            if (!File.Exists(FilePath)) return;
            foreach (var line in File.ReadAllLines(FilePath))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
            }
        }
        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }
        /// <summary>
        /// Only this call writes the file here, so values set without a Save are lost when the
        /// program ends; Unity also writes preferences when the application quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, values.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));
        }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }
        public static void SetInt(string key, int value) { values[key] = "i:" + value.ToString(CultureInfo.InvariantCulture); }
        public static void SetFloat(string key, float value) { values[key] = "f:" + value.ToString("R", CultureInfo.InvariantCulture); }
        public static void SetString(string key, string value) { values[key] = "s:" + value; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            string v; int r;
            return values.TryGetValue(key, out v) && v.StartsWith("i:") && int.TryParse(v.Substring(2), NumberStyles.Integer, CultureInfo.InvariantCulture, out r) ? r : defaultValue;
        }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            string v; float r;
            return values.TryGetValue(key, out v) && v.StartsWith("f:") && float.TryParse(v.Substring(2), NumberStyles.Float, CultureInfo.InvariantCulture, out r) ? r : defaultValue;
        }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            string v;
            return values.TryGetValue(key, out v) && v.StartsWith("s:") ? v.Substring(2) : defaultValue;
        }
    }

    public static class Resources
    {
        /// <summary>A prefab or asset the start registered, else a file shipped in a Resources folder beside the program (a TextAsset).</summary>
        public static Object Load(string path)
        {
            var o = Engine.LoadPrefab(path);
            if (o != null) return o;
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            var folder = Path.GetDirectoryName(Path.Combine(dir, path));
            if (!Directory.Exists(folder)) return null;
            var name = Path.GetFileName(path);
            var file = Directory.GetFiles(folder).Where(f => Path.GetFileName(f).StartsWith(name + ".", StringComparison.Ordinal))
                .Where(f => Path.GetFileNameWithoutExtension(f) == name || Path.GetFileNameWithoutExtension(Path.GetFileNameWithoutExtension(f)) == name)
                .OrderBy(f => f.Length).FirstOrDefault();
            if (file == null) return null;
            var asset = new TextAsset(File.ReadAllBytes(file)) { name = name };
            Engine.RegisterPrefab(path, () => asset);
            return asset;
        }
        public static Object Load(string path, Type type)
        {
            var o = Load(path);
            if (o == null) return null;
            if (type.IsInstanceOfType(o)) return o;
            var go = o as GameObject;
            return go != null && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
        }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true, progressValue = 1f }; }
        public static void UnloadAsset(Object o) { }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() { data = new byte[0]; }
        public TextAsset(byte[] bytes) { data = bytes; }
        public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text); }
        public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
        public byte[] bytes { get { return data; } }
    }
}
