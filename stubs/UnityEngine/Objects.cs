// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): only what the game's scripts, the start and the tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in the engine, a destroyed object compares equal to null.
        static bool Gone(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Gone(a) || Gone(b) ? Gone(a) && Gone(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Gone(o);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>A copy of the object, its components and children, in the scene at that position.
        /// A copied field that points into the original's hierarchy points to the copy's counterpart.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, null, position - original.transform.position, map);
            foreach (var c in map.Values.OfType<Component>())
                foreach (var f in Fields(c.GetType()))
                    if (f.GetValue(c) is Object o && map.TryGetValue(o, out var counterpart))
                        f.SetValue(c, counterpart);
            foreach (var c in map.Values.OfType<MonoBehaviour>())
                c.Call("Awake");
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent, Vector3 offset, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            copy.transform.parent = parent;
            copy.transform.position = original.transform.position + offset;
            copy.transform.localScale = original.transform.localScale;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var c in original.components)
            {
                var cc = (Component)Activator.CreateInstance(c.GetType());
                cc.gameObject = copy;
                foreach (var f in Fields(c.GetType()))
                    f.SetValue(cc, f.GetValue(c));
                if (cc is Behaviour b)
                    b.enabled = ((Behaviour)c).enabled;
                if (cc is UI.Button button)
                    button.onClick = new Events.UnityEvent(); // listeners added at run time are not copied
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in original.transform.children)
                Copy(child.gameObject, copy.transform, offset, map);
            return copy;
        }

        // The fields a scene sets on a component: those of its own classes, not the engine's bookkeeping.
        static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        /// <summary>The object and its children leave the scene at the end of the frame, or after the delay.</summary>
        public static void Destroy(GameObject obj, float t = 0) => PlayerLoop.Destroy(obj, t);

        public static void DontDestroyOnLoad(GameObject target) => target.kept = true;
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        /// <summary>A new object is in the scene; PlayerLoop.Prefab keeps one out of it.</summary>
        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            PlayerLoop.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool active { get => activeSelf; set => SetActive(value); }
        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            if (PlayerLoop.objects.Contains(this) && c is MonoBehaviour b)
                b.Call("Awake");
            return c;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            PlayerLoop.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        /// <summary>The object's own component first, then its active children's, depth first.</summary>
        public T GetComponentInChildren<T>() where T : Component
        {
            T found = GetComponent<T>();
            foreach (var child in transform.children)
                if (found == null && child.gameObject.activeSelf)
                    found = child.GetComponentInChildren<T>();
            return found;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get => _parent;
            set
            {
                _parent?.children.Remove(this);
                _parent = value;
                value?.children.Add(this);
            }
        }

        public Transform GetChild(int index) => children[index];
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>Calls the method by name, private ones too, after that much game time.</summary>
        public void Invoke(string methodName, float time) => PlayerLoop.Schedule(this, time, () => Call(methodName));

        public void StartCoroutine(IEnumerator routine) => PlayerLoop.StartCoroutine(this, routine);

        public static void print(object message) => Debug.Log(message);

        internal void Call(string method, params object[] args)
        {
            var m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null)
                PlayerLoop.Guard(() => m.Invoke(this, m.GetParameters().Length == 0 ? null : args));
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
}
