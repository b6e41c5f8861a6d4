// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement), the host program: only the
// members that the game's scripts, the example and the tests call. Objects live in memory, nothing is drawn, and the
// host's part sends the Start and frame messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static readonly List<Object> Live = new List<Object>();
        private bool _destroyed;

        public Object()
        {
            Live.Add(this);
        }

        public string name { get; set; }

        // True while the object is alive, false once it is destroyed or null.
        public static implicit operator bool(Object obj)
        {
            return obj is not null && !obj._destroyed;
        }

        public static void Destroy(Object obj)
        {
            // The object dies at once, unlike Unity, which destroys it at the end of the frame. A
            // destroyed copy therefore already tests false right after its Awake.
            obj._destroyed = true;
            Live.Remove(obj);
            if (obj is GameObject gameObject)
            {
                foreach (var component in gameObject.components)
                {
                    Destroy(component);
                }
            }
        }

        // No scene is ever unloaded here, so every object already outlives its scene.
        public static void DontDestroyOnLoad(Object target)
        {
        }

        internal static T[] LiveObjects<T>()
        {
            return Live.OfType<T>().ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = Attach(new Transform());
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public static GameObject Find(string name)
        {
            return LiveObjects<GameObject>().FirstOrDefault(gameObject => gameObject.activeSelf && gameObject.name == name);
        }

        public T AddComponent<T>() where T : Component
        {
            var component = Attach(Activator.CreateInstance<T>());
            // Awake is sent even when the object is inactive, unlike Unity, which calls Awake only
            // once the object is active.
            Send(component, "Awake");
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        // Calls the method of that name, private or public, on each component that has one.
        public void SendMessage(string methodName)
        {
            foreach (var component in components.ToArray())
            {
                Send(component, methodName);
            }
        }

        private T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            component.name = name;
            components.Add(component);
            return component;
        }

        private static void Send(Component component, string methodName)
        {
            var method = component.GetType().GetMethod(methodName,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            method?.Invoke(component, null);
        }
    }

    public class Transform : Component
    {
        private Transform _parent;

        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public void SetParent(Transform parent)
        {
            _parent = parent;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }
    }

    public struct Vector2
    {
        public float x, y;
        public static readonly Vector2 zero = new Vector2();
    }

    public struct Vector3
    {
        public float x, y, z;
        public static readonly Vector3 zero = new Vector3();
        public static readonly Vector3 one = new Vector3 { x = 1, y = 1, z = 1 };
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public static readonly Quaternion identity = new Quaternion { w = 1 };
    }

    public enum LightShadows
    {
        None,
        Soft
    }

    public class Light : Component
    {
        public LightShadows shadows { get; set; }
    }

    // Kept in memory for the life of the process.
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
        public static void SetString(string key, string value) => Values[key] = value;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;

        public static void DeleteAll()
        {
            Values.Clear();
        }

        private static T Get<T>(string key, T defaultValue)
        {
            return Values.TryGetValue(key, out var value) && value is T stored ? stored : defaultValue;
        }
    }

    public enum LogType
    {
        Error,
        Warning,
        Log
    }

    public class Logger
    {
        public LogType filterLogType { get; set; } = LogType.Log;
    }

    public static class Debug
    {
        public static Logger unityLogger { get; } = new Logger();

        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);

        private static void Write(LogType logType, object message)
        {
            if (logType <= unityLogger.filterLogType)
            {
                Console.Error.WriteLine($"{logType}: {message}");
            }
        }
    }

    public enum RuntimePlatform
    {
        LinuxEditor,
        Android
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        // Settable here, so that a test can play on Android.
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxEditor;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; }
    }

    // Set by the host's part each frame.
    public static class Time
    {
        public static float deltaTime { get; set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
    }

    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return Object.LiveObjects<T>();
        }
    }

    public static class Random
    {
        private static readonly System.Random Generator = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            return Generator.Next(minInclusive, maxExclusive);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    public class Font : Object
    {
    }

    public class CanvasRenderer : Component
    {
    }

    public enum TextAnchor
    {
        MiddleCenter
    }

    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public Font font { get; set; }
        public TextAnchor alignment { get; set; }
        public string text { get; set; }
        public int fontSize { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
