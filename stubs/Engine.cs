// A plain stand-in for the Unity engine, not the engine itself: objects, components, the frame
// loop, coroutines and scene loading, with only the members the game's scripts call plus the few
// (Engine) that the example and the tests use to drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || IsNull(a) && IsNull(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Only GameObjects are destroyed here, at once. Unity also accepts a component and removes
        /// just that component, and it defers destruction to the end of the frame.
        /// </summary>
        public static void DestroyObject(Object obj)
        {
            if (obj is GameObject go) Engine.Destroy(go);
        }

        /// <summary>Keeps a root object, and all below it, through scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = (target as Component)?.gameObject ?? target as GameObject;
            if (go && Engine.sceneRoots.Remove(go)) Engine.persistentRoots.Add(go);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = Attach(new RectTransform());
            Engine.sceneRoots.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            // Activating calls only Awake in this stub. Unity also calls OnEnable, and OnDisable
            // on deactivation, which are never called here.
            if (value) Engine.Awaken(this);
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = Attach(new T());
            Engine.Awaken(this);
            return component;
        }

        T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        /// <summary>The first object of that name that is active in the hierarchy, else null.</summary>
        public static GameObject Find(string name) => Engine.ActiveObjects().FirstOrDefault(g => g.name == name);
    }

    public class Component : Object
    {
        internal bool awoken, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            Engine.Step(coroutine);
            return coroutine;
        }
    }

    public class Transform : Component
    {
        readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public int childCount => children.Count;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            if (parent != null) parent.children.Remove(this);
            else Engine.sceneRoots.Remove(gameObject);
            parent = newParent;
            if (parent != null) parent.children.Add(this);
            else Engine.sceneRoots.Add(gameObject);
        }

        internal IEnumerable<Transform> Children => children;
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int afterFrame, untilFrame;
    }

    public static class Time
    {
        /// <summary>
        /// Every frame counts as exactly 0.02 s, so Time.time and timeSinceLevelLoad follow the
        /// frame count, not the real clock as in Unity.
        /// </summary>
        public const float frameLength = 0.02f;
        public static float time => Engine.frame * frameLength;
        public static float deltaTime => frameLength;
        public static float timeSinceLevelLoad => (Engine.frame - Engine.levelLoadFrame) * frameLength;
    }

    public static class Application
    {
        /// <summary>
        /// This value is only stored; frames here run as fast as they are called, while Unity paces
        /// frames to it.
        /// </summary>
        public static int targetFrameRate = -1;
        public static string loadedLevelName => Engine.sceneName;
    }

    /// <summary>
    /// Drives the stand-in: the scenes in build order, the frame loop, pressed keys and a reset.
    /// </summary>
    public static class Engine
    {
        public static readonly List<(string name, Action build)> Scenes = new List<(string, Action)>();

        internal static readonly List<GameObject> sceneRoots = new List<GameObject>();
        internal static readonly List<GameObject> persistentRoots = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly Dictionary<(Type, string), MethodInfo> hooks = new Dictionary<(Type, string), MethodInfo>();
        internal static int frame, levelLoadFrame;
        internal static string sceneName = string.Empty;
        static int pendingScene = -1;
        static bool building;

        /// <summary>Scene roots first, then the persistent ones.</summary>
        public static IEnumerable<GameObject> Roots => sceneRoots.Concat(persistentRoots).ToList();

        /// <summary>Every object active in the hierarchy, depth first.</summary>
        internal static IEnumerable<GameObject> ActiveObjects() => Roots.SelectMany(Active);

        static IEnumerable<GameObject> Active(GameObject go) => go.activeSelf && !go.destroyed
            ? new[] { go }.Concat(go.transform.Children.ToList().SelectMany(t => Active(t.gameObject)))
            : Enumerable.Empty<GameObject>();

        /// <summary>Loads scene 0 and runs its first frame.</summary>
        public static void Boot()
        {
            Load(0);
            levelLoadFrame = frame;
            Frame();
        }

        /// <summary>Removes every object, coroutine, key and pending load, and sets the clock and frame cap back.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Roots) Destroy(go);
            coroutines.Clear();
            keys.Clear();
            frame = levelLoadFrame = 0;
            pendingScene = -1;
            sceneName = string.Empty;
            Application.targetFrameRate = -1;
        }

        public static void Press(KeyCode key) => keys.Add(key);
        internal static bool IsDown(KeyCode key) => keys.Contains(key);

        internal static void RequestLoad(int index)
        {
            if (index < 0 || index >= Scenes.Count) throw new ArgumentException("Scene " + index + " is not in the build.");
            pendingScene = index;
        }

        internal static void RequestLoad(string name) => RequestLoad(Scenes.FindIndex(s => s.name == name));

        /// <summary>One frame: Start, FixedUpdate, Update, then coroutines, then a requested scene load.</summary>
        public static void Frame()
        {
            // This stub runs FixedUpdate exactly once per frame and never calls LateUpdate. Unity
            // runs FixedUpdate zero or more times per frame on its fixed step and calls LateUpdate
            // after Update.
            Pass(null);
            Pass("FixedUpdate");
            Pass("Update");
            foreach (Coroutine c in coroutines.ToList())
            {
                // A coroutine is stopped here only when its owner is destroyed. Unity also stops a
                // coroutine when its GameObject is deactivated.
                if (c.owner.destroyed) { coroutines.Remove(c); continue; }
                if (frame > c.afterFrame && frame >= c.untilFrame)
                {
                    coroutines.Remove(c);
                    Step(c);
                }
            }
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                Load(index);
            }
            keys.Clear();
            frame++;
        }

        /// <summary>Runs frames for the given time, at least one.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / Time.frameLength));
            for (int i = 0; i < frames; i++) Frame();
        }

        static void Load(int index)
        {
            foreach (GameObject go in sceneRoots.ToList()) Destroy(go);
            coroutines.RemoveAll(c => c.owner.destroyed);
            sceneName = Scenes[index].name;
            levelLoadFrame = frame + 1;
            building = true;
            try { Scenes[index].build(); }
            finally { building = false; }
            foreach (GameObject go in sceneRoots.ToList()) Awaken(go);
        }

        internal static void Destroy(GameObject go)
        {
            if (go.transform.parent != null) go.transform.SetParent(null);
            sceneRoots.Remove(go);
            persistentRoots.Remove(go);
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.Children) MarkDestroyed(child.gameObject);
        }

        /// <summary>Calls Awake, once, on the components of the active objects from here down.</summary>
        internal static void Awaken(GameObject go)
        {
            if (building || !go.activeInHierarchy) return;
            foreach (GameObject g in Active(go).ToList())
            {
                foreach (Component c in g.components.ToList())
                {
                    if (c.awoken || g.destroyed || !g.activeInHierarchy) continue;
                    c.awoken = true;
                    Call(c, "Awake");
                }
            }
        }

        static void Pass(string method)
        {
            foreach (Behaviour b in ActiveObjects().SelectMany(g => g.components).OfType<Behaviour>().ToList())
            {
                if (!b.awoken || !b.enabled || !b.gameObject.activeInHierarchy || b.destroyed) continue;
                if (!b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
                if (method != null && b.gameObject.activeInHierarchy && !b.destroyed) Call(b, method);
            }
        }

        static void Call(Component c, string method)
        {
            Type type = c.GetType();
            if (!hooks.TryGetValue((type, method), out MethodInfo info))
            {
                for (Type t = type; t != null && info == null; t = t.BaseType)
                    info = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                hooks[(type, method)] = info;
            }
            if (info == null) return;
            try { info.Invoke(c, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) return;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return;
            }
            c.afterFrame = frame;
            c.untilFrame = c.routine.Current is WaitForSeconds wait ? frame + (int)Math.Ceiling(wait.seconds / Time.frameLength - 1e-3) : 0;
            coroutines.Add(c);
        }
    }
}
