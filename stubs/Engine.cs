// Stand-in for Unity's player loop, which can't run here: Engine runs one frame at a time for the
// host (Start, Update, tweens, coroutines, end of frame), calls the lifecycle methods by name as
// Unity does, fills a new component's serializable fields, and carries out Destroy and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each frame advances time by exactly this step in this stub, whereas Unity measures the
        /// real time between frames.
        /// </summary>
        public const float FrameTime = 1f / 60;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<UI.Graphic> dirtyGraphics = new List<UI.Graphic>();
        internal static string pendingScene;
        static bool inFrame;
        static int frame;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public object wait;
            public float resumeAt;
            public int frame;
        }

        /// <summary>The root objects, in the order they were made.</summary>
        public static IEnumerable<GameObject> Roots => objects.Where(o => o.transform.parent == null).ToList();

        public static void RunFrame()
        {
            inFrame = true;
            frame++;
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (Behaviour b in Behaviours())
                if (b.live && !b.started) { b.started = true; Call(b, "Start"); }
            foreach (Behaviour b in Behaviours())
                if (b.live && b.started) Call(b, "Update");
            LeanTween.update();
            Resume(r => r.wait == null && r.frame < frame || r.wait is WaitForSeconds && Time.time >= r.resumeAt - 1e-4f);

            foreach (UI.Graphic g in Take(dirtyGraphics))
                if (g.live) g.Rebuild();
            Resume(r => r.wait is WaitForEndOfFrame);
            foreach (Object o in Take(destroyQueue)) DestroyNow(o);
            Mouse.current.EndFrame();
            inFrame = false;

            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadScene(scene);
            }
        }

        // What was queued so far; what is queued meanwhile waits for the next frame.
        static List<T> Take<T>(List<T> queue)
        {
            List<T> taken = queue.ToList();
            queue.Clear();
            return taken;
        }

        /// <summary>Destroys every object, then builds the scene.</summary>
        internal static void LoadScene(string scene)
        {
            if (inFrame) { pendingScene = scene; return; }
            DestroyAll(objects.ToList());
            destroyQueue.Clear();
            LeanTween.reset();
            SceneManager.builders[scene]();
        }

        static List<Behaviour> Behaviours() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Behaviour>()).ToList();

        internal static IEnumerable<T> Find<T>(bool includeInactive) where T : Object =>
            objects.Where(o => includeInactive || o.activeInHierarchy)
                   .SelectMany(o => o.components.Cast<Object>().Prepend(o)).OfType<T>();

        // Awake once, when the object is first active, then OnEnable if the component is enabled.
        internal static void Wake(Behaviour b)
        {
            if (!b.awake)
            {
                b.awake = true;
                Call(b, "Awake");
            }
            Refresh(b);
        }

        internal static void Refresh(Behaviour b) => SetLive(b, b.enabled && !b.destroyed && b.gameObject.activeInHierarchy);

        static void SetLive(Behaviour b, bool live)
        {
            if (b.live == live) return;
            b.live = live;
            Call(b, live ? "OnEnable" : "OnDisable");
        }

        // Runs the lifecycle of an object whose activeInHierarchy changed, and of its children.
        internal static void Refresh(GameObject o)
        {
            bool active = o.activeInHierarchy;
            foreach (Behaviour b in o.components.OfType<Behaviour>().ToList())
            {
                if (o.activeInHierarchy != active) return;
                if (active) Wake(b); else Refresh(b);
            }
            if (!active) routines.RemoveAll(r => ReferenceEquals(r.owner.gameObject, o));
            foreach (Transform child in o.transform.children.ToList())
                if (child.gameObject.activeSelf && o.activeInHierarchy == active) Refresh(child.gameObject);
        }

        static void Call(Behaviour b, string name)
        {
            Type type = b.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(type, name)] = method;
            }
            method?.Invoke(b, null);
        }

        // Like Unity's loader: a null serialized field of a serializable type gets a fresh instance.
        internal static void FillSerializedFields(Component component)
        {
            for (Type t = component.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField));
                    bool fillable = typeof(UnityEventBase).IsAssignableFrom(ft)
                        || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)
                        || ft.IsClass && ft.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(ft) && ft != typeof(string) && !ft.IsArray;
                    if (serialized && fillable && f.GetValue(component) == null && ft.GetConstructor(Type.EmptyTypes) != null)
                        f.SetValue(component, Activator.CreateInstance(ft));
                }
        }

        internal static void QueueDestroy(Object o) => destroyQueue.Add(o);

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                go.transform.parent?.children.Remove(go.transform);
                DestroyAll(Tree(go).ToList());
            }
            else if (o is Component c)
            {
                if (c is Behaviour b)
                {
                    SetLive(b, false);
                    if (b.awake) Call(b, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                routines.RemoveAll(r => ReferenceEquals(r.owner, c));
            }
            else o.destroyed = true;
        }

        // Every object is switched off before any is destroyed, so OnDisable still finds the others.
        static void DestroyAll(List<GameObject> all)
        {
            List<Behaviour> behaviours = all.SelectMany(g => g.components.OfType<Behaviour>()).ToList();
            behaviours.ForEach(b => SetLive(b, false));
            foreach (Behaviour b in behaviours) if (b.awake) Call(b, "OnDestroy");
            foreach (GameObject g in all)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
                objects.Remove(g);
                routines.RemoveAll(r => ReferenceEquals(r.owner.gameObject, g));
            }
        }

        static IEnumerable<GameObject> Tree(GameObject o) =>
            o.transform.children.SelectMany(c => Tree(c.gameObject)).Prepend(o);

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            Step(routine);
            return new Coroutine();
        }

        static void Step(Routine r)
        {
            routines.Remove(r);
            if (!r.body.MoveNext()) return;
            r.wait = r.body.Current;
            r.frame = frame;
            if (r.wait is WaitForSeconds w) r.resumeAt = Time.time + w.seconds;
            routines.Add(r);
        }

        static void Resume(Func<Routine, bool> ready)
        {
            foreach (Routine r in routines.Where(ready).ToList())
                if (routines.Contains(r)) Step(r);
        }
    }

    public class YieldInstruction { }
    public class Coroutine : YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 in this stub, where Unity reports the current screen or window
        /// size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed) => rng = new System.Random(seed);
        /// <summary>
        /// Falls in [0, 1) in this stub, since NextDouble never returns 1, while Unity's
        /// Random.value can also return 1.
        /// </summary>
        public static float value => (float)rng.NextDouble();
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
        public static float Range(float min, float max) => min + value * (max - min);
    }

    public static class Debug
    {
        /// <summary>
        /// Printed to standard output in this stub, with warnings and errors marked only by a text
        /// prefix; Unity writes them to its Console and log with a log type.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        /// <summary>Stand-in only: the host registers how each scene is built.</summary>
        public static void Register(string scene, Action build) => builders[scene] = build;

        /// <summary>Destroys the scene's objects and builds the named one (at the end of a running frame).</summary>
        public static void LoadScene(string scene) => Engine.LoadScene(scene);
    }
}
