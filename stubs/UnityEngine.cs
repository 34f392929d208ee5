// Stand-in for the Unity engine (UnityEngine), the host that runs these scripts on a device. It is
// not rebuilt: it holds only the members the game calls, and EngineLoop, the frame pump through
// which the example and the tests play Unity's part (lifecycle calls, coroutines, input, time).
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

        static bool Alive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        // As in Unity, a destroyed object compares equal to null and is false.
        public static implicit operator bool(Object o) { return Alive(o); }
        public static bool operator ==(Object a, Object b) { return Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true; }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Takes effect at once, OnDisable and OnDestroy included; Unity defers destruction to the
        /// end of the current frame.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o is GameObject go)
                EngineLoop.DestroyObject(go);
            else if (o is Component c && Alive(c))
                EngineLoop.DestroyComponent(c);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return EngineLoop.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // Scenes are never unloaded by the stand-in, so every object already survives.
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public Transform transform { get; }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            EngineLoop.objects.Add(this);
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy)
                EngineLoop.ActiveChanged(this, !was);
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy)
                EngineLoop.Wake(behaviour);
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return EngineLoop.Tree(this).Where(go => includeInactive || go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray();
        }

        /// <summary>Calls the named method on every script of this object, as Unity does; inactive
        /// objects get nothing.</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!activeInHierarchy)
                return;

            bool received = false;
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                MethodInfo method = EngineLoop.FindMethod(behaviour.GetType(), methodName);
                if (method == null)
                    continue;
                received = true;
                EngineLoop.Invoke(method, behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
            }

            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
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

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                // Disabling a script also ends its coroutines here, through Sleep; in Unity only
                // deactivating or destroying its object stops them.
                if (this is MonoBehaviour behaviour && gameObject.activeInHierarchy)
                {
                    if (value)
                        EngineLoop.Wake(behaviour);
                    else
                        EngineLoop.Sleep(behaviour);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool live;
        internal bool started;

        /// <summary>
        /// Starts, and later resumes, even on an inactive object; Unity refuses there and logs an
        /// error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(this, routine);
            EngineLoop.coroutines.Add(coroutine);
            coroutine.Run();
            return coroutine;
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                bool was = gameObject.activeInHierarchy;
                if (parentTransform != null)
                    parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null)
                    value.children.Add(this);
                if (was != gameObject.activeInHierarchy)
                    EngineLoop.ActiveChanged(gameObject, !was);
            }
        }

        /// <summary>World position: the parent's position plus the local offset (the stand-in
        /// ignores parent rotation and scale).</summary>
        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public void Rotate(Vector3 axis, float angle)
        {
            rotation = rotation * Quaternion.AngleAxis(angle, axis);
        }

        /// <summary>Finds a child, active or not, by name or by a "a/b" path.</summary>
        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string part in path.Split('/'))
            {
                found = found.children.FirstOrDefault(child => child.gameObject.name == part);
                if (found == null)
                    return null;
            }
            return found;
        }
    }

    public class YieldInstruction
    {
        internal virtual bool keepWaiting { get { return false; } }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitFor;
        int waitFrame;
        float waitUntil;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal override bool keepWaiting { get { return !done; } }

        internal bool Ready
        {
            get
            {
                if (Time.frameCount <= waitFrame)
                    return false;
                if (waitFor is WaitForSeconds)
                    return Time.time >= waitUntil;
                if (waitFor is YieldInstruction instruction)
                    return !instruction.keepWaiting;
                return true;
            }
        }

        /// <summary>Runs to the next yield; a yielded IEnumerator runs nested until it ends.</summary>
        internal void Run()
        {
            while (!done)
            {
                if (!stack.Peek().MoveNext())
                {
                    stack.Pop();
                    done = stack.Count == 0;
                    continue;
                }

                object current = stack.Peek().Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }

                waitFor = current;
                waitFrame = Time.frameCount;
                if (current is WaitForSeconds wait)
                    waitUntil = Time.time + wait.seconds;
                return;
            }
        }
    }

    /// <summary>
    /// The frame pump: each Step is one frame (Start, FixedUpdate, Update, then coroutines and
    /// scene loads), with time advanced by the given step, never by the wall clock.
    /// </summary>
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static readonly List<Action> nextFrame = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void Step(float deltaTime = 1f / 45f)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();

            Action[] posted = nextFrame.ToArray();
            nextFrame.Clear();
            foreach (Action action in posted)
                action();

            MonoBehaviour[] behaviours = objects.Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<MonoBehaviour>()).Where(b => b.live).ToArray();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started && b.live))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            // FixedUpdate runs exactly once a frame here, before Update; Unity runs it once per
            // fixed time step, so zero or several times a frame.
            foreach (string message in new[] { "FixedUpdate", "Update" })
                foreach (MonoBehaviour behaviour in behaviours.Where(b => b.live))
                    Call(behaviour, message);

            foreach (Coroutine coroutine in coroutines.ToArray())
                if (!coroutine.done && coroutine.Ready)
                    coroutine.Run();
            coroutines.RemoveAll(c => c.done);

            foreach (AsyncOperation load in loads.ToArray())
                load.Advance();
            loads.RemoveAll(l => l.isDone);
        }

        /// <summary>Steps frames until the given simulated time has passed.</summary>
        public static void Run(float seconds, float deltaTime = 1f / 45f)
        {
            // Run(1) takes 45 steps at the default 1/45 s, and the half-step margin keeps float
            // rounding from adding a 46th.
            for (float passed = 0f; passed < seconds - deltaTime / 2f; passed += deltaTime)
                Step(deltaTime);
        }

        /// <summary>Destroys every object and puts the engine and its plug-in stand-ins back to a
        /// fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                DestroyObject(go);
            coroutines.Clear();
            loads.Clear();
            nextFrame.Clear();
            Time.Reset();
            Input.Reset();
            Application.Reset();
            UM_GameServiceManager.Reset();
        }

        internal static void Post(Action action)
        {
            nextFrame.Add(action);
        }

        internal static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToArray())
                foreach (GameObject go in Tree(child.gameObject))
                    yield return go;
        }

        internal static void ActiveChanged(GameObject root, bool nowActive)
        {
            foreach (GameObject go in Tree(root))
            {
                foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (nowActive && go.activeInHierarchy)
                        Wake(behaviour);
                    else if (!nowActive)
                        Sleep(behaviour);
                }
            }
        }

        internal static void Wake(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            if (behaviour.enabled && !behaviour.live && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.live = true;
                Call(behaviour, "OnEnable");
            }
        }

        internal static void Sleep(MonoBehaviour behaviour)
        {
            // Marked ended rather than removed, so a frame already running them skips them too.
            foreach (Coroutine coroutine in coroutines.Where(c => c.owner == behaviour))
                coroutine.done = true;
            if (!behaviour.live)
                return;
            behaviour.live = false;
            Call(behaviour, "OnDisable");
        }

        internal static void DestroyObject(GameObject go)
        {
            if (go.destroyed)
                return;
            foreach (GameObject node in Tree(go).Reverse())
            {
                foreach (Component component in node.components.ToArray())
                    DestroyComponent(component);
                node.destroyed = true;
                objects.Remove(node);
            }
            if (go.transform.parent != null)
                go.transform.parent.children.Remove(go.transform);
        }

        internal static void DestroyComponent(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                Sleep(behaviour);
                Call(behaviour, "OnDestroy");
            }
            component.destroyed = true;
            if (!(component is Transform))
                component.gameObject.components.Remove(component);
        }

        static void Call(MonoBehaviour behaviour, string message)
        {
            MethodInfo method = FindMethod(behaviour.GetType(), message);
            if (method != null && !behaviour.destroyed)
                Invoke(method, behaviour, null);
        }

        internal static void Invoke(MethodInfo method, object target, object[] args)
        {
            // Script exceptions escape Step unwrapped and stop the rest of the frame; Unity logs
            // them and goes on with the next script.
            object result = method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            if (result is IEnumerator routine)
                ((MonoBehaviour)target).StartCoroutine(routine);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found))
                return found;
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            methods[(type, name)] = found;
            return found;
        }
    }
}
