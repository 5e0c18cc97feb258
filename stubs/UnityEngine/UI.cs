// Engine stand-in (not Unity): UnityEvent, the UI components, SceneManager, SpriteAtlas and the
// Android Java bridge, with the members the scripts call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>
    /// Persistent listeners (set in a scene or prefab) are copied with their object and run
    /// first; listeners added from code are not copied.
    /// </summary>
    public abstract class UnityEventBase
    {
        List<(Object target, string method)> persistent = new List<(Object, string)>();
        protected readonly List<Delegate> calls = new List<Delegate>();

        internal void AddPersistent(Object target, string method) { persistent.Add((target, method)); }

        internal UnityEventBase Copy(Func<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            copy.persistent = persistent.Select(p => (map(p.target), p.method)).ToList();
            return copy;
        }

        protected void Invoke(params object[] args)
        {
            foreach (var (target, method) in persistent.ToList())
                if (target) EngineHost.Send(target, method, args);
            foreach (var call in calls.ToList()) call.DynamicInvoke(args);
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { base.Invoke(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg0) { base.Invoke(arg0); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    /// <summary>Raises onValueChanged only when the value changes.</summary>
    public class Slider : Selectable
    {
        [SerializeField] float m_Value;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get { return m_Value; }
            set
            {
                // The value is not clamped to a minimum or maximum, unlike Unity's Slider. It has
                // no range fields here.
                if (m_Value == value) return;
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    /// <summary>Raises onValueChanged only when the value changes.</summary>
    public class Toggle : Selectable
    {
        [SerializeField] bool m_IsOn;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    /// <summary>Raises onValueChanged only when the text changes.</summary>
    public class InputField : Selectable
    {
        [SerializeField] string m_Text = "";
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();

        public string text
        {
            get { return m_Text; }
            set
            {
                if (m_Text == value) return;
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Canvas : MonoBehaviour { }
}

namespace UnityEngine.SceneManagement
{
    using UnityEngine.Events;

    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; }
        public Scene(string name) { this.name = name; }
    }

    /// <summary>A load ends the scene at the end of the frame (EngineHost.LoadScene does the work).</summary>
    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return new Scene(EngineHost.activeScene); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            EngineHost.LoadSceneAtEndOfFrame(sceneName);
            return new AsyncOperation();
        }

        internal static IEnumerable<UnityAction<Scene, LoadSceneMode>> LoadedHandlers()
        {
            return sceneLoaded == null ? Enumerable.Empty<UnityAction<Scene, LoadSceneMode>>() : sceneLoaded.GetInvocationList().Cast<UnityAction<Scene, LoadSceneMode>>();
        }

        internal static void Clear() { sceneLoaded = null; }
    }
}

namespace UnityEngine.U2D
{
    /// <summary>Sprites by name, as the host fills it.</summary>
    public class SpriteAtlas : Object
    {
        public Sprite[] sprites = new Sprite[0];
        public int spriteCount { get { return sprites.Length; } }
        /// <summary>
        /// The stored sprite itself is returned, unlike Unity, which returns a clone of it.
        /// </summary>
        public Sprite GetSprite(string name) { return sprites.FirstOrDefault(s => s.name == name); }
    }
}

namespace UnityEngine
{
    /// <summary>
    /// No Java here: every call is recorded in Calls as "Class.method(args)", a setter returns its
    /// object, a static field or call gives an object named after it.
    /// </summary>
    public class AndroidJavaObject
    {
        public static readonly List<string> Calls = new List<string>();
        public readonly string className;

        public AndroidJavaObject(string className) { this.className = className; }

        public override string ToString() { return className; }

        protected string Record(string method, object[] args)
        {
            var call = className + "." + method + "(" + string.Join(", ", args) + ")";
            Calls.Add(call);
            return call;
        }

        public void Call(string method, params object[] args) { Record(method, args); }

        public T Call<T>(string method, params object[] args)
        {
            Record(method, args);
            return (T)(object)this;
        }

        public T GetStatic<T>(string fieldName)
        {
            string name = className + "." + fieldName;
            return typeof(T) == typeof(string) ? (T)(object)name : (T)(object)new AndroidJavaObject(name);
        }

        public T CallStatic<T>(string method, params object[] args) { return (T)(object)new AndroidJavaObject(Record(method, args)); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
