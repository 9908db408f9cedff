// Stand-in for the Unity engine (UnityEngine): objects, components, the frame loop, time, input and screen.
// It is not Unity; it runs the scripts as the engine would, with only the members the scripts and the example call.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        public bool destroyed;

        public static GameObject Instantiate(GameObject original, Transform parent = null)
        {
            var copies = new Dictionary<object, object>();
            GameObject copy = original.Copy(copies);
            copy.name = original.name + "(Clone)";
            foreach (Component c in copies.Values.OfType<Component>())
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && copies.TryGetValue(o, out object mapped))
                            f.SetValue(c, mapped);
            copy.transform.parent = parent;
            foreach (MonoBehaviour b in copies.Values.OfType<MonoBehaviour>())
                Engine.Add(b);
            return copy;
        }

        /// <summary>
        /// For a component this stub only sets the destroyed flag, unlike Unity, which removes the
        /// component from its GameObject; OnDestroy is never called here.
        /// </summary>
        public static void Destroy(Object obj, float t = 0) => Engine.destroys.Add((obj, Time.time + t));

        internal object Clone() => MemberwiseClone();
    }

    public class GameObject : Object
    {
        public Transform transform;
        internal List<Component> components = new List<Component>();
        public bool activeSelf = true, prefab;

        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, bool prefab)
        {
            this.name = name;
            this.prefab = prefab;
            AddComponent<Transform>();
            if (!prefab) Engine.objects.Add(this);
        }

        private GameObject() { }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only the flag changes here, whereas Unity also calls OnEnable or OnDisable on the
        /// object's scripts.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public IEnumerable<Component> Components => components;

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this, name = name };
            if (c is Transform t)
            {
                components.Remove(transform);
                transform = t;
            }
            components.Add(c);
            if (c is MonoBehaviour b && !prefab) Engine.Add(b);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal GameObject Copy(Dictionary<object, object> copies)
        {
            var copy = new GameObject { name = name, activeSelf = activeSelf };
            copies[this] = copy;
            Engine.objects.Add(copy);
            foreach (Component c in components)
            {
                var cc = (Component)c.Clone();
                copies[c] = cc;
                copy.components.Add(cc);
            }
            copy.transform = (Transform)copies[transform];
            copy.transform.children = new List<Transform>();
            foreach (Transform child in transform.children)
                child.gameObject.Copy(copies).transform.parent = copy.transform;
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        internal void Call(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);

        public void StartCoroutine(IEnumerator routine)
        {
            // The yielded value is ignored, so every routine resumes once a frame, unlike Unity,
            // which waits for WaitForSeconds and similar instructions.
            if (Engine.Run(() => routine.MoveNext())) Engine.coroutines.Add((this, routine));
        }
    }

    public class Transform : Component
    {
        private Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition, localScale = Vector3.one;
        public Quaternion rotation = Quaternion.Euler(0, 0, 0);

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }
        public IEnumerable<Transform> Children => children;
        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 position
        {
            // Parent rotation is ignored here, unlike Unity, where a rotated parent also turns the
            // child's world position.
            get => parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition);
            set
            {
                Vector3 s = parent == null ? Vector3.one : parent.lossyScale, p = parent == null ? default : parent.position;
                localPosition = new Vector3((value.x - p.x) / s.x, (value.y - p.y) / s.y, (value.z - p.z) / s.z);
            }
        }
    }

    /// <summary>A UI object's transform: positions in screen pixels; rect is sizeDelta about the pivot at its centre.</summary>
    public class RectTransform : Transform
    {
        public Vector2 anchorMin, anchorMax = Vector2.one, sizeDelta = new Vector2(100, 100);
        public Rect rect => new Rect(sizeDelta / -2, sizeDelta);
        public override string ToString() => (sizeDelta.x == 100 && sizeDelta.y == 100 ? "" : $"at {(Vector2)position} size {sizeDelta}")
            + (anchorMin.x == 0 && anchorMax.x == 1 ? "" : $" anchors {anchorMin}-{anchorMax}");
    }

    /// <summary>An orthographic camera: the screen's centre is its position, Screen.height pixels span 2 x orthographicSize.</summary>
    public class Camera : Component
    {
        /// <summary>
        /// Takes the first object with any Camera, unlike Unity, which returns the first enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.objects.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
        public float orthographicSize = 5;
        public Color backgroundColor;

        private float PixelsPerUnit => Screen.height / (2 * orthographicSize);
        public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + new Vector3((p.x - Screen.width / 2f) / PixelsPerUnit, (p.y - Screen.height / 2f) / PixelsPerUnit, p.z);
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 d = w - transform.position;
            return new Vector3(d.x * PixelsPerUnit + Screen.width / 2f, d.y * PixelsPerUnit + Screen.height / 2f, d.z);
        }
        public override string ToString() => $"camera at {(Vector2)transform.position} size {orthographicSize:0.###}";
    }

    public class WaitForEndOfFrame { }

    public enum KeyCode { Space }

    public static class Time
    {
        public static float deltaTime, time;
    }

    public static class Screen
    {
        public static int width = 640, height = 360;
    }

    /// <summary>Set by the host before a frame; the one-frame parts are cleared at the end of it.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static readonly HashSet<int> held = new HashSet<int>(), pressed = new HashSet<int>();
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static float scroll;

        public static bool GetMouseButton(int button) => held.Contains(button);
        public static bool GetMouseButtonDown(int button) => pressed.Contains(button);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static float GetAxis(string axis) => axis == "Mouse ScrollWheel" ? scroll : 0;
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();
        /// <summary>
        /// Never returns max, unlike Unity's float Range, whose upper end is inclusive.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Debug
    {
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    /// <summary>The host's side: the scene's objects and one call a frame.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
        internal static readonly List<(Object obj, float time)> destroys = new List<(Object, float)>();
        private static MainThread mainThread = new MainThread();

        public static IEnumerable<GameObject> Objects => objects;

        /// <summary>Loading a scene starts from an empty one.</summary>
        public static void Reset()
        {
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroys.Clear();
            LeanTween.tweens.Clear();
            Input.held.Clear();
            Time.time = Time.deltaTime = 0;
            // A new context, so that a render of the scene before cannot resume into this one.
            SynchronizationContext.SetSynchronizationContext(mainThread = new MainThread());
        }

        internal static void Add(MonoBehaviour b)
        {
            behaviours.Add(b);
            Run(() => b.Call("Awake"));
        }

        internal static bool Run(Func<bool> step)
        {
            try { return step(); }
            catch (Exception e)
            {
                Console.WriteLine((e as TargetInvocationException)?.InnerException ?? e);
                return false;
            }
        }

        private static bool Run(Action step) => Run(() => { step(); return true; });

        public static void Frame(float deltaTime)
        {
            SynchronizationContext.SetSynchronizationContext(mainThread);
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            var routines = coroutines.ToList();
            var live = behaviours.Where(b => !b.gameObject.destroyed && b.gameObject.activeInHierarchy).ToList();
            foreach (MonoBehaviour b in live.Where(b => !b.started))
            {
                b.started = true;
                Run(() => b.Call("Start"));
            }
            foreach (MonoBehaviour b in live)
                Run(() => b.Call("Update"));
            // A routine stops here only when its object is destroyed, whereas Unity also stops
            // coroutines when the object is deactivated.
            foreach (var c in routines)
                if (c.owner.gameObject.destroyed || !Run(() => c.routine.MoveNext()))
                    coroutines.Remove(c);
            Run(LeanTween.Step);
            while (mainThread.posted.TryDequeue(out var work))
                Run(() => work.callback(work.state));
            foreach (var d in destroys.Where(d => d.time <= Time.time).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
            Input.pressed.Clear();
            Input.keysDown.Clear();
            Input.scroll = 0;
        }

        private static void DestroyNow(Object o)
        {
            o.destroyed = true;
            if (!(o is GameObject obj)) return;
            objects.Remove(obj);
            behaviours.RemoveAll(b => b.gameObject == obj);
            obj.transform.parent = null;
            foreach (Transform child in obj.transform.children.ToList())
                DestroyNow(child.gameObject);
        }

        /// <summary>The main thread's context: what is posted to it runs in the next frame, as in Unity.</summary>
        private class MainThread : SynchronizationContext
        {
            internal readonly ConcurrentQueue<(SendOrPostCallback callback, object state)> posted = new ConcurrentQueue<(SendOrPostCallback, object)>();
            public override void Post(SendOrPostCallback d, object state) => posted.Enqueue((d, state));
        }
    }
}
