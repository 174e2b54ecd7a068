// Stand-in for the Unity engine, which is not here: it is not Unity. It holds the members that the game's scripts
// call and what the console start and the tests need to build a scene and run frames (Engine.Frame). It draws and
// plays nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> destroyed = new List<GameObject>();
        internal static HashSet<(Collider2D, Collider2D)> pairs = new HashSet<(Collider2D, Collider2D)>();
        static List<Routine> routines = new List<Routine>();
        static HashSet<string> reported = new HashSet<string>();
        static float time;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float due;
        }

        // One frame: Start, Update, due coroutines and Invokes, physics and triggers, then the frame's Destroys.
        public static void Frame(float deltaTime, params KeyCode[] keys)
        {
            Time.deltaTime = deltaTime;
            time += deltaTime;
            Input.keys = keys;
            List<Component> live = Object.FindObjectsOfType<Component>().ToList();
            foreach (Component c in live.Where(c => !c.started && c.gameObject.activeInHierarchy))
            {
                c.started = true;
                c.Send("Start");
            }
            foreach (Component c in live.Where(c => c.gameObject.activeInHierarchy))
            {
                c.Send("Update");
            }
            routines.RemoveAll(r => r.owner.gameObject.gone);
            foreach (Routine r in routines.Where(r => r.due <= time).ToList())
            {
                // An inactive owner's routine waits here and resumes once the object is active
                // again; Unity stops a GameObject's coroutines when it is deactivated.
                if (r.owner.gameObject.activeInHierarchy)
                {
                    Step(r);
                }
            }
            // Physics steps once a frame, after Update and coroutines, by the frame's deltaTime;
            // Unity steps it on a fixed timestep before Update.
            Physics(deltaTime);
            foreach (GameObject o in destroyed.ToList())
            {
                o.Remove();
            }
            destroyed.Clear();
        }

        static void Physics(float deltaTime)
        {
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                body.transform.position += (Vector3)(body.velocity * deltaTime);
            }
            Collider2D[] colliders = Object.FindObjectsOfType<Collider2D>();
            Rigidbody2D[] bodies = colliders.Select(c => c.body).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    if (bodies[i] != bodies[j] && colliders[i].Overlaps(colliders[j]))
                    {
                        now.Add((colliders[i], colliders[j]));
                    }
                }
            }
            foreach (var pair in now.Where(p => !pairs.Contains(p)).ToList())
            {
                Send(pair, "OnTriggerEnter2D");
            }
            foreach (var pair in now)
            {
                Send(pair, "OnTriggerStay2D");
            }
            foreach (var pair in pairs.Where(p => !now.Contains(p)).ToList())
            {
                Send(pair, "OnTriggerExit2D");
            }
            pairs = now;
        }

        static void Send((Collider2D a, Collider2D b) pair, string method)
        {
            foreach (Component c in pair.a.gameObject.components.ToList())
            {
                c.Send(method, pair.b);
            }
            foreach (Component c in pair.b.gameObject.components.ToList())
            {
                c.Send(method, pair.a);
            }
        }

        internal static void Start(MonoBehaviour owner, IEnumerator body)
        {
            Step(new Routine { owner = owner, body = body });
        }

        static void Step(Routine r)
        {
            routines.Remove(r);
            try
            {
                if (!r.body.MoveNext())
                {
                    return;
                }
            }
            catch (Exception e)
            {
                Report(e);
                return;
            }
            // Any other yielded value, a nested IEnumerator included, waits just one frame here;
            // Unity runs a yielded IEnumerator as a nested coroutine.
            r.due = time + (r.body.Current is WaitForSeconds wait ? wait.seconds : 0);
            routines.Add(r);
        }

        // As Unity's console does: the frame goes on, and a message already printed is not printed again.
        internal static void Report(Exception e)
        {
            if (reported.Add(e.Message))
            {
                Console.Error.WriteLine(e);
            }
        }
    }

    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// The clone is always made active, keeps the original's name and gets shallow copies of
        /// its components, whose references still point into the original; Unity keeps the
        /// original's active state, appends (Clone) to the name and remaps references inside the
        /// copied hierarchy.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = original.Clone(null);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            clone.SetActive(true);
            return clone;
        }

        public static void Destroy(GameObject obj)
        {
            Engine.destroyed.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            (target as GameObject ?? ((Component)target).gameObject).kept = true;
        }

        /// <summary>
        /// Only components are searched, so FindObjectsOfType&lt;GameObject&gt;() is empty here,
        /// while Unity returns the active GameObjects.
        /// </summary>
        public static T[] FindObjectsOfType<T>()
        {
            return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform = new Transform();
        /// <summary>
        /// The transform is kept outside this list, so GetComponent&lt;Transform&gt;() gives null
        /// here; in Unity the Transform is one of every GameObject's components.
        /// </summary>
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool kept;
        internal bool gone;

        public GameObject(string name)
        {
            this.name = name;
            transform.gameObject = this;
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => !gone && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        List<GameObject> Children => Engine.objects.Where(o => o.transform.parent == transform).ToList();

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            Wake();
            return c;
        }

        public void SetActive(bool value)
        {
            active = value;
            Wake();
        }

        void Wake()
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (Component c in components.Where(c => !c.awoken).ToList())
            {
                c.awoken = true;
                c.Send("Awake");
            }
            Children.ForEach(child => child.Wake());
        }

        internal GameObject Clone(Transform parent)
        {
            var clone = new GameObject(name) { tag = tag, active = active };
            clone.transform.parent = parent;
            clone.transform.localPosition = transform.localPosition;
            clone.transform.eulerAngles = transform.eulerAngles;
            foreach (Component c in components)
            {
                Component copy = c.Copy();
                copy.gameObject = clone;
                copy.awoken = copy.started = false;
                clone.components.Add(copy);
            }
            Children.ForEach(child => child.Clone(clone.transform));
            return clone;
        }

        internal void Remove()
        {
            gone = true;
            Engine.objects.Remove(this);
            Children.ForEach(child => child.Remove());
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal bool awoken;
        internal bool started;

        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Copy()
        {
            return (Component)MemberwiseClone();
        }

        // Calls a script's message method (Awake, Update, OnTriggerEnter2D …) by name, where the script has one.
        internal object Send(string method, params object[] args)
        {
            MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                return m?.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                Engine.Report(e.InnerException);
                return null;
            }
        }
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Start(this, routine);
        }

        public void StartCoroutine(string methodName)
        {
            StartCoroutine((IEnumerator)Send(methodName));
        }

        public void Invoke(string methodName, float time)
        {
            StartCoroutine(After(methodName, time));
        }

        IEnumerator After(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Send(methodName);
        }
    }

    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition;
        public Vector3 eulerAngles;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Quaternion rotation { get => new Quaternion(eulerAngles); set => eulerAngles = value.eulerAngles; }
        public Vector3 right => new Vector3(MathF.Cos(eulerAngles.z * MathF.PI / 180), MathF.Sin(eulerAngles.z * MathF.PI / 180));
    }

    public class RectTransform : Transform
    {
    }

    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;

        /// <summary>
        /// No gravity is applied, and a Force push always counts as one 0.02 s step whatever the
        /// frame time; a Unity Rigidbody2D falls under gravity by default.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += force * ((mode == ForceMode2D.Force ? 0.02f : 1) / mass);
        }
    }

    // A box of the given size around its object's position.
    public class Collider2D : Component
    {
        public Vector2 size = new Vector2(1, 1);

        internal Rigidbody2D body => GetComponent<Rigidbody2D>() ?? transform.parent?.GetComponent<Rigidbody2D>();

        /// <summary>
        /// Boxes ignore rotation and scale, and every overlap is reported as a trigger; Unity sends
        /// trigger messages only where a collider is marked as a trigger.
        /// </summary>
        internal bool Overlaps(Collider2D other)
        {
            Vector3 d = transform.position - other.transform.position;
            return Math.Abs(d.x) * 2 < size.x + other.size.x && Math.Abs(d.y) * 2 < size.y + other.size.y;
        }
    }

    public class SpriteRenderer : Component
    {
        public Color color;
    }

    public class Sprite : Object
    {
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class AudioSource : Component
    {
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }
    }

    public record struct Vector2(float x, float y)
    {
        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 right => new Vector2(1, 0);
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float f) => new Vector2(a.x * f, a.y * f);
        public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public record struct Vector3(float x, float y, float z = 0)
    {
        public static Vector3 zero => new Vector3(0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
    }

    // A rotation, kept as its euler angles.
    public record struct Quaternion(Vector3 eulerAngles);

    public record struct Color(float r, float g, float b, float a = 1)
    {
        public static Color red => new Color(1, 0, 0);
        public static Color yellow => new Color(1, 1, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color blue => new Color(0, 0, 1);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public enum KeyCode
    {
        J,
        K,
        F,
        R
    }

    public static class Input
    {
        internal static KeyCode[] keys = new KeyCode[0];

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key) => ints.GetValueOrDefault(key);
        public static void SetInt(string key, int value) => ints[key] = value;
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit() => quitting?.Invoke();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public Color color;
        public RectTransform rectTransform = new RectTransform();
    }

    public class Image : Component
    {
        public Sprite sprite;
        public Color color;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        static List<string> names = new List<string>();
        static string active;

        // Raised with the scene's name once its old objects are gone: the host builds the new scene then.
        public static event Action<string> sceneLoaded;

        public static Scene GetActiveScene() => new Scene { buildIndex = names.IndexOf(active) };

        public static void LoadScene(int sceneBuildIndex) => LoadScene(names[sceneBuildIndex]);

        /// <summary>
        /// The old scene goes and the new one is built inside this call, and build indices follow
        /// the order in which scenes are first loaded; in Unity a load completes in the next frame
        /// and indices come from the build settings.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            if (!names.Contains(sceneName))
            {
                names.Add(sceneName);
            }
            active = sceneName;
            Engine.objects.Where(o => o.transform.parent == null && !o.kept).ToList().ForEach(o => o.Remove());
            Engine.pairs.Clear();
            sceneLoaded?.Invoke(sceneName);
        }
    }
}
