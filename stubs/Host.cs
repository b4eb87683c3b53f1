// Plain stand-in for the Unity engine, not Unity's code and not Unity API: the host's frame loop and
// the script life cycle (Awake, OnEnable, Start, Update, OnDisable, OnDestroy, found by name).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int frame;
        internal static double time;

        /// <summary>Each start of a sound: "clip (object)".</summary>
        public static readonly List<string> Sounds = new List<string>();
        /// <summary>Exceptions thrown by scripts; like Unity, the frame goes on.</summary>
        public static readonly List<string> Errors = new List<string>();

        /// <summary>Runs one frame: pending Starts, every Update, the coroutines, then the destroys.</summary>
        public static void RunFrame(double seconds)
        {
            frame++;
            time += seconds;
            Time.deltaTime = (float)seconds;
            foreach (MonoBehaviour b in Scripts().Where(b => !b.started).ToList())
                if (Live(b) && !b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            foreach (MonoBehaviour b in Scripts().Where(b => b.started).ToList())
                if (Live(b)) Call(b, "Update");
            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && c.Ready) Run(c.Step);
            coroutines.RemoveAll(c => c.done);
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (o.destroyed) continue;
                if (o is GameObject g) DestroyTree(g);
                else DestroyComponent((Component)o);
            }
            Keyboard.current.escapeKey.EndFrame();
            Mouse.current.leftButton.EndFrame();
            Mouse.current.rightButton.EndFrame();
        }

        /// <summary>Clears the whole scene, kept objects too, and the clock.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            Sounds.Clear();
            Errors.Clear();
            frame = 0;
            time = 0;
            Mouse.current.position.Set(Vector2.zero);
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }

        static IEnumerable<MonoBehaviour> Scripts() =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.enabled);

        static bool Live(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        static IEnumerable<GameObject> Tree(GameObject g) =>
            new[] { g }.Concat(g.transform.children.ToList().SelectMany(t => Tree(t.gameObject)));

        internal static void Activate(GameObject root) => ForActive(root, Wake);

        internal static void Deactivate(GameObject root) => ForActive(root, Disable);

        static void ForActive(GameObject root, Action<Component> action)
        {
            foreach (GameObject g in Tree(root).ToList())
                if (g.activeInHierarchy) g.components.ToList().ForEach(action);
        }

        internal static void Wake(Component c)
        {
            if (c.destroyed) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !c.destroyed) Call(c, "OnEnable");
        }

        static void Disable(Component c)
        {
            if (c is Behaviour b && b.enabled && b.awoken) Call(c, "OnDisable");
            (c as MonoBehaviour)?.StopAllCoroutines();
        }

        static void DestroyTree(GameObject root)
        {
            if (root.activeInHierarchy) Deactivate(root);
            root.transform.parent?.children.Remove(root.transform);
            foreach (GameObject g in Tree(root).ToList())
            {
                g.components.ToList().ForEach(c => DestroyComponent(c, false));
                g.destroyed = true;
                objects.Remove(g);
            }
        }

        static void DestroyComponent(Component c) => DestroyComponent(c, c.gameObject.activeInHierarchy);

        static void DestroyComponent(Component c, bool disable)
        {
            if (disable) Disable(c);
            if (c.awoken) Call(c, "OnDestroy");
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        internal static void Call(Component c, string name)
        {
            if (!methods.TryGetValue((c.GetType(), name), out MethodInfo m))
            {
                for (Type t = c.GetType(); m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(c.GetType(), name)] = m;
            }
            if (m != null) Run(() => m.Invoke(c, null));
        }

        static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException t ? t.InnerException : e;
                Errors.Add(inner.ToString());
                Console.Error.WriteLine(inner);
            }
        }

        internal static void Record(AudioClip clip, AudioSource source)
        {
            if (clip != null) Sounds.Add(clip.name + " (" + source.name + ")");
        }
    }
}
