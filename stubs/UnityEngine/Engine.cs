// Stand-in for Unity's player loop, written for the scripts in src/; not Unity's code.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The frame loop that Unity's player runs; here a host calls Frame().
    /// </summary>
    public static class Engine
    {
        public const float step = 0.02f;
        internal static List<GameObject> scene = new List<GameObject>();
        internal static List<Routine> coroutines = new List<Routine>();
        internal static List<(Object obj, float at)> doomed = new List<(Object, float)>();

        /// <summary>
        /// Set by the host: reports the step's contacts right after the bodies move.
        /// </summary>
        public static System.Action reportContacts;

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public float at;
        }

        /// <summary>
        /// One frame: Update, the coroutines that are due, then one fixed step unless time is
        /// stopped, then the objects destroyed in it go.
        /// </summary>
        public static void Frame()
        {
            Time.time += Time.deltaTime;
            Tick("Update");
            foreach (Routine r in coroutines.ToArray())
                if (coroutines.Contains(r) && Time.time >= r.at) Advance(r);
            if (Time.timeScale != 0)
            {
                Tick("FixedUpdate");
                foreach (GameObject g in scene.ToArray())
                    if (g.activeInHierarchy) g.GetComponent<Rigidbody>()?.Step(step);
                reportContacts?.Invoke();
            }
            Time.realtimeSinceStartup += step;
            foreach (var d in doomed.ToArray())
                if (d.at <= Time.time) { doomed.Remove(d); Remove(d.obj); }
            Input.EndFrame();
        }

        // Behaviours in the order their objects were made; Start comes just before the first call.
        static void Tick(string method)
        {
            var live = scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour b in live)
            {
                if (!b.enabled || b.destroyed || !b.gameObject.activeInHierarchy) continue;
                if (!b.started) { b.started = true; Send(b, "Start"); }
                Send(b, method);
            }
        }

        internal static void Send(Component c, string method, params object[] args)
        {
            MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null && m.GetParameters().Length == args.Length)
                m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        internal static void Run(Routine r)
        {
            coroutines.Add(r);
            Advance(r);
        }

        static void Advance(Routine r)
        {
            if (!r.routine.MoveNext()) { coroutines.Remove(r); return; }
            r.at = Time.time + (r.routine.Current is WaitForSeconds w ? w.seconds : 0);
        }

        static void Remove(Object o)
        {
            if (o.destroyed) return;
            o.destroyed = true;
            if (o is Component c) c.gameObject.components.Remove(c);
            if (!(o is GameObject g)) return;
            scene.Remove(g);
            g.transform.SetParent(null);
            foreach (Transform t in g.transform.children.ToArray()) Remove(t.gameObject);
            foreach (Component k in g.components) k.destroyed = true;
            coroutines.RemoveAll(r => r.owner.destroyed);
        }

        // A scene load: every object of the scene goes at once.
        internal static void Clear()
        {
            foreach (GameObject g in scene)
            {
                g.destroyed = true;
                foreach (Component k in g.components) k.destroyed = true;
            }
            scene.Clear();
            coroutines.Clear();
            doomed.Clear();
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime => Engine.step * timeScale;
        public static float realtimeSinceStartup { get; internal set; }
        internal static float time;
    }
}
