// Stand-in for the Unity engine: the player loop (Awake, OnEnable, Start, FixedUpdate, Update,
// Invoke, coroutines, Destroy), Instantiate's copy, and Host, the stand-in's own side that runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        static List<(Object owner, float at, Action run, bool coroutine)> timers = new List<(Object, float, Action, bool)>();
        static List<(Object obj, float at)> doomed = new List<(Object, float)>();
        internal static float fixedAccumulator;

        internal static IEnumerable<GameObject> Live() => objects.Where(g => !g.destroyed && g.activeInHierarchy && g.InScene).ToList();

        internal static void Reset()
        {
            foreach (var g in objects.ToList()) Kill(g);
            objects = new List<GameObject>();
            timers.Clear();
            doomed.Clear();
            fixedAccumulator = 0f;
        }

        /// <summary>
        /// Brings the object's subtree in line with its state: Awake once a component's object is
        /// active in the scene, then OnEnable or OnDisable as the component goes live or stops.
        /// </summary>
        internal static void Refresh(GameObject root)
        {
            bool inScene = root.InScene;
            foreach (var g in root.transform.Subtree().ToList())
                foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (inScene && g.activeInHierarchy && !b.awoken && !b.destroyed)
                    {
                        b.awoken = true;
                        b.Call("Awake");
                    }
                    bool live = inScene && g.activeInHierarchy && b.enabled && b.awoken && !b.destroyed;
                    if (live == b.live) continue;
                    b.live = live;
                    b.Call(live ? "OnEnable" : "OnDisable");
                }
        }

        internal static void Schedule(Object owner, float at, Action run, bool coroutine) => timers.Add((owner, at, run, coroutine));

        internal static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner.destroyed || !owner.gameObject.activeInHierarchy || !routine.MoveNext()) return;
            float wait = routine.Current is WaitForSeconds w ? w.seconds : 0f;
            Schedule(owner, Time.time + wait, () => Step(owner, routine), true);
        }

        internal static void ScheduleDestroy(Object obj, float t) => doomed.Add((obj, Time.time + t));

        static IEnumerable<MonoBehaviour> Running() =>
            Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.live && !b.destroyed).ToList();

        internal static void Frame(float dt)
        {
            foreach (var b in Running())
                if (!b.started && b.live)
                {
                    b.started = true;
                    b.Call("Start");
                }

            Time.deltaTime = Time.fixedDeltaTime;
            fixedAccumulator += dt * Time.timeScale;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                foreach (var b in Running())
                    if (b.started && b.live) b.Call("FixedUpdate");
            }

            Time.deltaTime = dt * Time.timeScale;
            Time.smoothDeltaTime = Time.deltaTime;
            Time.time += Time.deltaTime;
            foreach (var b in Running())
                if (b.started && b.live) b.Call("Update");

            // Invokes and coroutines whose time has come, in the order they were due.
            while (true)
            {
                var due = timers.Where(t => t.at <= Time.time + 1e-5f).OrderBy(t => t.at).FirstOrDefault();
                if (due.run == null) break;
                timers.Remove(due);
                if (due.owner.destroyed) continue;
                if (due.coroutine && due.owner is Component c && !c.gameObject.activeInHierarchy) continue;
                due.run();
            }

            foreach (var b in Running())
                if (b.started && b.live) b.Call("LateUpdate");

            foreach (var d in doomed.Where(d => d.at <= Time.time + 1e-5f).ToList())
            {
                doomed.Remove(d);
                Kill(d.obj);
            }
            Time.frameCount++;
        }

        static void Kill(Object obj)
        {
            if (obj is GameObject g)
            {
                foreach (var o in g.transform.Subtree().ToList())
                {
                    o.destroyed = true;
                    foreach (var c in o.components) c.destroyed = true;
                    objects.Remove(o);
                }
                g.transform.parent?.children.Remove(g.transform);
            }
            else if (obj != null) obj.destroyed = true;
        }

        /// <summary>
        /// Copies the whole hierarchy with every component and its field values; references into the
        /// copied hierarchy point to the copies. The copy is named original's name + "(Clone)".
        /// </summary>
        internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject) return (T)CopyObject(original, new Dictionary<object, object>());
            GameObject source = original is Component comp ? comp.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            foreach (var pair in map.ToList())
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields(pair.Key, pair.Value, map);
            Refresh(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var g = new GameObject(source.name, true) { tag = source.tag, layer = source.layer };
            g.activeSelfFlag = source.activeSelfFlag;
            map[source] = g;
            map[source.transform] = g.transform;
            if (parent != null)
            {
                g.transform.SetParent(parent);
                g.transform.localPosition = source.transform.localPosition;
                g.transform.localRotation = source.transform.localRotation;
            }
            else
            {
                g.transform.position = source.transform.position;
                g.transform.rotation = source.transform.rotation;
            }
            foreach (var c in source.components.Skip(1))
            {
                if (c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)nc).enabled = b.enabled;
                g.Attach(nc);
                map[c] = nc;
            }
            foreach (var child in source.transform.children)
                if (!child.gameObject.destroyed) CopyTree(child.gameObject, g.transform, map);
            return g;
        }

        static object CopyObject(object source, Dictionary<object, object> map)
        {
            var copy = Activator.CreateInstance(source.GetType(), true);
            CopyFields(source, copy, map);
            return copy;
        }

        static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly;
                    if (serialized) f.SetValue(target, Remap(f.GetValue(source), map));
                }
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (map.TryGetValue(value, out var mapped)) return mapped;
            if (value is Array a)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }

    /// <summary>
    /// The stand-in's own host side, not Unity API: runs frames, presses keys, sets axes, holds
    /// prefabs, and reads what the scripts asked of the engine.
    /// </summary>
    public static class Host
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly List<KeyCode> pressedNext = new List<KeyCode>();

        /// <summary>Where Application.persistentDataPath points; a setting may point it elsewhere.</summary>
        public static string PersistentDataPath = Environment.GetEnvironmentVariable("UNITY_STANDIN_DATA")
            ?? Path.Combine(Path.GetTempPath(), "unity-standin-" + Environment.ProcessId);

        /// <summary>Debug.Log prints only while this is on.</summary>
        public static bool LogToConsole = Environment.GetEnvironmentVariable("UNITY_STANDIN_LOG") == "1";

        /// <summary>Every scene asked for with SceneManager.LoadScene, in order.</summary>
        public static readonly List<string> LoadedScenes = new List<string>();
        public static string LoadedScene => LoadedScenes.LastOrDefault();
        public static bool QuitAsked;
        /// <summary>The scene the host is running, which SceneManager reports.</summary>
        public static string ActiveScene = "";
        public static string OpenedURL;

        /// <summary>Starts afresh: no objects, empty PlayerPrefs, no saved files, time 0.</summary>
        public static void Reset()
        {
            NewScene();
            PlayerPrefs.DeleteAll();
            if (Directory.Exists(PersistentDataPath)) Directory.Delete(PersistentDataPath, true);
            Directory.CreateDirectory(PersistentDataPath);
            Time.time = 0f;
            Time.deltaTime = Time.smoothDeltaTime = 0f;
            Time.timeScale = 1f;
            Time.frameCount = 0;
            LoadedScenes.Clear();
            QuitAsked = false;
            OpenedURL = null;
            held.Clear();
            axes.Clear();
            RenderSettings.skybox = null;
            AudioSource.ClipsAtPoint.Clear();
            Cursor.visible = true;
        }

        /// <summary>
        /// Sets a scene's root objects active together, as a scene load does: all are active before
        /// any Awake runs, so what one Awake hides stays hidden.
        /// </summary>
        public static void Load(IEnumerable<GameObject> roots)
        {
            var all = roots.ToList();
            foreach (var r in all) r.activeSelfFlag = true;
            foreach (var r in all) Engine.Refresh(r);
        }

        /// <summary>Unloads every object, as a scene change does; PlayerPrefs, files and time stay.</summary>
        public static void NewScene()
        {
            Engine.Reset();
            down.Clear();
            pressedNext.Clear();
        }

        /// <summary>A prefab: an object outside the scene, active, that only Instantiate brings in.</summary>
        public static GameObject Prefab(string name) => new GameObject(name, false);

        /// <summary>A child object under the parent, at the local position.</summary>
        public static GameObject Child(GameObject parent, string name, Vector3 localPosition = default)
        {
            var g = new GameObject(name, false);
            g.transform.SetParent(parent.transform);
            g.transform.localPosition = localPosition;
            return g;
        }

        /// <summary>The key is down during the next frame.</summary>
        public static void Press(KeyCode key) => pressedNext.Add(key);

        public static void Press(string keyName) => Press(Input.ToKeyCode(keyName));

        public static void Hold(KeyCode key) => held.Add(key);

        public static void Release(KeyCode key) => held.Remove(key);

        internal static bool IsHeld(KeyCode key) => held.Contains(key) || down.Contains(key);

        public static void SetAxis(string axis, float value) => axes[axis] = value;

        /// <summary>Runs one frame of dt seconds.</summary>
        public static void Frame(float dt = 0.02f)
        {
            down.Clear();
            down.UnionWith(pressedNext);
            pressedNext.Clear();
            Engine.Frame(dt);
        }

        /// <summary>Runs frames until the seconds of game time have passed.</summary>
        public static void Run(float seconds, float dt = 0.02f)
        {
            float end = Time.time + seconds;
            while (Time.time < end - 1e-4f) Frame(dt);
        }
    }
}
