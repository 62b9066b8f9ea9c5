// Stand-in for the Unity engine (namespaces UnityEngine and UnityEngine.SceneManagement): only the
// members that the game's scripts and player/ call, with a plain player loop. Nothing is drawn;
// positions are world units, as the scripts' ScreenToWorldPoint assumes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal virtual bool destroyed => false;

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        /// <summary>Copies the object, its components and children into the scene.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // The rotation argument is ignored here, unlike Unity, which gives the copy that
            // rotation.
            GameObject copy = original.Copy(null);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            return copy;
        }

        /// <summary>Carried out at the end of the frame, as the engine does.</summary>
        public static void Destroy(GameObject obj) => PlayerLoop.destroying.Add(obj);

        public static void DontDestroyOnLoad(GameObject target) => target.kept = true;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true, kept, gone;

        /// <summary>A prefab, and all made under it, stays out of the scene until instantiated.</summary>
        public GameObject(string name, Transform parent = null, bool prefab = false)
        {
            this.name = name;
            // Every object gets a RectTransform here, unlike Unity, where a new GameObject gets a
            // plain Transform.
            transform = AddComponent<RectTransform>();
            if (parent != null)
            {
                transform.SetParent(parent, false);
                prefab = !PlayerLoop.objects.Contains(parent.gameObject);
            }
            if (!prefab)
            {
                PlayerLoop.objects.Add(this);
            }
        }

        internal override bool destroyed => gone;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component, new() => Add(new T());

        T Add<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        /// <summary>Finds an active object of the scene by name.</summary>
        public static GameObject Find(string name) => PlayerLoop.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(name, parent) { tag = tag, activeSelf = activeSelf };
            copy.transform.position = transform.position;
            foreach (Component component in components.Skip(1))
            {
                copy.Add(component.Clone());
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Copy(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool destroyed => gameObject.gone;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        /// <summary>
        /// MemberwiseClone is a shallow copy: fields that refer to other objects or lists keep
        /// referring to the same ones, unlike Unity's Instantiate, which points references inside
        /// the copied hierarchy at the new copies.
        /// </summary>
        internal virtual Component Clone() => (Component)MemberwiseClone();
    }

    public class Transform : Component
    {
        internal Transform parent;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            // worldPositionStays is ignored: the stored local offset is kept, so the world
            // position follows the new parent, unlike Unity, which with true keeps the world
            // position.
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent.children.Add(this);
        }

        /// <summary>Set as an offset from the parent; a GridLayoutGroup parent places it in its cell.</summary>
        public Vector3 position
        {
            get
            {
                GridLayoutGroup grid = parent?.GetComponent<GridLayoutGroup>();
                if (grid != null)
                {
                    return grid.Cell(parent.children.IndexOf(this));
                }
                return parent == null ? localPosition : parent.position + localPosition;
            }
            // Setting stores the value as the offset from the parent, unlike Unity, where setting
            // position sets the world position; under a GridLayoutGroup the stored value is not
            // used at all.
            set => localPosition = value;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => PlayerLoop.Resume(this, routine);

        internal void Call(string method)
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.CreateDelegate<Action>(this)();
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main => PlayerLoop.objects.FirstOrDefault(o => o.tag == "MainCamera" && o.activeInHierarchy)?.GetComponent<Camera>();
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    /// <summary>Set by the host for each frame.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        internal static bool pressed, released, escape;
        /// <summary>
        /// Only the left button (0) is ever reported, unlike Unity, which reports each mouse
        /// button.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && pressed;
        public static bool GetMouseButtonUp(int button) => button == 0 && released;
        /// <summary>
        /// Only Escape can be reported; any other key gives false, unlike Unity.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => key == KeyCode.Escape && escape;
    }

    public enum KeyCode { Escape }

    public class Collider2D : Behaviour { }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    /// <summary>
    /// Raycast here ignores its direction and tests only the origin point, unlike Unity, which
    /// casts along the direction.
    /// </summary>
    public static class Physics2D
    {
        /// <summary>Hits the active collider whose 1x1 box, centred on its object, holds the point.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => new RaycastHit2D
        {
            collider = PlayerLoop.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Collider2D>())
                .FirstOrDefault(c => c != null && c.enabled && Math.Abs(c.transform.position.x - origin.x) <= 0.5f && Math.Abs(c.transform.position.y - origin.y) <= 0.5f)
        };
    }

    /// <summary>Nothing is drawn here.</summary>
    public class LineRenderer : Component
    {
        public int positionCount;
        public void SetPosition(int index, Vector3 position) { }
    }

    public class Animator : Behaviour
    {
        internal string state;
        public void Play(string stateName) => state = stateName;
    }

    public class AudioSource : Behaviour
    {
        public bool mute;

        public void PlayOneShot(AudioClip clip)
        {
            if (!mute)
            {
                Console.WriteLine("[sound] " + clip.name);
            }
        }
    }

    public class AudioClip : Object { }

    public class Sprite : Object { }

    public class TextAsset : Object
    {
        public readonly string text;
        public TextAsset(string text) => this.text = text;
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color white => new Color(1, 1, 1, 1);
    }

    public record struct Color32(byte r, byte g, byte b, byte a)
    {
        public static implicit operator Color32(Color c) => new Color32((byte)(c.r * 255), (byte)(c.g * 255), (byte)(c.b * 255), (byte)(c.a * 255));
    }

    public record struct Vector2(float x, float y)
    {
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 one => new Vector2(1, 1);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public struct Quaternion
    {
        public static Quaternion identity => default;
    }

    public static class Mathf
    {
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class HideInInspector : Attribute { }

    public static class Application
    {
        internal static bool quit;

        public static void OpenURL(string url) => Console.WriteLine("[url] " + url);

        public static void Quit()
        {
            Console.WriteLine("[quit]");
            quit = true;
        }
    }

    /// <summary>Reads Resources/ next to the program: path.json as a TextAsset, path.png as a Sprite.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (typeof(T) == typeof(TextAsset) && File.Exists(file + ".json"))
            {
                return new TextAsset(File.ReadAllText(file + ".json")) as T;
            }
            if (typeof(T) == typeof(Sprite) && File.Exists(file + ".png"))
            {
                return new Sprite { name = Path.GetFileName(path) } as T;
            }
            return null;
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
    }

    /// <summary>Kept in the file that PLAYERPREFS names, else PlayerPrefs.txt; read at first use.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string StoreFile => Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.txt";
        static Dictionary<string, string> Values => values ??= File.Exists(StoreFile)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(StoreFile)) : new Dictionary<string, string>();

        public static int GetInt(string key) => int.TryParse(GetString(key), out int value) ? value : 0;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        public static string GetString(string key) => Values.TryGetValue(key, out string value) ? value : string.Empty;
        public static void SetString(string key, string value) => Values[key] = value;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void Save() => File.WriteAllText(StoreFile, JsonSerializer.Serialize(Values));
        /// <summary>
        /// Only the values in memory are dropped; the file keeps its old content until Save
        /// rewrites it, whereas Unity's DeleteAll removes the keys from its store.
        /// </summary>
        public static void DeleteAll() => values = new Dictionary<string, string>();
    }

    /// <summary>
    /// The host's frame loop, not an engine class: Start once before the first Update in the order
    /// objects were made, Update, coroutines on game time, then Destroys and a pending scene load.
    /// </summary>
    public static class PlayerLoop
    {
        public const double step = 0.02;
        internal static double time;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> destroying = new List<GameObject>();
        internal static string loading;
        static readonly List<(MonoBehaviour owner, IEnumerator routine, double resume)> coroutines = new();

        public static void Reset()
        {
            objects.Clear();
            destroying.Clear();
            coroutines.Clear();
            loading = null;
            Application.quit = false;
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                coroutines.Add((owner, routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
            }
        }

        public static void Frame()
        {
            time += step;
            List<MonoBehaviour> behaviours = objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.started && Live(behaviour))
                {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.started && Live(behaviour))
                {
                    behaviour.Call("Update");
                }
            }
            foreach (var coroutine in coroutines.ToList())
            {
                if (!coroutine.owner || time >= coroutine.resume - 1e-6)
                {
                    coroutines.Remove(coroutine);
                    if (coroutine.owner)
                    {
                        Resume(coroutine.owner, coroutine.routine);
                    }
                }
            }
            destroying.ForEach(Kill);
            destroying.Clear();
            if (loading != null)
            {
                objects.Where(o => o.transform.parent == null && !o.kept).ToList().ForEach(Kill);
                string scene = loading;
                loading = null;
                SceneManager.scenes[scene]();
            }
        }

        static bool Live(MonoBehaviour behaviour) => behaviour && behaviour.enabled && behaviour.gameObject.activeInHierarchy;

        static void Kill(GameObject target)
        {
            target.transform.parent?.children.Remove(target.transform);
            foreach (GameObject o in Tree(target))
            {
                o.gone = true;
                objects.Remove(o);
            }
        }

        /// <summary>The object and all below it, depth first.</summary>
        internal static IEnumerable<GameObject> Tree(GameObject root) => root.transform.children.SelectMany(c => Tree(c.gameObject)).Prepend(root);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Scene builders by name, registered by the host.</summary>
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        /// <summary>Carried out at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => PlayerLoop.loading = sceneName;
    }
}
