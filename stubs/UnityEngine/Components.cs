// Stand-in for the Unity engine: physics (sphere and capsule triggers), Animator, Camera, renderers,
// assets and the inspector attributes. Plain data that gives back what the scripts set.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        /// <summary>Layer names by index, as the project's tag manager would hold them; the host may add its own.</summary>
        public static readonly string[] names = new string[32];
        static LayerMask() { names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI"; }
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static int NameToLayer(string name) => Array.IndexOf(names, name);
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;
        public Vector3 center;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal virtual float Radius => 0.5f;
        internal virtual float HalfLength => 0;
        internal virtual int Axis => 1;

        internal (Vector3 a, Vector3 b, float r) Shape()
        {
            Vector3 s = transform.lossyScale, c = transform.TransformPoint(center);
            // The radius grows with the largest scale of all three axes for both shapes; Unity
            // scales a capsule's radius only by the two axes across its direction.
            float scale = Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            var axis = Axis == 0 ? Vector3.right : Axis == 2 ? Vector3.forward : Vector3.up;
            Vector3 half = transform.rotation * Vector3.Scale(s, axis) * HalfLength;
            return (c - half, c + half, Radius * scale);
        }
        public Bounds bounds
        {
            get { var (a, b, r) = Shape(); return new Bounds((a + b) / 2, new Vector3(Math.Abs(a.x - b.x), Math.Abs(a.y - b.y), Math.Abs(a.z - b.z)) + Vector3.one * 2 * r); }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override float Radius => radius;
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;
        internal override float Radius => radius;
        internal override float HalfLength => Math.Max(0, height / 2 - radius);
        internal override int Axis => direction;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Active() => Engine.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToList();

        internal static void Step()
        {
            foreach (var body in Engine.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
                if (!body.isKinematic) body.transform.position += body.velocity * Time.deltaTime;

            var colliders = Active();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    // Only pairs with a trigger are tracked, so OnCollisionEnter and its kin are
                    // never sent, as Unity does for two solid colliders with a moving body.
                    if (!(a.isTrigger || b.isTrigger) || ra == null && rb == null || ra != null && ra == rb) continue;
                    if (Overlap(a.Shape(), b.Shape())) now.Add((a, b));
                }
            var before = touching;
            touching = now;
            // Only enter and exit are sent; OnTriggerStay, which Unity sends on every physics step
            // while a pair overlaps, is never raised.
            foreach (var (a, b) in now.Where(p => !before.Contains(p)).ToList()) Notify("OnTriggerEnter", a, b);
            foreach (var (a, b) in before.Where(p => !now.Contains(p) && p.Item1 && p.Item2).ToList())
                if (a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy) Notify("OnTriggerExit", a, b);
        }

        static void Notify(string message, Collider a, Collider b)
        {
            if (a && b && a.enabled && b.enabled) Engine.SendToObject(a.gameObject, message, b);
            if (a && b && a.enabled && b.enabled) Engine.SendToObject(b.gameObject, message, a);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) => OverlapSphere(position, radius, -1);
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            Active().Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && Overlap(c.Shape(), (position, position, radius))).ToArray();

        static bool Overlap((Vector3 a, Vector3 b, float r) p, (Vector3 a, Vector3 b, float r) q) =>
            SegmentDistance(p.a, p.b, q.a, q.b) <= p.r + q.r;

        // Closest distance between segments p1-q1 and p2-q2.
        static float SegmentDistance(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2)
        {
            Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
            float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r), s, t;
            if (a < 1e-8f && e < 1e-8f) return (p1 - p2).magnitude;
            if (a < 1e-8f) { s = 0; t = Mathf.Clamp01(f / e); }
            else
            {
                float c = Vector3.Dot(d1, r);
                if (e < 1e-8f) { t = 0; s = Mathf.Clamp01(-c / a); }
                else
                {
                    float b = Vector3.Dot(d1, d2), denom = a * e - b * b;
                    s = denom > 1e-8f ? Mathf.Clamp01((b * f - c * e) / denom) : 0;
                    t = (b * s + f) / e;
                    if (t < 0) { t = 0; s = Mathf.Clamp01(-c / a); }
                    else if (t > 1) { t = 1; s = Mathf.Clamp01((b - c) / a); }
                }
            }
            return (p1 + d1 * s - (p2 + d2 * t)).magnitude;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float length;
        public float normalizedTime;
        public bool IsName(string name) => state == name;
    }

    public class Animator : Behaviour
    {
        /// <summary>Length in seconds of each state, as the animation clips would give it; 0 when not set.</summary>
        public Dictionary<string, float> stateLengths = new Dictionary<string, float>();
        public string currentState = "";
        public float speed = 1;
        public AnimatorUpdateMode updateMode;
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly List<string> triggers = new List<string>();
        float stateTime;
        bool stopped;

        public void SetTrigger(string name) { if (!triggers.Contains(name)) triggers.Add(name); }
        public void ResetTrigger(string name) => triggers.Remove(name);
        /// <summary>
        /// Bools are only stored for GetBool; no state ever changes because of one.
        /// </summary>
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        /// <summary>
        /// layer and normalizedTime are ignored and the state always starts at time 0, while Unity
        /// starts it at the given normalized time.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0) { currentState = stateName; stateTime = 0; stopped = false; }
        public void StopPlayback() => stopped = true;

        internal void Step()
        {
            if (updateMode == AnimatorUpdateMode.Normal && Time.deltaTime == 0) return;
            if (triggers.Count > 0)
            {
                // A trigger jumps straight to the state that has the trigger's own name, one per
                // step in the order set; in Unity a trigger only fires the transitions the
                // controller defines.
                currentState = triggers[0];
                triggers.RemoveAt(0);
                stateTime = 0;
            }
            else if (!stopped) stateTime += (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float length = stateLengths.TryGetValue(currentState, out float l) ? l : 0;
            // Length comes from stateLengths, not a clip, so a state without an entry always
            // reports normalizedTime 1, as if finished.
            return new AnimatorStateInfo { state = currentState, length = length, normalizedTime = length > 0 ? stateTime / length : 1 };
        }
    }

    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    [Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public DepthTextureMode depthTextureMode;
        public float aspect => (float)Screen.width / Screen.height;
        public static Camera main => Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            // Always maps as an orthographic camera looking down +z, ignoring rotation; Unity also
            // handles perspective and rotated cameras. Example: with size 5, aspect 2 and the
            // camera at the origin, the screen's right edge maps to x = 10.
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect, c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + p.z);
        }
    }

    public class Renderer : Behaviour
    {
        /// <summary>The size of what it draws, as its mesh or sprite would give it.</summary>
        public Vector3 size = Vector3.one;
        public Material material;
        /// <summary>
        /// material and sharedMaterial are one object here, so a colour set through material
        /// changes every renderer sharing it; in Unity, reading material first gives the renderer
        /// its own copy.
        /// </summary>
        public Material sharedMaterial { get => material; set => material = value; }
        public Bounds bounds => new Bounds(transform.position, Vector3.Scale(transform.lossyScale, size));
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer
    {
        public float time = 1;
        /// <summary>
        /// Does nothing, as no trail points are kept.
        /// </summary>
        public void Clear() { }
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop; a Unity system that does not loop stops by itself when
        /// its duration ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text = "";
        public int fontSize;
        public Color color = Color.white;
        public Font font;
        public TextAnchor anchor;
        public TextAlignment alignment;
    }

    public enum TextAlignment { Left, Center, Right }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Font : Object
    {
        public Material material = new Material();
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        /// <summary>
        /// pixelsPerUnit is ignored; Unity uses it to set the sprite's size in world units.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture?.name };
    }

    public class Gradient
    {
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };

        public void SetKeys(GradientColorKey[] colors, GradientAlphaKey[] alphas) { colorKeys = colors; alphaKeys = alphas; }

        public Color Evaluate(float time)
        {
            Color c = Sample(colorKeys.Select(k => (k.time, k.color)).ToArray(), time, Color.Lerp);
            float a = Sample(alphaKeys.Select(k => (k.time, k.alpha)).ToArray(), time, Mathf.Lerp);
            return new Color(c.r, c.g, c.b, a);
        }

        static T Sample<T>((float time, T value)[] keys, float t, Func<T, T, float, T> lerp)
        {
            var k = keys.OrderBy(x => x.time).ToArray();
            if (t <= k[0].time) return k[0].value;
            for (int i = 1; i < k.Length; i++)
                if (t <= k[i].time) return lerp(k[i - 1].value, k[i].value, (t - k[i - 1].time) / (k[i].time - k[i - 1].time));
            return k[k.Length - 1].value;
        }
    }

    public struct GradientColorKey
    {
        public Color color; public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    public struct GradientAlphaKey
    {
        public float alpha, time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        /// <summary>
        /// Keys are joined by straight lines; Unity's curves follow each key's tangents, so values
        /// between keys can differ.
        /// </summary>
        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
            return keys[keys.Length - 1].value;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public Type m_Type0; public RequireComponent(Type type) { m_Type0 = type; } }
    public class ExecuteInEditMode : Attribute { }
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } public AddComponentMenu(string menuName, int order) { } }
    public class SelectionBaseAttribute : Attribute { }
}
