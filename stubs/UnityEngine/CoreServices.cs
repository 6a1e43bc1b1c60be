// Stand-in for UnityEngine's services: Time, Debug, Application, PlayerPrefs (file-backed), Resources, TextAsset,
// Input/Touch/Screen (state set by the host), the script attributes, SendMessageOptions and UnityException.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return (float)EngineHost.now; } }
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Frame never reads this value, unlike Unity, which steps FixedUpdate and physics at this
        /// interval.
        /// </summary>
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = "";
        public static void LoadLevel(string name) { EngineHost.PendingScene = name; }
        /// <summary>
        /// The URL is only recorded in OpenedUrls, unlike Unity, which opens it with the system's
        /// handler.
        /// </summary>
        public static void OpenURL(string url) { EngineHost.OpenedUrls.Add(url); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;

        /// <summary>
        /// Prefs live in a tab-separated text file named by GAME_PREFS_FILE, else player.prefs in
        /// the working directory, not in Unity's per-platform store.
        /// </summary>
        static string FilePath { get { return Environment.GetEnvironmentVariable("GAME_PREFS_FILE") is string p && p != "" ? p : "player.prefs"; } }

        static Dictionary<string, object> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] f = line.Split('\t');
                        if (f.Length != 3) continue;
                        string k = Uri.UnescapeDataString(f[1]), v = Uri.UnescapeDataString(f[2]);
                        data[k] = f[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
                            : f[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                    }
                return data;
            }
        }
        internal static void Forget() { data = null; }

        /// <summary>
        /// Every change rewrites the whole file at once, whereas Unity writes prefs to disk on Save
        /// or when the application quits.
        /// </summary>
        static void Put(string key, object value) { Data[key] = value; Save(); }
        public static void SetInt(string key, int value) { Put(key, value); }
        public static void SetFloat(string key, float value) { Put(key, value); }
        public static void SetString(string key, string value) { Put(key, value ?? ""); }
        public static int GetInt(string key, int defaultValue = 0) { return Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Data.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
        public static void DeleteAll() { Data.Clear(); Save(); }
        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var kv in Data)
            {
                string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                sb.Append(t).Append('\t').Append(Uri.EscapeDataString(kv.Key)).Append('\t')
                  .Append(Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
        }
    }

    public class TextAsset : Object
    {
        byte[] data;
        public TextAsset() { }
        internal TextAsset(string name, byte[] data) { objName = name; this.data = data; }
        public byte[] bytes { get { return data ?? new byte[0]; } }
        public string text { get { return new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF'); } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = path + "|" + systemTypeInstance.FullName;
            if (cache.TryGetValue(key, out Object hit) && hit) return hit;
            Object r = Find(path, systemTypeInstance);
            if (r) cache[key] = r;
            return r;
        }

        static Object Find(string path, Type type)
        {
            string last = path.Substring(path.LastIndexOf('/') + 1);
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            if (type.IsAssignableFrom(typeof(TextAsset)) && Directory.Exists(dir))
            {
                string file = Directory.GetFiles(dir, last + ".*").FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == last && !f.EndsWith(".meta"));
                if (file != null) return new TextAsset(last, File.ReadAllBytes(file));
            }
            bool wantsPrefab = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            if (wantsPrefab)
            {
                GameObject pre = prefabs.TryGetValue(path, out GameObject p) && p ? p : EngineHost.PrefabBuilder?.Invoke(path);
                if (pre != null) prefabs[path] = pre;
                return pre == null || type == typeof(Object) || type == typeof(GameObject) ? pre : pre.GetComponent(type);
            }
            // Any other concrete type yields a new blank instance named after the path even when
            // no such resource exists, unlike Unity, which returns null for a missing asset.
            if (type.IsAbstract) return null;
            Object o;
            try { o = (Object)Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { o = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type); }
            o.objName = last;
            return o;
        }
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static Touch[] touchList = new Touch[0];
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> buttons = new HashSet<string>();
        /// <summary>
        /// These setters have no Unity counterpart: the host feeds touches, axes and buttons, which
        /// persist across frames until set again or cleared by EngineHost.Reset.
        /// </summary>
        public static void SetTouches(params Touch[] touches) { touchList = touches ?? new Touch[0]; }
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        public static void SetButton(string buttonName, bool down) { if (down) buttons.Add(buttonName); else buttons.Remove(buttonName); }
        internal static void Clear() { touchList = new Touch[0]; axes.Clear(); buttons.Clear(); }
        public static int touchCount { get { return touchList.Length; } }
        public static Touch GetTouch(int index) { return touchList[index]; }
        /// <summary>
        /// An axis or button that was never set reads as 0 or false here, while Unity throws an
        /// ArgumentException for a name not set up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static bool GetButton(string buttonName) { return buttons.Contains(buttonName); }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public sealed class RPC : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
    }
}
