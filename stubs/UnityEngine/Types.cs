// Engine stand-in (not Unity): value types, Time, Random, Debug, Application, Input, PlayerPrefs,
// JsonUtility, Resources with its prefab files, WWW, the attributes, and plain components (audio,
// animator, sprites, colliders) that record what the scripts ask of them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    #region Values

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 one { get { return new Vector2(1, 1); } }
        public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { t = Mathf.Clamp01(t); return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00})", x, y); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        /// <summary>
        /// Vectors count as equal when their absolute differences sum to under 1e-4. Unity instead
        /// compares the squared length of the difference with a much smaller tolerance.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) { return Math.Abs(a.x - b.x) + Math.Abs(a.y - b.y) + Math.Abs(a.z - b.z) < 1e-4f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object o) { return o is Vector3 v && this == v; }
        /// <summary>
        /// Every vector hashes to 0 here, unlike Unity, which hashes the components.
        /// </summary>
        public override int GetHashCode() { return 0; }
        /// <summary>
        /// Only x and y are printed, so z is dropped, unlike Unity, which prints all three
        /// components.
        /// </summary>
        public override string ToString() { return ((Vector2)this).ToString(); }
    }

    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity { get { return new Quaternion(); } }
        public static Quaternion Euler(Vector3 euler) { return new Quaternion { eulerAngles = euler }; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color Lerp(Color x, Color y, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
        }
        public static bool operator ==(Color x, Color y) { return Math.Abs(x.r - y.r) + Math.Abs(x.g - y.g) + Math.Abs(x.b - y.b) + Math.Abs(x.a - y.a) < 1e-4f; }
        public static bool operator !=(Color x, Color y) { return !(x == y); }
        public override bool Equals(object o) { return o is Color c && this == c; }
        public override int GetHashCode() { return 0; }
    }

    public static class Mathf
    {
        public static float Clamp01(float v) { return v < 0 ? 0 : v > 1 ? 1 : v; }
    }

    public enum KeyCode { None, Space, Escape }
    public enum RuntimePlatform { LinuxPlayer, Android }
    public enum SystemLanguage { English, Arabic }
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    #endregion

    #region Engine services

    public static class Time
    {
        public static float time { get { return EngineHost.Now; } }
        public static float deltaTime { get { return EngineHost.DeltaTime; } }
    }

    public static class Random
    {
        static System.Random random = new System.Random(0);
        public static void InitState(int seed) { random = new System.Random(seed); }
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
        /// <summary>
        /// NextDouble stays below 1, so max is never returned. Unity's float Range can return max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    /// <summary>
    /// The fields are the host's to set; OpenURL and Quit are recorded for it.
    /// </summary>
    public static class Application
    {
        public static string version;
        public static RuntimePlatform platform;
        public static SystemLanguage systemLanguage;
        public static NetworkReachability internetReachability;
        public static readonly List<string> OpenedURLs = new List<string>();
        public static bool QuitCalled;

        static Application() { Reset(); }

        public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Assets"); } }
        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
        public static void OpenURL(string url) { OpenedURLs.Add(url); }
        public static void Quit() { QuitCalled = true; }

        internal static void Reset()
        {
            version = "1.0";
            platform = RuntimePlatform.LinuxPlayer;
            systemLanguage = SystemLanguage.English;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            OpenedURLs.Clear();
            QuitCalled = false;
        }
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return EngineHost.keys.Contains(key); }
        /// <summary>
        /// An unknown key name gives false here, unlike Unity, which throws an ArgumentException.
        /// </summary>
        public static bool GetKeyDown(string name) { return Enum.TryParse(name, true, out KeyCode key) && GetKeyDown(key); }
    }

    /// <summary>In memory, for the life of the process or until the host resets it.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out var v) ? (string)v : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out var v) ? (int)v : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static float GetFloat(string key, float defaultValue = 0f) { return values.TryGetValue(key, out var v) ? (float)v : defaultValue; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }
    }

    /// <summary>Public fields, as Unity writes them; the work is System.Text.Json's.</summary>
    public static class JsonUtility
    {
        static JsonSerializerOptions Options(bool pretty)
        {
            // With these options, System.Text.Json also writes and reads public properties but
            // skips private [SerializeField] fields. Unity's JsonUtility does the reverse on both
            // counts.
            return new JsonSerializerOptions { IncludeFields = true, WriteIndented = pretty, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        }

        public static string ToJson(object obj, bool prettyPrint = false) { return JsonSerializer.Serialize(obj, obj.GetType(), Options(prettyPrint)); }
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, Options(false)); }
    }

    public class AsyncOperation { }

    /// <summary>
    /// Finds Assets/Resources/&lt;path&gt;.&lt;any extension&gt;: a prefab file for a GameObject, any file
    /// (a blank placeholder) for other assets; null when missing. Each asset is loaded once.
    /// </summary>
    public static class Resources
    {
        internal static readonly Dictionary<(Type, string), Object> cache = new Dictionary<(Type, string), Object>();

        public static T Load<T>(string path) where T : Object
        {
            if (cache.TryGetValue((typeof(T), path), out var cached)) return (T)cached;
            var dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path));
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            var asset = typeof(T) == typeof(GameObject) ? Prefab.Read(File.ReadAllLines(file)) : (Object)Activator.CreateInstance(typeof(T));
            asset.name = Path.GetFileName(path);
            cache[(typeof(T), path)] = asset;
            return (T)asset;
        }

        /// <summary>
        /// Nothing is unloaded and the cache is kept, so a later Load returns the same object.
        /// Unity frees assets that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    /// <summary>
    /// A prefab file: a line per object, "path: Component field=value ... | Component ...", the
    /// first line the root. A reference is "relative/path:Type" ("" is the root); a button's own
    /// listener is "path:Type.Method".
    /// </summary>
    static class Prefab
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static GameObject Read(string[] lines)
        {
            var objects = new Dictionary<string, GameObject>();
            var references = new List<Action>();
            GameObject root = null;
            foreach (var line in lines.Where(l => l.Trim().Length > 0 && !l.StartsWith("#")))
            {
                int colon = line.IndexOf(": ");
                string path = colon < 0 ? line.Trim() : line.Substring(0, colon);
                var go = new GameObject(path.Split('/').Last(), false);
                root = root ?? go;
                if (path.Contains('/')) go.transform.SetParent(objects[path.Substring(0, path.LastIndexOf('/'))].transform, false);
                objects[path] = go;
                if (colon < 0) continue;
                foreach (var spec in line.Substring(colon + 2).Split(" | "))
                {
                    var words = spec.Trim().Split(' ');
                    var target = Find(go, words[0]) ?? go.AddComponent(FindType(words[0]));
                    foreach (var pair in words.Skip(1).Select(w => w.Split('=', 2)))
                        references.Add(() => Assign(target, pair[0], pair[1], rel => objects[rel.Length == 0 ? root.name : root.name + "/" + rel]));
                }
            }
            references.ForEach(a => a());
            return root;
        }

        static Component Find(GameObject go, string typeName)
        {
            return go.components.FirstOrDefault(c => c.GetType().Name == typeName);
        }

        static Type FindType(string name)
        {
            if (!types.TryGetValue(name, out var type))
                types[name] = type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                    .First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
            return type;
        }

        static void Assign(Component target, string name, string text, Func<string, GameObject> find)
        {
            var field = EngineHost.FindField(target.GetType(), name);
            var type = field.FieldType;
            var parts = text.Split(',').Select(p => float.TryParse(p, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : 0).ToArray();
            object value;
            if (typeof(Events.UnityEventBase).IsAssignableFrom(type))
            {
                var call = text.Split(':');
                var member = call[1].Split('.');
                ((Events.UnityEventBase)field.GetValue(target)).AddPersistent(Referenced(find(call[0]), member[0]), member[1]);
                return;
            }
            if (typeof(Object).IsAssignableFrom(type)) value = Referenced(find(text.Split(':')[0]), text.Split(':')[1]);
            else if (type == typeof(string)) value = text;
            else if (type == typeof(bool)) value = bool.Parse(text);
            else if (type == typeof(int)) value = int.Parse(text);
            else if (type == typeof(float)) value = parts[0];
            else if (type.IsEnum) value = Enum.Parse(type, text);
            else if (type == typeof(Vector2)) value = new Vector2(parts[0], parts[1]);
            else if (type == typeof(Vector3)) value = new Vector3(parts[0], parts[1], parts.Length > 2 ? parts[2] : 0);
            else value = new Color(parts[0], parts[1], parts[2], parts.Length > 3 ? parts[3] : 1);
            field.SetValue(target, value);
        }

        static Object Referenced(GameObject go, string typeName)
        {
            return typeName == "GameObject" ? go : (Object)Find(go, typeName);
        }
    }

    /// <summary>Reads a local path at once.</summary>
    public class WWW
    {
        public readonly string text;
        public bool isDone { get { return true; } }
        public WWW(string url) { text = File.ReadAllText(url.Replace("file://", "")); }
    }

    #endregion

    #region Attributes

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SpaceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is dropped, so AddComponent adds nothing for it. Unity adds the required
        /// component alongside the script.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    #endregion

    #region Assets and plain components

    public class Sprite : Object { }
    public class Font : Object { }
    public class AudioClip : Object { }

    /// <summary>Records what it plays.</summary>
    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public AudioClip clip;
        [NonSerialized] public bool isPlaying;
        [NonSerialized] public List<string> played = new List<string>();
        public void Play() { isPlaying = true; played.Add(clip ? clip.name : null); }
        public void PlayOneShot(AudioClip oneShot) { played.Add(oneShot ? oneShot.name : null); }
    }

    /// <summary>Records its last trigger.</summary>
    public class Animator : Behaviour
    {
        [NonSerialized] public string lastTrigger;
        public void SetTrigger(string name) { lastTrigger = name; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Collider : Component { }
    public class Rigidbody : Component { }

    /// <summary>A box of the given size around its position: a plain overlap test, no physics.</summary>
    public class Collider2D : Behaviour
    {
        public Vector2 size = Vector2.one;

        internal bool Overlaps(Collider2D other)
        {
            Vector2 a = transform.position, b = other.transform.position;
            return Math.Abs(a.x - b.x) < (size.x + other.size.x) / 2 && Math.Abs(a.y - b.y) < (size.y + other.size.y) / 2;
        }
    }

    #endregion
}

namespace UnityEngine.Scripting
{
    public sealed class PreserveAttribute : Attribute { }
}
