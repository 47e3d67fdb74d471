// Stand-in for the Unity engine, which can't run here: only the members that the game's scripts
// call, doing the engine's work they rely on (scene, lifecycle, prefabs, resources, level loads),
// plus the host-side calls in Engine with which a host program plays the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Host side: the scene, the prefabs, the registered scenes and the frame loop.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<KeyValuePair<MonoBehaviour, IEnumerator>> coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
        internal static string pendingLevel;

        public static GameObject[] sceneObjects { get { return scene.ToArray(); } }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>Takes the object out of the scene and keeps it as an asset under its name.</summary>
        public static GameObject KeepAsPrefab(GameObject go)
        {
            scene.Remove(go);
            prefabs[go.name] = go;
            return go;
        }

        internal static void startCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                coroutines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(owner, routine));
        }

        public static void RunFrame()
        {
            // A scene whose Awake asks for another level is removed before anything in it starts.
            while (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                foreach (GameObject go in scene.ToArray())
                    if (!go.kept) Object.Destroy(go);
                Application.loadedLevelName = level;
                scenes[level]();
            }
            foreach (GameObject go in scene.ToArray())
                foreach (MonoBehaviour b in go.behaviours())
                    if (go.active && go.inScene && !b.started)
                    {
                        b.started = true;
                        b.call("Start");
                    }
            foreach (GameObject go in scene.ToArray())
                foreach (MonoBehaviour b in go.behaviours())
                    if (go.active && go.inScene && b.started) b.call("Update");
            foreach (KeyValuePair<MonoBehaviour, IEnumerator> c in coroutines.ToArray())
            {
                GameObject go = c.Key.gameObject;
                if (!go.inScene || !go.active || !c.Value.MoveNext()) coroutines.Remove(c);
            }
        }
    }

    public class Object
    {
        public virtual string name { get; set; }

        public static Object Instantiate(Object original)
        {
            GameObject go = (GameObject)original;
            return go.copy(go.transform.position, go.transform.rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return ((GameObject)original).copy(position, rotation);
        }

        public static void Destroy(Object obj)
        {
            // The object leaves the scene at once here, whereas Unity delays destruction until
            // after the current frame's update loop. A component passed in is not a GameObject, so
            // the cast gives null and nothing happens, whereas Unity would remove that component.
            Engine.scene.Remove(obj as GameObject);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }
    }

    public class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();
        bool activeSelf = true;
        internal bool kept;
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)attach(new Transform());
            Engine.scene.Add(this);
        }

        /// <summary>Host side: in the scene, neither destroyed nor kept as a prefab.</summary>
        public bool inScene { get { return Engine.scene.Contains(this); } }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public bool active
        {
            get { return activeSelf; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            // Only Awake is run here, and only for behaviours not yet woken; Unity also calls
            // OnEnable and OnDisable, which this stub never calls.
            foreach (MonoBehaviour b in behaviours()) awake(b);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.scene)
                if (go.active && go.name == name) return go;
            return null;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components)
                if (c is T) return (T)c;
            return null;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)attach((Component)Activator.CreateInstance(typeof(T)));
        }

        /// <summary>The class is looked up by name in the loaded assemblies.</summary>
        public Component AddComponent(string className)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(className);
                if (type != null) return attach((Component)Activator.CreateInstance(type));
            }
            throw new ArgumentException("No component class named " + className);
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour b in behaviours()) b.call(methodName, value);
        }

        internal Component attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour) awake((MonoBehaviour)c);
            return c;
        }

        void awake(MonoBehaviour b)
        {
            if (!activeSelf || !inScene || b.awoken) return;
            b.awoken = true;
            b.call("Awake");
        }

        internal MonoBehaviour[] behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (Component c in components)
                if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
            return list.ToArray();
        }

        /// <summary>A copy in the scene with copies of the components, named as Unity names it.</summary>
        internal GameObject copy(Vector3 position, Quaternion rotation)
        {
            GameObject clone = new GameObject(name + "(Clone)");
            clone.activeSelf = false;
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            clone.transform.localScale = transform.localScale;
            foreach (Component c in components)
                if (!(c is Transform)) clone.attach(c.copy());
            clone.SetActive(activeSelf);
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        /// <summary>The old API: a component's active flag is its object's.</summary>
        public bool active
        {
            get { return gameObject.active; }
            set { gameObject.active = value; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal Component copy()
        {
            Component c = (Component)MemberwiseClone();
            if (c is MonoBehaviour) ((MonoBehaviour)c).awoken = ((MonoBehaviour)c).started = false;
            return c;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.startCoroutine(this, routine);
        }

        internal void call(string methodName, object value = null)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // A behaviour without the method is skipped silently here, whereas Unity's SendMessage
            // by default logs an error when nothing on the object receives the message.
            if (method == null) return;
            object[] args = method.GetParameters().Length == 0 ? null : new object[] { value };
            method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = new Quaternion(0, 0, 0, 1);
        public Vector3 localScale = new Vector3(1, 1, 1);

        // Nothing is parented here, so the local position is the position.
        public Vector3 localPosition
        {
            get { return position; }
            set { position = value; }
        }
    }

    public class Renderer : Component { }

    public class GUITexture : Component { }

    public class GUISkin : Object { }

    public class Texture : Object { }

    public class TextAsset : Object
    {
        public string text;
    }

    public class AudioClip : Object { }

    public enum AudioRolloffMode { Linear }

    public enum AudioVelocityUpdateMode { Fixed }

    /// <summary>There is no sound device: Play prints the name of the clip.</summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop, bypassEffects, ignoreListenerVolume;
        public float volume = 1f, dopplerLevel = 1f;
        public AudioRolloffMode rolloffMode;
        public AudioVelocityUpdateMode velocityUpdateMode;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("sound: " + clip.name);
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public static class Resources
    {
        /// <summary>A kept prefab of that name, else a .txt or .wav file under Resources beside the program.</summary>
        public static Object Load(string path)
        {
            GameObject prefab;
            if (Engine.prefabs.TryGetValue(path, out prefab)) return prefab;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (File.Exists(file + ".txt")) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file + ".txt") };
            if (File.Exists(file + ".wav")) return new AudioClip { name = Path.GetFileName(path) };
            return null;
        }
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; }

        /// <summary>The load takes effect at the next frame.</summary>
        public static void LoadLevel(string name)
        {
            Engine.pendingLevel = name;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Unity's Screen.width and height are read-only and report the real screen; here they
        /// start at 960 by 640 and code may set them.
        /// </summary>
        public static int width { get; set; } = 960;
        public static int height { get; set; } = 640;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory for this process, whereas Unity's PlayerPrefs keeps them on
        /// disk between runs.
        /// </summary>
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            ints[key] = value;
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>The maximum is excluded.</summary>
        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public class WaitForSeconds
    {
        /// <summary>
        /// The delay is ignored here: a coroutine yielding this resumes at the next RunFrame,
        /// whereas Unity waits the given seconds.
        /// </summary>
        public WaitForSeconds(float seconds) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored here, so nothing extra is added, whereas Unity adds the required
        /// component when the script is added.
        /// </summary>
        public RequireComponent(Type requiredComponent) { }
    }

    public struct Vector3
    {
        public float x, y, z;

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public override string ToString()
        {
            return "(" + x.ToString("F2") + ", " + y.ToString("F2") + ", " + z.ToString("F2") + ")";
        }
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        /// <summary>Degrees about z, then x, then y, as Unity applies them.</summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            double h = Math.PI / 360;
            float cx = (float)Math.Cos(x * h), sx = (float)Math.Sin(x * h);
            float cy = (float)Math.Cos(y * h), sy = (float)Math.Sin(y * h);
            float cz = (float)Math.Cos(z * h), sz = (float)Math.Sin(z * h);
            return new Quaternion(cy * sx * cz + sy * cx * sz, sy * cx * cz - cy * sx * sz,
                cy * cx * sz - sy * sx * cz, cy * cx * cz + sy * sx * sz);
        }
    }
}
