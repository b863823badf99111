// Stand-in for the Unity engine (namespace UnityEngine), not the engine itself: no rendering, audio
// output or physics. It holds the scene's objects and runs the frame loop (Awake, Start, Update,
// coroutines, OnApplicationQuit) that the host program drives through Engine.Frame.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        [NonSerialized] internal bool destroyed;

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }

        public static T Instantiate<T>(T original) where T : Object { return Engine.Clone(original); }
        /// <summary>
        /// Destruction happens at once here, whereas Unity defers it to the end of the frame and
        /// calls OnDestroy, which this stub never calls.
        /// </summary>
        public static void Destroy(Object obj) { Engine.Destroy(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            Transform t = (target as GameObject ?? ((Component)target).gameObject).transform;
            while (t.parent != null) t = t.parent;
            t.gameObject.keep = true;
        }
        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.objects.Where(Engine.Active).SelectMany(go => go.components).OfType<T>().FirstOrDefault();
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool active = true, keep;
        public readonly Transform transform;

        /// <summary>
        /// Every object gets a RectTransform here, whereas Unity gives a plain Transform to objects
        /// created this way.
        /// </summary>
        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = (Transform)Attach(new RectTransform());
            Engine.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        /// <summary>
        /// Only the flag changes here, whereas Unity also calls OnEnable or OnDisable on the
        /// object's behaviours.
        /// </summary>
        public void SetActive(bool value) { active = value; }

        internal Component Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            return c;
        }
        public Component AddComponent(Type type)
        {
            Component c = Attach((Component)Activator.CreateInstance(type, true));
            // Awake runs at once even on an inactive object, whereas Unity defers Awake until the
            // object becomes active.
            Engine.Call(c, "Awake");
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        /// <summary>
        /// Inactive children are included here, whereas Unity's GetComponentsInChildren skips them
        /// unless includeInactive is passed.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool started;

        public static void print(object message) { Debug.Log(message); }
        public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }
        public void StartCoroutine(string methodName) { StartCoroutine((IEnumerator)Engine.Call(this, methodName)); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this); }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
            }
        }
        public IEnumerator GetEnumerator() { return children.GetEnumerator(); }
        public Vector3 position
        {
            // The world position is a plain sum of local positions up the chain, ignoring parent
            // rotation and scale, which Unity applies.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
        {
            float dx = target.x - current.x, dy = target.y - current.y;
            float dist = (float)Math.Sqrt(dx * dx + dy * dy);
            if (dist <= maxDistanceDelta || dist == 0) return target;
            return new Vector2(current.x + dx / dist * maxDistanceDelta, current.y + dy / dist * maxDistanceDelta);
        }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public static Quaternion identity { get { return new Quaternion { w = 1 }; } }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color yellow { get { return new Color(1, 0.92f, 0.016f); } }
        public static Color green { get { return new Color(0, 1, 0); } }
        public static bool operator ==(Color x, Color y)
        {
            return Math.Abs(x.r - y.r) < 1e-4 && Math.Abs(x.g - y.g) < 1e-4 && Math.Abs(x.b - y.b) < 1e-4 && Math.Abs(x.a - y.a) < 1e-4;
        }
        public static bool operator !=(Color x, Color y) { return !(x == y); }
        public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) { return random.Next(min, max); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        // Held for one frame by the host.
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static readonly HashSet<int> mouseButtons = new HashSet<int>();
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        /// <summary>
        /// GetKeyDown answers exactly like GetKey because the host holds keys for one frame,
        /// whereas Unity reports a key down only in the frame it was pressed.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return mouseButtons.Contains(button); }
    }

    public enum RuntimePlatform { LinuxPlayer }

    public static class Application
    {
        public static string loadedLevelName = string.Empty;
        /// <summary>
        /// Always LinuxPlayer in this stub, whereas Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static void Quit() { Engine.Quit(); }
        /// <summary>
        /// Only logs the address, whereas Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
        /// <summary>
        /// The index is ignored and loadedLevelName is never updated: the host's loadScene builds
        /// the next scene at the end of the current Frame.
        /// </summary>
        public static void LoadLevel(int index) { Engine.loadPending = true; }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// The machine name stands in here, unlike Unity's hardware-derived identifier.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    public class WWWForm
    {
        readonly StringBuilder body = new StringBuilder();
        public byte[] data { get { return Encoding.UTF8.GetBytes(body.ToString()); } }
        public void AddField(string fieldName, string value)
        {
            if (body.Length > 0) body.Append('&');
            body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? string.Empty));
        }
    }

    // A real HTTP POST of the form, run off the frame loop.
    public class WWW : IDisposable
    {
        volatile bool done;
        public string error;
        public string text = string.Empty;

        public WWW(string url, WWWForm form)
        {
            Interlocked.Increment(ref Engine.busy);
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                    request.Method = "POST";
                    request.Proxy = null;
                    request.ContentType = "application/x-www-form-urlencoded";
                    byte[] data = form.data;
                    using (Stream s = request.GetRequestStream()) s.Write(data, 0, data.Length);
                    using (WebResponse response = request.GetResponse())
                    using (StreamReader reader = new StreamReader(response.GetResponseStream())) text = reader.ReadToEnd();
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
                Engine.quietFrames = 0;
                done = true;
                Interlocked.Decrement(ref Engine.busy);
            });
        }

        public bool isDone { get { return done; } }
        public void Dispose() { }
    }

    // The host's side of the engine: the scene's objects and the frame loop.
    public static class Engine
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float wait;
            public int frame;
        }

        public static readonly List<GameObject> objects = new List<GameObject>();
        public static Action loadScene;
        public static bool quitting;
        internal static int busy;
        public static int quietFrames;
        internal static bool loadPending;
        static readonly List<Routine> routines = new List<Routine>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static int frameCount;

        // Nothing in flight, nothing waiting to be delivered, and nothing arrived for a few frames.
        public static bool Idle
        {
            get { return busy == 0 && posted.IsEmpty && quietFrames > 7; }
        }

        // Runs an action on the frame loop, as plug-ins deliver their callbacks.
        internal static void Post(Action action) { posted.Enqueue(action); }

        internal static bool Active(GameObject go)
        {
            return go.active && (go.transform.parent == null || Active(go.transform.parent.gameObject));
        }

        static List<MonoBehaviour> Behaviours()
        {
            return objects.Where(Active).SelectMany(go => go.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
        }

        internal static object Call(object target, string method)
        {
            string key = target.GetType().FullName + "." + method;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = target.GetType(); m == null && t != null; t = t.BaseType)
                    m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            if (m == null) return null;
            try { return m.Invoke(target, null); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); return null; }
        }

        public static void Frame(float deltaTime)
        {
            frameCount++;
            quietFrames++;
            Time.deltaTime = deltaTime;
            Action action;
            if (posted.TryDequeue(out action))
            {
                quietFrames = 0;
                try { action(); }
                catch (Exception e) { Debug.LogError(e); }
            }
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.started || b.destroyed) continue;
                b.started = true;
                IEnumerator routine = Call(b, "Start") as IEnumerator;
                if (routine != null) StartCoroutine(b, routine);
            }
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.started && !b.destroyed) Call(b, "Update");
            }
            foreach (Routine r in routines.ToArray())
            {
                if (r.owner == null) routines.Remove(r);
                else if (r.frame != frameCount && (r.wait -= deltaTime * Time.timeScale) <= 0) Step(r);
            }
            Input.keys.Clear();
            Input.mouseButtons.Clear();
            if (loadPending)
            {
                loadPending = false;
                foreach (GameObject go in objects.ToArray())
                    if (go.transform.parent == null && !go.keep) Destroy(go);
                loadScene();
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Step(r);
        }

        // A routine without its owner is not stepped again, as with a destroyed owner.
        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Routine r in routines) if (r.owner == owner) r.owner = null;
        }

        static void Step(Routine r)
        {
            r.frame = frameCount;
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e) { Debug.LogError(e); more = false; }
            // Only WaitForSeconds delays a routine here; any other yielded value,
            // WaitForEndOfFrame included, resumes it next frame, whereas Unity resumes after
            // WaitForEndOfFrame at the end of the same frame and runs a yielded coroutine to its
            // end first.
            WaitForSeconds w = more ? r.body.Current as WaitForSeconds : null;
            r.wait = w == null ? 0 : w.seconds;
            if (!more) routines.Remove(r);
        }

        public static void Quit()
        {
            if (quitting) return;
            quitting = true;
            foreach (MonoBehaviour b in Behaviours()) Call(b, "OnApplicationQuit");
        }

        // Destroys every object, the kept ones too, so that the next scene starts afresh.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) Destroy(go);
            routines.Clear();
            while (posted.TryDequeue(out _)) { }
            quitting = loadPending = false;
        }

        // Takes an object out of the scene, as a prefab asset that Instantiate copies.
        public static void MakePrefab(GameObject go)
        {
            objects.Remove(go);
            foreach (Transform child in go.transform.children) MakePrefab(child.gameObject);
        }

        // The scripts destroy whole objects only.
        internal static void Destroy(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = (GameObject)obj;
            go.transform.parent = null;
            foreach (Transform child in go.transform.children.ToArray()) Destroy(child.gameObject);
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
            objects.Remove(go);
        }

        // Copies the whole hierarchy; references that lead inside it are pointed at the copies.
        internal static T Clone<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (!(pair.Key is Component)) continue;
                for (Type t = pair.Key.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsNotSerialized && !f.IsInitOnly) f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
            }
            foreach (Component c in copy.GetComponentsInChildren<Component>()) Call(c, "Awake");
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.active = source.active;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Skip(1))
                map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, map).transform.parent = copy.transform;
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object obj = value as Object;
            Object found;
            if (obj is object && map.TryGetValue(obj, out found)) return found;
            Object[] array = value as Object[];
            if (array == null) return value;
            Array copy = (Array)array.Clone();
            for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array[i], map), i);
            return copy;
        }
    }
}
