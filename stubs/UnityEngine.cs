// Stand-in for the Unity engine, a host that is not rebuilt: only the engine members that the game's
// scripts call, and Host, a small frame loop that runs scene loads, Start, Update, FixedUpdate and
// coroutines, so that the scripts run as they would in a player.
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || !Alive(a) && !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        static bool Alive(Object o) => (object)o != null && !o.destroyed;

        public static Object FindObjectOfType(Type type) => Host.Found(type).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Host.Found(typeof(T)).Cast<T>().ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        // Sends an engine message (Start, Update, OnEnable...) to the script if it has that method.
        internal object Call(string message)
        {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            try { return method?.Invoke(this, null); }
            catch (TargetInvocationException e) { Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message); return null; }
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;
        public Transform parent;
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool on, started;
        public bool enabled { get => isEnabled; set { isEnabled = value; Host.Sync(); } }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Returns nothing, unlike Unity's StartCoroutine, which returns a Coroutine; as in Unity,
        /// the routine runs to its first yield at once.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Host.Step(new Host.Routine { owner = this, body = routine });
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) { activeSelf = value; Host.Sync(); }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            Host.Sync();
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public static GameObject Find(string name) => Host.objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => Host.objects.FirstOrDefault(o => o.activeInHierarchy && o.tag == tag);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// A real HTTP GET; a coroutine that yields it waits until the download is done.
    /// </summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<byte[]> download;

        public WWW(string url) { download = Task.Run(() => client.GetByteArrayAsync(url)); }

        internal bool isDone => download.IsCompleted;
        public string text => Encoding.UTF8.GetString(download.Result);
        public Texture2D texture => Texture2D.FromPng(download.Result);

        public string error
        {
            get
            {
                try { download.Wait(); return null; }
                catch (AggregateException e) { return e.InnerException.Message; }
            }
        }
    }

    public class Texture2D : Object
    {
        public readonly int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // The size is read from the PNG header.
        internal static Texture2D FromPng(byte[] png) =>
            new Texture2D(BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20)));
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }

        /// <summary>
        /// The texture and pivot are ignored, whereas a Unity sprite keeps both.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { rect = rect };
    }

    public static class Resources
    {
        // Reads path + ".png" from the Resources folder beside the game.
        public static T Load<T>(string path) where T : Object
        {
            // Reads a loose PNG file beside the program and returns a value only when T is Sprite
            // or a base of it; Unity loads assets of any type built from Resources folders.
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
            if (!File.Exists(file)) { return null; }
            Texture2D texture = Texture2D.FromPng(File.ReadAllBytes(file));
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            sprite.name = Path.GetFileName(path);
            return sprite as T;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string name, Color color) { colors[name] = color; }
        public Color GetColor(string name) => colors.GetValueOrDefault(name);
    }

    public class Renderer : Component
    {
        /// <summary>
        /// A plain field that gives back the same array each time, whereas Unity's materials
        /// property returns instantiated copies.
        /// </summary>
        public Material[] materials;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
    }

    public class Animator : Behaviour
    {
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public static class Time
    {
        public static float timeScale = 1f;
    }

    public static class QualitySettings
    {
        static int level;
        public static void SetQualityLevel(int index) { level = index; }
        public static int GetQualityLevel() => level;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live in memory for this process only, whereas Unity's PlayerPrefs persist between
        /// runs.
        /// </summary>
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => values.GetValueOrDefault(key) as int? ?? defaultValue;
        public static string GetString(string key) => values.GetValueOrDefault(key) as string ?? "";
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static int loadedLevel { get; internal set; }

        public static void LoadLevel(int index) { Host.pending = index; }

        public static void LoadLevel(string name)
        {
            int index = Host.scenes.FindIndex(scene => scene.name == name);
            if (index < 0) { Debug.Log("Scene '" + name + "' couldn't be loaded"); }
            else { LoadLevel(index); }
        }

        /// <summary>
        /// OpenURL only prints the URL, and Quit only sets Host.quit and prints, where Unity opens
        /// the URL and closes the player.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL: " + url); }
        public static void Quit() { Host.quit = true; Console.WriteLine("Application.Quit"); }
    }

    /// <summary>
    /// The stand-in's own API, for tests and the start only: the scenes of the build settings, loads
    /// and frames.
    /// </summary>
    public static class Host
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static bool quit;
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly Queue<Action> later = new Queue<Action>();
        internal static int? pending;
        static bool loading;
        static int frame;
        static double clock;

        internal class Routine
        {
            internal MonoBehaviour owner;
            internal IEnumerator body;
            internal Func<bool> ready;
        }

        /// <summary>Empties the scene list, the loaded scene, PlayerPrefs and the engine's settings.</summary>
        public static void Reset()
        {
            LoadNow(-1);
            scenes.Clear();
            later.Clear();
            PlayerPrefs.values.Clear();
            Prime31.AdMob.interstitialReady = false;
            Time.timeScale = AudioListener.volume = 1f;
            Application.targetFrameRate = 0;
            QualitySettings.SetQualityLevel(0);
            quit = false;
        }

        /// <summary>Adds a scene to the build settings, with the code that builds it.</summary>
        public static void AddScene(string name, Action build) { scenes.Add((name, build)); }

        /// <summary>Loads the scene at once.</summary>
        public static void Load(int index) { LoadNow(index); }

        /// <summary>Runs frames of 1/60 s, in real time, for the given seconds.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds * 60); i++) { Frame(); }
        }

        static void LoadNow(int index)
        {
            pending = null;
            objects.ForEach(o => { o.destroyed = true; o.components.ForEach(c => c.destroyed = true); });
            Sync();
            objects.Clear();
            routines.Clear();
            if (index < 0) { return; }
            Application.loadedLevel = index;
            Console.WriteLine("Level loaded: " + scenes[index].name);
            loading = true;
            scenes[index].build();
            loading = false;
            Sync();
        }

        static void Frame()
        {
            if (pending != null) { LoadNow(pending.Value); }
            for (int n = later.Count; n > 0; n--) { later.Dequeue()(); }
            frame++;
            List<MonoBehaviour> scripts = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour script in scripts.Where(s => s.on && !s.started))
            {
                script.started = true;
                if (script.Call("Start") is IEnumerator start) { script.StartCoroutine(start); }
            }
            // FixedUpdate runs once per frame even at time scale 0, whereas Unity calls it on its
            // fixed time step of scaled time, so not at all while the time scale is 0.
            scripts.Where(s => s.on).ToList().ForEach(s => s.Call("FixedUpdate"));
            scripts.Where(s => s.on).ToList().ForEach(s => s.Call("Update"));
            foreach (Routine routine in routines.ToList())
            {
                if (routine.owner.destroyed) { routines.Remove(routine); }
                else if (routine.ready()) { Step(routine); }
            }
            clock += Time.timeScale / 60.0;
            Thread.Sleep(1000 / 60);
        }

        // Runs a coroutine to its next yield, and keeps it until what it yielded is over.
        internal static void Step(Routine routine)
        {
            routines.Remove(routine);
            try
            {
                if (!routine.body.MoveNext()) { return; }
            }
            catch (Exception e) { Debug.Log(e.GetType().Name + ": " + e.Message); return; }
            object yielded = routine.body.Current;
            int since = frame;
            double until = clock + ((yielded as WaitForSeconds)?.seconds ?? 0) - 1e-6;
            WWW www = yielded as WWW;
            routine.ready = () => frame > since && clock >= until && (www == null || www.isDone);
            routines.Add(routine);
        }

        // Calls OnEnable or OnDisable on each script whose active state changed.
        internal static void Sync()
        {
            if (loading) { return; }
            foreach (Behaviour behaviour in objects.SelectMany(o => o.components).OfType<Behaviour>().ToList())
            {
                bool on = !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
                if (on != behaviour.on)
                {
                    behaviour.on = on;
                    behaviour.Call(on ? "OnEnable" : "OnDisable");
                }
            }
        }

        internal static IEnumerable<Component> Found(Type type) =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).Where(type.IsInstanceOfType);
    }
}

namespace UnityEngine.Networking
{
    // JSON_CrossPromo imports this namespace and uses none of it; a namespace exists only with a type.
    public class UnityWebRequest
    {
    }
}
