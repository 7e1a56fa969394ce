// Stand-in for the Unity engine (it can't be had here): only the members this project calls.
// The scene is not written, so AddComponent fills a component's public fields as a loaded scene would,
// and Host runs the player loop (Start, Update, coroutines) frame by frame.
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
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;
        public readonly Transform transform = new Transform();

        public GameObject(string name)
        {
            this.name = name;
            this.transform.gameObject = this;
            Host.Objects.Add(this);
        }

        public bool activeSelf { get { return this.active; } }
        public bool activeInHierarchy { get { return this.active && (this.transform.parent == null || this.transform.parent.gameObject.activeInHierarchy); } }
        public void SetActive(bool value) { this.active = value; }

        public T GetComponent<T>() where T : Component
        {
            // A missing component is added and returned here, where Unity gives null.
            return this.Find<T>(false) ?? (T)this.AddComponent(typeof(T));
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            // Searches this object, then its children depth first, including inactive ones, and
            // adds a component when none is found; Unity returns null then and by default skips
            // inactive children.
            return this.Find<T>(true) ?? this.GetComponent<T>();
        }

        private T Find<T>(bool children) where T : Component
        {
            foreach (Component c in this.components)
            {
                if (c is T found) { return found; }
            }
            for (int i = 0; children && i < this.transform.children.Count; i++)
            {
                T found = this.transform.children[i].gameObject.Find<T>(true);
                if (found != null) { return found; }
            }
            return null;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)this.AddComponent(typeof(T));
        }

        /// <summary>
        /// Besides attaching, this fills the component's public fields with new child objects and
        /// calls Awake even on an inactive object, neither of which Unity's AddComponent does.
        /// </summary>
        internal Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            c.name = this.name;
            this.components.Add(c);
            Fill(c, this);
            if (c is MonoBehaviour m) { Host.Behaviours.Add(m); }
            Host.Call(c, "Awake");
            return c;
        }

        // What a loaded scene holds: an object or component per public field, named after it, under the owner.
        private static void Fill(object target, GameObject owner)
        {
            foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.FieldType.IsArray)
                {
                    Array list = (Array)f.GetValue(target);
                    for (int i = 0; list != null && i < list.Length; i++)
                    {
                        list.SetValue(list.GetValue(i) ?? Child(f.FieldType.GetElementType(), f.Name + "[" + i + "]", owner), i);
                    }
                }
                else if (f.GetValue(target) == null)
                {
                    f.SetValue(target, Child(f.FieldType, f.Name, owner));
                }
            }
        }

        private static object Child(Type type, string name, GameObject owner)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = new GameObject(name);
                go.transform.parent = owner.transform;
                owner.transform.children.Add(go.transform);
                return type == typeof(GameObject) ? go : go.AddComponent(type);
            }
            if (type.Assembly == typeof(Host).Assembly && type.IsDefined(typeof(SerializableAttribute), false))
            {
                object part = Activator.CreateInstance(type);
                Fill(part, owner);
                return part;
            }
            return null;
        }
    }

    public class Transform
    {
        public GameObject gameObject;
        public Transform parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return this.gameObject.transform; } }
        public T GetComponent<T>() where T : Component { return this.gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return this.gameObject.GetComponentInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            // Runs to the first yield as Unity does but returns nothing, where Unity returns a
            // Coroutine.
            Host.Step(routine);
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1); } }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts a fixed 0.05 seconds, where Unity measures the last frame.
        /// </summary>
        public static float deltaTime { get { return 0.05f; } }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        private static NetworkReachability? reachability;

        /// <summary>
        /// Settable here, and otherwise taken from whether the host has any network; in Unity this
        /// property is read-only.
        /// </summary>
        public static NetworkReachability internetReachability
        {
            get { return reachability ?? (System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable); }
            set { reachability = value; }
        }

        /// <summary>
        /// A field under the user's local application data, where Unity gives a read-only property
        /// that depends on the platform.
        /// </summary>
        public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Unity_Project");
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        /// <summary>
        /// Nothing is heard: Play and PlayOneShot only record the clip's name in Host.Calls.
        /// </summary>
        public void Play() { Host.Calls.Add("music " + this.clip.name); }
        public void PlayOneShot(AudioClip clip) { Host.Calls.Add("sound " + clip.name); }
    }

    public static class Resources
    {
        // Assets/Resources is copied beside the program; a file of any extension answers its path.
        public static T Load<T>(string path) where T : Object, new()
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*") : new string[0];
            if (files.Length == 0)
            {
                return null;
            }
            T asset = new T();
            asset.name = Path.GetFileName(path);
            if (asset is TextAsset text) { text.text = File.ReadAllText(files[0]); }
            return asset;
        }
    }

    public static class JsonUtility
    {
        private static readonly System.Text.Json.JsonSerializerOptions options = new System.Text.Json.JsonSerializerOptions { IncludeFields = true };
        public static T FromJson<T>(string json) { return System.Text.Json.JsonSerializer.Deserialize<T>(json, options); }
        public static string ToJson(object obj) { return System.Text.Json.JsonSerializer.Serialize(obj, obj.GetType(), options); }
    }

    // The host's part: the objects of the scene, the player loop, and what was played or shown.
    public static class Host
    {
        public static readonly List<GameObject> Objects = new List<GameObject>();
        public static readonly List<string> Calls = new List<string>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        private static readonly List<KeyValuePair<IEnumerator, int>> routines = new List<KeyValuePair<IEnumerator, int>>();
        private static int frame;

        public static void Reset()
        {
            Objects.Clear();
            Calls.Clear();
            Behaviours.Clear();
            routines.Clear();
        }

        // Runs this many seconds of game time, frame by frame.
        public static void Run(float seconds)
        {
            for (int n = (int)Math.Round(seconds / Time.deltaTime); n > 0; n--)
            {
                frame++;
                foreach (MonoBehaviour m in Behaviours.ToArray())
                {
                    if (m.enabled && m.gameObject.activeInHierarchy)
                    {
                        if (!m.started)
                        {
                            m.started = true;
                            Call(m, "Start");
                        }
                        Call(m, "Update");
                    }
                }
                foreach (KeyValuePair<IEnumerator, int> r in routines.ToArray())
                {
                    if (r.Value <= frame)
                    {
                        routines.Remove(r);
                        Step(r.Key);
                    }
                }
            }
        }

        // On to the next yield: null waits a frame, WaitForSeconds that long.
        internal static void Step(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                WaitForSeconds wait = routine.Current as WaitForSeconds;
                int frames = wait == null ? 1 : Math.Max(1, (int)Math.Round(wait.seconds / Time.deltaTime));
                routines.Add(new KeyValuePair<IEnumerator, int>(routine, frame + frames));
            }
        }

        internal static void Call(object target, string method)
        {
            MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (m != null) { m.Invoke(target, null); }
        }
    }
}
