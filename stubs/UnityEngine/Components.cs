// Stand-in for the Unity engine: cameras, audio, animation, lights, particles, renderers, physics
// queries and the gizmo and cursor calls. No rendering, no physics simulation, no sound: each is a
// plain record that the host can read.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor;
        public int cullingMask = -1;

        /// <summary>The enabled Camera of an active object tagged "MainCamera".</summary>
        public static Camera main =>
            Engine.Live().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
    }

    public static class LayerMask
    {
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

        /// <summary>Unity's built-in layer names; -1 for a name it doesn't know.</summary>
        public static int NameToLayer(string layerName) => System.Array.IndexOf(builtIn, layerName);

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames)
                if (NameToLayer(n) >= 0) mask |= 1 << NameToLayer(n);
            return mask;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        /// <summary>Every clip PlayClipAtPoint was asked to play, for the host to read.</summary>
        public static readonly List<AudioClip> ClipsAtPoint = new List<AudioClip>();

        public AudioClip clip;
        public bool isPlaying { get; private set; }

        /// <summary>Every clip PlayOneShot was asked to play, for the host to read.</summary>
        public readonly List<AudioClip> OneShots = new List<AudioClip>();

        public void Play() => isPlaying = true;
        public void PlayOneShot(AudioClip clip) => OneShots.Add(clip);
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) => ClipsAtPoint.Add(clip);
    }

    public class AudioListener : Behaviour
    {
        public static bool pause;
    }

    public class Animator : Behaviour
    {
        /// <summary>Every trigger set, in order, for the host to read.</summary>
        public readonly List<string> Triggers = new List<string>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetTrigger(string name) => Triggers.Add(name);
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
    }

    public class Light : Behaviour { }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Material : Object { }

    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        Texture2D() { }
    }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    public static class RenderSettings
    {
        public static Material skybox;
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        public static bool visible = true;
        public static Texture2D texture { get; private set; }
        public static Vector2 hotspot { get; private set; }

        public static void SetCursor(Texture2D tex, Vector2 hotspot, CursorMode cursorMode)
        {
            texture = tex;
            Cursor.hotspot = hotspot;
        }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;

        internal virtual bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, out float distance)
        {
            distance = 0f;
            return false;
        }
    }

    /// <summary>The box of its transform's pose, center and size (scale is not modelled).</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, out float distance)
        {
            distance = 0f;
            Quaternion inv = Quaternion.Inverse(transform.rotation);
            Vector3 o = inv * (origin - transform.position) - center;
            Vector3 d = inv * direction;
            float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, half = { size.x / 2, size.y / 2, size.z / 2 };
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (System.Math.Abs(dd[i]) < 1e-9f)
                {
                    if (oo[i] < -half[i] || oo[i] > half[i]) return false;
                    continue;
                }
                float t1 = (-half[i] - oo[i]) / dd[i], t2 = (half[i] - oo[i]) / dd[i];
                enter = System.Math.Max(enter, System.Math.Min(t1, t2));
                exit = System.Math.Min(exit, System.Math.Max(t1, t2));
            }
            // A ray that starts inside the box does not hit it, as in Unity.
            if (enter < 0f || enter > exit || enter > maxDistance) return false;
            distance = enter;
            return true;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
    }

    public class Collision
    {
        public GameObject gameObject { get; }
        /// <summary>Made by the host for OnCollisionEnter.</summary>
        public Collision(GameObject other) { gameObject = other; }
    }

    public static class Physics
    {
        /// <summary>The nearest enabled collider of an active object that the ray meets.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            float best = float.PositiveInfinity;
            foreach (var c in Engine.Live().SelectMany(g => g.components.OfType<Collider>()))
                if (c.enabled && c.Raycast(origin, dir, maxDistance, out float d) && d < best)
                {
                    best = d;
                    hitInfo = new RaycastHit { collider = c, distance = d };
                }
            return hitInfo.collider != null;
        }
    }
}
