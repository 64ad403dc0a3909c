// Plain stand-in for the Unity engine (UnityEngine): the object model, the life cycle of the
// scripts, resources and the frame loop, with only the members the scripts, the start and the
// tests call. Scene holds the one scene of the process and runs its frames.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public string name { get; set; }

        static bool Alive(Object o) => (object)o != null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => Alive(a) ? Alive(b) && ReferenceEquals(a, b) : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);

        public static T FindObjectOfType<T>() where T : Object =>
            Scene.objects.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<T>().FirstOrDefault();

        /// <summary>
        /// Destroys at once, calling OnDisable and OnDestroy on the spot; Unity defers destruction
        /// to the end of the frame.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (!Alive(o)) return;
            if (o is GameObject g)
            {
                foreach (var c in g.components.ToArray()) Destroy(c);
                Scene.objects.Remove(g);
            }
            else if (o is Component c)
            {
                if (c.gameObject.activeSelf) Scene.Call(c, "OnDisable");
                Scene.Call(c, "OnDestroy");
                c.gameObject.components.Remove(c);
            }
            o.destroyed = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Scene.objects.Add(this);
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            foreach (var c in components.ToArray())
                if (value) Scene.Enable(c); else Scene.Call(c, "OnDisable");
        }

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Activator.CreateInstance(typeof(T), true);
            c.gameObject = this;
            components.Add(c);
            if (activeSelf) Scene.Enable(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public static GameObject Find(string name) => Scene.objects.Find(g => g.activeSelf && g.name == name);
    }

    public class Component : Object
    {
        internal bool awoken;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is only stored here: setting it calls no OnEnable or OnDisable and stops nothing,
        /// whereas in Unity it does both.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour { }

    public class Transform : Component
    {
        readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
        }

        /// <summary>
        /// Looks only at direct children by name; Unity's Find also takes a path such as a/b.
        /// </summary>
        public Transform Find(string childName) => children.Find(c => c.gameObject.name == childName);
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; set; }
    }

    public class Texture2D : Object { }

    public static class Resources
    {
        /// <summary>The host's resources folder: Resources beside the program.</summary>
        static readonly string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object, new()
        {
            var dir = Path.Combine(folder, Path.GetDirectoryName(path));
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            var asset = new T { name = Path.GetFileNameWithoutExtension(file) };
            if (asset is TextAsset text) text.bytes = File.ReadAllBytes(file);
            return asset;
        }
    }

    public static class Application
    {
        /// <summary>
        /// Settable here so the host can point it at a folder; in Unity it is read-only.
        /// </summary>
        public static string persistentDataPath { get; set; } = Path.GetTempPath();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine(message);
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
    }

    public static class Random
    {
        public static int Range(int min, int max) => System.Random.Shared.Next(min, max);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class ExecuteInEditModeAttribute : Attribute { }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    /// <summary>What a coroutine yields while it waits; the frame loop resumes it once isDone.</summary>
    public class AsyncOperation
    {
        readonly System.Threading.Tasks.Task task;
        internal AsyncOperation(System.Threading.Tasks.Task task) { this.task = task; }
        public bool isDone => task.IsCompleted;
    }

    /// <summary>The host's side: the one scene of the process and its frames.</summary>
    public static class Scene
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> pendingStart = new List<Component>();
        static readonly ConcurrentQueue<Action> mainThread = new ConcurrentQueue<Action>();
        static readonly List<IEnumerator> coroutines = new List<IEnumerator>();

        /// <summary>Destroys every object of the scene and forgets its pending work.</summary>
        public static void New()
        {
            foreach (var g in objects.ToArray()) Object.Destroy(g);
            pendingStart.Clear();
            mainThread.Clear();
            coroutines.Clear();
            Advertisements.Advertisement.initialized = false;
        }

        /// <summary>One frame: pending Starts, the main thread's queue, then one step of every coroutine.</summary>
        public static void RunFrame()
        {
            // No Update is ever called, unlike Unity, which calls each enabled script's Update
            // every frame.
            foreach (var c in pendingStart.ToArray())
            {
                pendingStart.Remove(c);
                if (c && c.gameObject.activeSelf) Call(c, "Start");
            }
            while (mainThread.TryDequeue(out var action)) Guard(action);
            foreach (var routine in coroutines.ToArray())
            {
                // Only an AsyncOperation is waited on. Any other yielded value, a nested
                // IEnumerator too, just resumes the routine on the next frame, whereas Unity runs
                // a yielded IEnumerator as a nested coroutine.
                if (routine.Current is AsyncOperation op && !op.isDone) continue;
                var more = false;
                Guard(() => more = routine.MoveNext());
                if (!more) coroutines.Remove(routine);
            }
        }

        internal static void Post(Action action) => mainThread.Enqueue(action);
        internal static void StartCoroutine(IEnumerator routine) => coroutines.Add(routine);

        internal static void Enable(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
                pendingStart.Add(c);
            }
            Call(c, "OnEnable");
        }

        internal static void Call(Component c, string method)
        {
            var m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (m != null) Guard(() => m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null));
        }

        // As in Unity, an exception thrown by a script is printed and the frame goes on.
        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogError(e); }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }
}
