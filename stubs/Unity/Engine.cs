// Stand-in for the Unity engine: objects, components, their lifecycle and coroutines, and the
// player that runs the frames in simulated time. Only what the game scripts and the example call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) =>
            a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();

        // Clones the object's GameObject with its components and children; references among them
        // point at the copies.
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var copies = new Dictionary<Object, Object>();
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject copy = Copy(source, copies);
            copy.name = source.name + "(Clone)";
            copy.transform.SetParent(parent);
            foreach (Component c in copies.Values.OfType<Component>())
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = f.GetValue(c);
                        if (value is Object o && copies.TryGetValue(o, out Object found)) f.SetValue(c, found);
                        else if (value is Events.UnityEventBase) f.SetValue(c, Activator.CreateInstance(value.GetType()));
                    }
            foreach (MonoBehaviour b in copies.Values.OfType<MonoBehaviour>()) b.Call("Awake");
            return (T)copies[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(source.name);
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                // MemberwiseClone copies every field, private and unserialized ones too, whereas
                // Unity's Instantiate copies only serialized fields.
                var clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour b) b.started = false;
                copy.components.Add(clone);
                copies[c] = clone;
            }
            foreach (Transform child in source.transform.children)
                Copy(child.gameObject, copies).transform.SetParent(copy.transform);
            return copy;
        }

        /// <summary>
        /// Destruction takes effect at once in this stub; Unity delays it until the end of the
        /// current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) Destroy(child.gameObject);
                foreach (Component c in go.components) c.destroyed = true;
                go.transform.SetParent(null);
                EnginePlayer.objects.Remove(go);
            }
            else if (obj is Component c) c.gameObject.components.Remove(c);
            obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((target as GameObject) ?? ((Component)target).gameObject).kept = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            EnginePlayer.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        /// <summary>
        /// Only the flag changes here, so inactive objects still get Start, Update and coroutine
        /// steps each frame. Unity instead pauses their scripts, stops their coroutines and calls
        /// OnDisable and OnEnable.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        // Awake runs when the component is added.
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            (component as MonoBehaviour)?.Call("Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// This stub finds inactive objects too and never reads a name as a path, unlike Unity's
        /// Find, which returns only active objects and accepts paths with slashes.
        /// </summary>
        public static GameObject Find(string name) => EnginePlayer.objects.Find(o => o.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        // Engine work done for the component each frame.
        internal virtual void Step() { }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        float angle;

        public Transform parent { get; private set; }
        public int childCount => children.Count;

        // Only the z rotation is kept; it reads back in [0, 360).
        public Vector3 eulerAngles
        {
            get => new Vector3(0, 0, (angle % 360 + 360) % 360);
            set => angle = value.z;
        }

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        internal void Call(string method) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);

        // Runs the routine to its first yield at once; the player resumes it on later frames.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            coroutine.Step();
            if (!coroutine.done) EnginePlayer.routines.Add(coroutine);
            return coroutine;
        }

        public void Invoke(string methodName, float time) =>
            EnginePlayer.invokes.Add((this, methodName, EnginePlayer.time + time));
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Task task;
    }

    public class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        int frame;
        double until;
        AsyncOperation operation;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Step()
        {
            frame = EnginePlayer.frameCount;
            done = !routine.MoveNext();
            object yielded = done ? null : routine.Current;
            // A yielded Coroutine resumes on the next frame in this stub, whereas Unity waits for
            // that nested routine to finish.
            until = yielded is WaitForSeconds wait ? EnginePlayer.time + wait.seconds : 0;
            operation = yielded as AsyncOperation;
        }

        // A routine resumes on a later frame; one waiting on a request waits for its answer.
        internal bool Ready()
        {
            if (frame == EnginePlayer.frameCount) return false;
            // Waiting here blocks the whole player until the request ends, whereas Unity keeps
            // running frames until the operation is done.
            operation?.task.Wait();
            return EnginePlayer.time >= until - 1e-6;
        }
    }

    /// <summary>
    /// The host's side of the stand-in (not a Unity class): runs frames of Time.deltaTime and
    /// resets the player.
    /// </summary>
    public static class EnginePlayer
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static int frameCount;

        public static double time { get; private set; }

        public static void Run(float seconds)
        {
            for (int i = Math.Max(1, (int)Math.Round(seconds / Time.deltaTime)); i > 0; i--) Frame();
        }

        // Start before a component's first Update, then Update, engine steps, coroutines, invokes.
        public static void Frame()
        {
            time += Time.deltaTime;
            frameCount++;
            foreach (Component c in objects.ToArray().SelectMany(o => o.components.ToArray()))
            {
                if (c.destroyed) continue;
                if (c is MonoBehaviour b)
                {
                    if (!b.started) { b.started = true; b.Call("Start"); }
                    if (!b.destroyed) b.Call("Update");
                }
                c.Step();
            }
            foreach (Coroutine r in routines.ToArray())
            {
                if (r.owner.destroyed) routines.Remove(r);
                else if (r.Ready()) { r.Step(); if (r.done) routines.Remove(r); }
            }
            foreach (var i in invokes.ToArray())
            {
                if (time < i.at - 1e-6) continue;
                invokes.Remove(i);
                if (!i.owner.destroyed) i.owner.Call(i.method);
            }
        }

        // Destroys everything, kept objects too, for a new run.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) Object.Destroy(go);
            routines.Clear();
            invokes.Clear();
        }
    }
}
