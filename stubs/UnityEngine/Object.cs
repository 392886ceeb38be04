// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour and
// ScriptableObject, with Unity's fake null, Instantiate, Destroy and the component life cycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Gives the name alone, unlike Unity, which appends the object's type in parentheses.
        /// </summary>
        public override string ToString() => name;

        /// <summary>Removed at the end of the frame.</summary>
        public static void Destroy(Object obj) => Destroy(obj, 0f);

        /// <summary>Removed once the seconds have passed, at the end of that frame.</summary>
        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj)) Engine.ScheduleDestroy(obj, t);
        }

        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Engine.Clone(original, position, rotation);
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// The instance is made with new only, so no Awake or OnEnable runs, unlike Unity, which
        /// calls them when it creates a ScriptableObject.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool sceneMember;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        /// <summary>A new object is active and in the scene, as in Unity.</summary>
        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            sceneMember = inScene;
            components.Add(new Transform { gameObjectRef = this });
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfFlag;

        internal bool InScene => transform.root.gameObject.sceneMember;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfFlag) return false;
                return !destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            activeSelfFlag = value;
            Engine.Refresh(this);
        }

        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            Attach(c);
            Engine.Refresh(this);
            return c;
        }

        internal void Attach(Component c)
        {
            c.gameObjectRef = this;
            components.Add(c);
        }

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();

        /// <summary>Searches this object and its active children, depth first.</summary>
        public T GetComponentInChildren<T>()
        {
            foreach (var g in transform.Subtree())
            {
                if (g != this && !g.activeInHierarchy) continue;
                var c = g.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null);

        /// <summary>
        /// A method name that no component has is passed over silently, unlike Unity, whose default
        /// options log an error when a message has no receiver.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
                b.Call(methodName, value);
        }

        public void SendMessageUpwards(string methodName) => SendMessageUpwards(methodName, null);

        public void SendMessageUpwards(string methodName, object value)
        {
            for (Transform t = transform; t != null; t = t.parent)
                t.gameObject.SendMessage(methodName, value);
        }

        /// <summary>
        /// The name is compared whole, so a slash is not read as a path through the hierarchy,
        /// unlike Unity, which reads it as one.
        /// </summary>
        public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.name == name);

        /// <summary>
        /// A tag that is not defined gives an empty array here, and null from the single-object
        /// finders below, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live().Where(g => g.tag == tag).ToArray();

        public static GameObject FindGameObjectWithTag(string tag) => Engine.Live().FirstOrDefault(g => g.tag == tag);

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
    }

    public class Component : Object
    {
        internal GameObject gameObjectRef;
        public GameObject gameObject => gameObjectRef;
        public Transform transform => gameObjectRef.transform;
        public string tag { get => gameObjectRef.tag; set => gameObjectRef.tag = value; }
        public override string name { get => gameObjectRef.name; set => gameObjectRef.name = value; }
        public T GetComponent<T>() => gameObjectRef.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObjectRef.GetComponentInChildren<T>();
        public bool CompareTag(string t) => gameObjectRef.CompareTag(t);
    }

    public class Behaviour : Component
    {
        bool enabledFlag = true;

        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (gameObjectRef != null) Engine.Refresh(gameObjectRef);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Calls the named method, private ones too, as Unity's messages do; false when there is none.</summary>
        internal bool Call(string method, object arg = null)
        {
            if (!methods.TryGetValue((GetType(), method), out var m))
            {
                for (Type t = GetType(); m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= 1);
                methods[(GetType(), method)] = m;
            }
            if (m == null) return false;
            var result = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { arg } : null);
            if (result is IEnumerator routine) StartCoroutine(routine);
            return true;
        }

        /// <summary>Calls the named method after the seconds of game time.</summary>
        public void Invoke(string methodName, float time) =>
            Engine.Schedule(this, Time.time + time, () => Call(methodName), false);

        public Coroutine StartCoroutine(string methodName)
        {
            var m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Engine.Step(this, routine);
            return new Coroutine();
        }
    }

    public sealed class Coroutine { }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
