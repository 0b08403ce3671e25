// Stand-in for the Unity engine's core (UnityEngine), which cannot run here: objects, components and
// their messages, prefs, resources and the device. Only what the game's scripts call, plus what the
// host needs to play the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object target)
        {
            return target != null && !target.destroyed;
        }

        /// <summary>
        /// Unlike Unity, which removes an object at the end of the current frame, this stub marks
        /// it destroyed at once; a destroyed component is only flagged and stays in its object's
        /// list, so GetComponent can still return it, whereas Unity removes the component.
        /// </summary>
        public static void Destroy(Object target)
        {
            if (target is GameObject gameObject)
            {
                gameObject.Kill();
            }
            else if (target != null)
            {
                target.destroyed = true;
            }
        }

        // Clones the tree with its components and their field values into the scene.
        public static GameObject Instantiate(GameObject original)
        {
            // Each component is copied field by field, so a field that points at another object in
            // the original tree still points there in the clone; Unity instead redirects such
            // references to the matching cloned objects.
            GameObject clone = original.CloneTree(null);
            clone.name = original.name + "(Clone)";
            clone.Sync();
            return clone;
        }

        /// <summary>
        /// Only a GameObject can be passed here; a component fails the cast, where Unity keeps the
        /// component's whole object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        private bool active = true;
        private readonly bool inScene;

        public GameObject(string name) : this(name, true)
        {
        }

        // A prefab's objects are kept out of the scene until Instantiate.
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            if (inScene)
            {
                scene.Add(this);
            }
        }

        public Transform transform { get; private set; }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent ? transform.parent.gameObject.activeInHierarchy : inScene); }
        }

        /// <summary>
        /// Only an exact name is matched here; Unity also reads a name containing '/' as a path
        /// down the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            return scene.Find(gameObject => gameObject.name == name && gameObject.activeInHierarchy);
        }

        public void SetActive(bool value)
        {
            active = value;
            Sync();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            Sync();
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        // Sends Awake, OnEnable and OnDisable where this tree's activity has changed.
        internal void Sync()
        {
            foreach (Component component in components.ToArray())
            {
                component.Sync();
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.Sync();
            }
        }

        internal void Kill()
        {
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.Kill();
            }
            destroyed = true;
            Sync();
            components.ForEach(component => component.destroyed = true);
            if (transform.parent)
            {
                transform.parent.children.Remove(transform);
            }
            scene.Remove(this);
        }

        internal GameObject CloneTree(Transform parent)
        {
            GameObject copy = new GameObject(name);
            copy.active = active;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.SetParent(parent);
            foreach (Component component in components)
            {
                if (component != transform)
                {
                    copy.components.Add(component.Clone(copy));
                }
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.CloneTree(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual void Sync()
        {
        }

        internal virtual Component Clone(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public Transform root
        {
            get { return parent ? parent.root : this; }
        }

        /// <summary>
        /// The local position and scale are kept as they are; Unity's SetParent with one argument
        /// changes them so that the world position stays the same.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            if (parent)
            {
                parent.children.Remove(this);
            }
            parent = newParent;
            if (newParent)
            {
                newParent.children.Add(this);
            }
            gameObject.Sync();
        }

        public Transform FindChild(string name)
        {
            return children.Find(child => child.gameObject.name == name);
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                Sync();
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal bool live;
        private bool awoken;
        internal List<Coroutine> routines = new List<Coroutine>();

        // Runs the routine to its first yield now; the frames run the rest.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(routine);
            if (coroutine.Step())
            {
                routines.Add(coroutine);
            }
            return coroutine;
        }

        internal override void Sync()
        {
            bool active = gameObject.activeInHierarchy;
            if (active && !awoken)
            {
                awoken = true;
                Send("Awake");
            }
            if (!active)
            {
                routines.Clear();
            }
            if (live != (active && enabled))
            {
                live = !live;
                Send(live ? "OnEnable" : "OnDisable");
            }
        }

        // Calls a message by name, private ones too, as Unity does.
        internal void Send(string message)
        {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method != null)
            {
                method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
        }

        internal override Component Clone(GameObject owner)
        {
            MonoBehaviour copy = (MonoBehaviour)base.Clone(owner);
            copy.started = copy.live = copy.awoken = false;
            copy.routines = new List<Coroutine>();
            return copy;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0, 0, 0); }
        }

        public static Vector3 one
        {
            get { return new Vector3(1, 1, 1); }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;

        /// <summary>
        /// Only prints the clip's name, where Unity plays the sound.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("Sound: " + clip.name);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer,
        IPhonePlayer,
        LinuxPlayer
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    // The device's state, which the host sets as the device would.
    public static class Application
    {
        /// <summary>
        /// Writable here so that the host can set the device; in Unity these are read-only
        /// properties.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// Prints the address instead of opening it.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("Open URL: " + url);
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Held in memory only, so nothing survives the process, unlike Unity, which saves prefs to
        /// disk.
        /// </summary>
        private static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            return prefs.TryGetValue(key, out object value) && value is int number ? number : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            prefs[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return prefs.TryGetValue(key, out object value) && value is string text ? text : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            prefs[key] = value;
        }

        public static bool HasKey(string key)
        {
            return prefs.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            prefs.Clear();
        }
    }

    // Reads src/Resources as copied beside the program. A prefab is plain text here: a line an
    // object, indented two spaces a level, "Name" or "Name: Component, Component".
    public static class Resources
    {
        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type type)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            Object found = null;
            if (File.Exists(file + ".prefab"))
            {
                found = ReadPrefab(File.ReadAllLines(file + ".prefab"));
            }
            else if (File.Exists(file + ".png"))
            {
                found = new Sprite { name = Path.GetFileName(path) };
            }
            return type.IsInstanceOfType(found) ? found : null;
        }

        private static GameObject ReadPrefab(string[] lines)
        {
            List<GameObject> levels = new List<GameObject>();
            foreach (string line in lines)
            {
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                int depth = (line.Length - line.TrimStart().Length) / 2;
                string[] parts = line.Trim().Split(':');
                GameObject gameObject = new GameObject(parts[0].Trim(), false);
                if (depth > 0)
                {
                    gameObject.transform.SetParent(levels[depth - 1].transform);
                }
                levels.RemoveRange(depth, levels.Count - depth);
                levels.Add(gameObject);
                if (parts.Length > 1)
                {
                    foreach (string component in parts[1].Split(','))
                    {
                        gameObject.AddComponent(FindType(component.Trim()));
                    }
                }
            }
            return levels[0];
        }

        private static Type FindType(string name)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(name);
                if (type != null)
                {
                    return type;
                }
            }
            throw new TypeLoadException("No component class " + name);
        }
    }
}
