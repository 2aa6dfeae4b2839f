// Stand-in for the Unity engine's player loop and scene loading (with Application and Time): the
// start and the tests drive the frames here, as the engine does on a phone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(MonoBehaviour owner, float due, Action act)> timers = new List<(MonoBehaviour, float, Action)>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, float wake)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
        static readonly List<(GameObject obj, float due)> doomed = new List<(GameObject, float)>();
        static List<Action> nextFrame = new List<Action>();
        static string pendingScene;

        /// <summary>The builder of each scene, by the name Application.LoadLevel takes.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static string Scene { get; private set; }
        /// <summary>The errors that scripts threw, as logged.</summary>
        public static readonly List<string> Errors = new List<string>();
        /// <summary>Every object in the scene, active or not, in the order it came.</summary>
        public static IEnumerable<GameObject> Objects => objects;

        /// <summary>Keeps an object and its children out of the scene: it is only copied.</summary>
        public static GameObject Prefab(GameObject obj)
        {
            objects.Remove(obj);
            foreach (var child in obj.transform.children)
                Prefab(child.gameObject);
            return obj;
        }

        /// <summary>Removes every object, kept ones too, and all that was scheduled.</summary>
        public static void Reset()
        {
            foreach (var o in objects.ToList())
                Kill(o);
            timers.Clear();
            routines.Clear();
            doomed.Clear();
            nextFrame.Clear();
            pendingScene = null;
        }

        public static void Run(float seconds)
        {
            for (float end = Time.time + seconds; Time.time < end - Time.deltaTime / 2;)
                Frame();
        }

        /// <summary>One frame: Start, Update, due Invokes and coroutines, LateUpdate, then destroys and
        /// a scene load. True when it loaded a scene, whose objects start in the next frame.</summary>
        public static bool Frame()
        {
            Time.time += Time.deltaTime;
            var later = nextFrame;
            nextFrame = new List<Action>();
            later.ForEach(Guard);
            var scripts = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => b.enabled).ToList();
            foreach (var b in scripts.Where(b => !b.started))
            {
                b.started = true;
                b.Call("Start");
            }
            foreach (var b in scripts.Where(Live))
                b.Call("Update");
            foreach (var t in timers.Where(t => t.due <= Time.time).OrderBy(t => t.due).ToList())
            {
                timers.Remove(t);
                if (t.owner)
                    t.act();
            }
            foreach (var r in routines.ToList())
                if (!Live(r.owner))
                    routines.Remove(r);
                else if (r.wake <= Time.time)
                    Step(r.owner, r.routine);
            foreach (var b in scripts.Where(Live))
                b.Call("LateUpdate");
            foreach (var d in doomed.Where(d => d.due <= Time.time).ToList())
            {
                doomed.Remove(d);
                Kill(d.obj);
            }
            bool loaded = false;
            if (pendingScene != null)
            {
                foreach (var o in objects.Where(o => !Root(o).kept).ToList())
                    Kill(o);
                Scene = pendingScene;
                pendingScene = null;
                Scenes[Scene]();
                loaded = true;
            }
            Input.Clear();
            return loaded;
        }

        /// <summary>A touch of two objects: each one's scripts get OnTriggerEnter2D where either
        /// collider is a trigger, else OnCollisionEnter2D, with the other object.</summary>
        public static void Touch(GameObject a, GameObject b)
        {
            bool trigger = a.GetComponent<Collider2D>()?.isTrigger == true || b.GetComponent<Collider2D>()?.isTrigger == true;
            foreach (var (to, other) in new[] { (a, b), (b, a) })
                foreach (var script in to.components.OfType<MonoBehaviour>().ToList())
                    if (trigger)
                        script.Call("OnTriggerEnter2D", other.GetComponent<Collider2D>());
                    else
                        script.Call("OnCollisionEnter2D", new Collision2D(other));
        }

        static bool Live(MonoBehaviour b) => b && b.enabled && b.gameObject.activeInHierarchy;

        static GameObject Root(GameObject o) => o.transform.parent == null ? o : Root(o.transform.parent.gameObject);

        static void Kill(GameObject o)
        {
            o.destroyed = true;
            o.components.ForEach(c => c.destroyed = true);
            objects.Remove(o);
            foreach (var child in o.transform.children.ToList())
                Kill(child.gameObject);
        }

        internal static void Load(string scene) => pendingScene = scene;

        internal static void Destroy(GameObject obj, float t) => doomed.Add((obj, Time.time + t));

        internal static void Schedule(MonoBehaviour owner, float delay, Action act) => timers.Add((owner, Time.time + delay, act));

        internal static void NextFrame(Action act) => nextFrame.Add(act);

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            routines.Add((owner, routine, Time.time));
            Step(owner, routine);
        }

        static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            bool more = false;
            Guard(() => more = routine.MoveNext());
            int i = routines.FindIndex(r => r.routine == routine);
            if (!more)
                routines.RemoveAt(i);
            else
                routines[i] = (owner, routine, Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0));
        }

        /// <summary>As in the engine, an exception thrown by a script is logged and the frame goes on.</summary>
        public static void Guard(Action act)
        {
            try
            {
                act();
            }
            catch (Exception e)
            {
                var inner = e is TargetInvocationException t ? t.InnerException : e;
                string error = inner.GetType().Name + ": " + inner.Message + " " + inner.StackTrace?.Split('\n')[0].Trim();
                Errors.Add(error);
                Debug.Log("Error: " + error);
            }
        }
    }

    public static class Application
    {
        /// <summary>Set by the start, as the device would report it.</summary>
        public static RuntimePlatform platform { get; set; }

        /// <summary>At the end of the frame every object not kept by DontDestroyOnLoad goes and the
        /// named scene is built by its registered builder.</summary>
        public static void LoadLevel(string name) => PlayerLoop.Load(name);
    }

    public enum RuntimePlatform { Android, IPhonePlayer, OSXPlayer, WindowsEditor }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime => 0.02f;
    }
}
