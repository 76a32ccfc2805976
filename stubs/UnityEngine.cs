// Stand-in for the Unity engine, not Unity itself: only the members that the game's scripts, the
// example and the tests call. Engine.Frame runs one fixed 1/60 s frame; there is no drawing, no
// physics simulation and no sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Object> destroyed = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static bool building;
        static int frameCount;

        // One frame: Start where due, the physics step given (contacts stand in for the physics
        // engine), Update, coroutines whose wait has passed, then Destroys and a scene load.
        public static void Frame(Action physics = null)
        {
            List<Component> components = scene.Where(g => g.activeSelf).SelectMany(g => g.components).ToList();
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            physics?.Invoke();
            foreach (Component component in components)
                Call(component, "Update");
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                GameObject owner = coroutine.owner.gameObject;
                // Only the owner's GameObject is checked, so in this stub a coroutine keeps
                // running after its MonoBehaviour alone was Destroyed, whereas Unity stops the
                // coroutines of a destroyed behaviour.
                if (!scene.Contains(owner) || !owner.activeSelf)
                    coroutines.Remove(coroutine);
                else if (Time.time >= coroutine.resumeAt)
                    Resume(coroutine);
            }
            foreach (Object obj in destroyed.ToList())
            {
                if (obj is Component component)
                    component.gameObject.components.Remove(component);
                else
                    ((GameObject)obj).Remove();
            }
            destroyed.Clear();
            if (SceneManagement.SceneManager.pendingScene != null)
                LoadScene();
            frameCount++;
            Time.time = frameCount * Time.deltaTime;
        }

        // The old scene's objects go; the new scene is built by the code registered for its name,
        // then it wakes, as a loaded scene does.
        static void LoadScene()
        {
            string name = SceneManagement.SceneManager.pendingScene;
            SceneManagement.SceneManager.pendingScene = null;
            scene.Clear();
            coroutines.Clear();
            SceneManagement.SceneManager.activeScene = name;
            building = true;
            SceneManagement.SceneManager.sceneBuilders[name]();
            building = false;
            foreach (GameObject g in scene.ToList())
                Awaken(g);
        }

        internal static void Awaken(GameObject g)
        {
            if (building || !scene.Contains(g) || !g.activeSelf)
                return;
            foreach (MonoBehaviour behaviour in g.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
        }

        internal static void Resume(Coroutine coroutine)
        {
            coroutines.Remove(coroutine);
            if (!coroutine.routine.MoveNext())
                return;
            coroutine.resumeAt = Time.time + ((coroutine.routine.Current as WaitForSeconds)?.seconds ?? 0);
            coroutines.Add(coroutine);
        }

        // Calls a script's message method by name, private or not, as Unity does.
        internal static void Call(object target, string method, params object[] args)
        {
            MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            info?.Invoke(target, info.GetParameters().Length == 0 ? null : args);
        }
    }

    public class Object
    {
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            return original.Copy(null, position, rotation);
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            Engine.destroyed.Add(obj);
        }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return Engine.scene.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        public readonly Transform transform = new Transform();
        internal readonly List<Component> components = new List<Component>();

        // A prefab (template) stays out of the scene: it does not run and is not found.
        public GameObject(string name, bool prefab = false)
        {
            this.name = name;
            transform.owner = this;
            if (!prefab)
                Engine.scene.Add(this);
        }

        public bool activeSelf { get; private set; } = true;

        /// <summary>
        /// Changing activeSelf here calls nothing; in Unity, activating an object for the first
        /// time runs its scripts' Awake, and toggling runs OnEnable and OnDisable.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            Engine.Awaken(this);
            return component;
        }

        void Attach(Component component)
        {
            component.owner = this;
            components.Add(component);
        }

        // Follows a "Parent/child" path.
        public static GameObject Find(string path)
        {
            // Only the object's own activeSelf is checked, so this stub still finds a child of an
            // inactive parent; Unity's Find returns only objects active in the hierarchy.
            return Engine.scene.FirstOrDefault(g => g.activeSelf && ("/" + g.Path()).EndsWith("/" + path));
        }

        string Path()
        {
            return transform.parent == null ? name : transform.parent.gameObject.Path() + "/" + name;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.scene.Where(g => g.activeSelf && g.tag == tag).ToArray();
        }

        /// <summary>
        /// A message that no component handles is silently ignored here; Unity's SendMessage with
        /// its default option logs an error when there is no receiver.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (Component component in components.ToList())
                Engine.Call(component, methodName, value);
        }

        // Copies this object, its children and its components' public field values into the scene.
        // Placed before its Awake runs, as in Unity.
        internal GameObject Copy(Transform parent, Vector3 localPosition, Quaternion rotation)
        {
            GameObject copy = new GameObject(name + "(Clone)") { tag = tag, activeSelf = activeSelf };
            copy.transform.parent = parent;
            copy.transform.localPosition = localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.rotation = rotation;
            foreach (Component component in components)
            {
                // Only public instance fields are copied in this stub; Unity's Instantiate also
                // copies private fields marked SerializeField.
                Component clone = (Component)Activator.CreateInstance(component.GetType());
                foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    field.SetValue(clone, field.GetValue(component));
                copy.Attach(clone);
            }
            foreach (Transform child in transform.children)
                child.gameObject.Copy(copy.transform, child.localPosition, child.rotation);
            Engine.Awaken(copy);
            return copy;
        }

        internal void Remove()
        {
            foreach (Transform child in transform.children.ToList())
                child.gameObject.Remove();
            transform.parent = null;
            Engine.scene.Remove(this);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        // Runs to the first yield at once; the engine goes on with it each frame while this object lives.
        public void StartCoroutine(IEnumerator routine)
        {
            // Returns nothing in this stub; Unity's StartCoroutine returns a Coroutine that can be
            // passed to StopCoroutine.
            Engine.Resume(new Coroutine { owner = this, routine = routine });
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // A child's world position is its parent's plus its localPosition; no rotation or scale is passed on.
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        // Keeps the world position, as Unity does.
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = world;
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void Rotate(Vector3 eulers)
        {
            rotation.eulerAngles = rotation.eulerAngles + eulers;
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    // Holds Euler angles only: enough to show a tilt.
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Mathf
    {
        public static float Clamp01(float value) => Math.Clamp(value, 0, 1);
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static readonly float deltaTime = 1 / 60f;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        // Either order of bounds.
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
        // The upper bound is excluded.
        public static int Range(int min, int max) => random.Next(min, max);
    }

    // Answers what the example or a test holds down.
    public static class Input
    {
        public static readonly HashSet<string> keysHeld = new HashSet<string>();
        public static int touchCount;

        public static bool GetKey(string name) => keysHeld.Contains(name);
    }

    // Saved to the file named by the PLAYERPREFS_FILE environment variable (else playerprefs.txt
    // in the working folder), which the next start reads.
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;

        static string path => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt";

        static Dictionary<string, int> prefs => values ??= File.Exists(path)
            ? File.ReadAllLines(path).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
            : new Dictionary<string, int>();

        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static int GetInt(string key) => prefs.TryGetValue(key, out int value) ? value : 0;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void DeleteAll() => prefs.Clear();
        public static void Save() => File.WriteAllLines(path, prefs.Select(pair => pair.Key + "=" + pair.Value));
    }

    // A silent placeholder with a length.
    public class AudioClip : Object
    {
        public float length;
    }

    // Keeps time only: isPlaying holds from Play until Stop or the clip's end.
    public class AudioSource : Component
    {
        public AudioClip clip;
        public AudioClip lastOneShot;
        float stopsAt = -1;

        public bool isPlaying => Time.time < stopsAt;

        public void Play()
        {
            stopsAt = Time.time + clip.length;
        }

        public void Stop()
        {
            stopsAt = -1;
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            lastOneShot = oneShot;
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class Rigidbody2D : Component
    {
        public bool freezeRotation;
    }

    public class Collider2D : Component
    {
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public class BuoyancyEffector2D : Component
    {
        public float flowAngle;
    }
}
