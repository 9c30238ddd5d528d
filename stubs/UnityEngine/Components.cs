// Stand-in for the Unity engine's built-in components: physics bodies and colliders with simple
// shape queries, legacy Animation, AudioSource, ParticleSystem, renderers, Camera and
// NavMeshAgent. They hold their state and advance it each frame; nothing is drawn or heard.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    [Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }
    [Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    /// Integrates velocity each fixed step: forces over mass and gravity, then drag (no solver); a
    /// body moving down rests on the first collider below it, as a character controller does.
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public float drag;
        public bool useGravity = true;
        public bool isKinematic;
        public bool freezeRotation;
        public RigidbodyConstraints constraints;
        Vector3 force;
        bool sleeping;
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
        {
            sleeping = false;
            switch (mode)
            {
                case ForceMode.Force: force += f / mass; break;
                case ForceMode.Acceleration: force += f; break;
                case ForceMode.Impulse: velocity += f / mass; break;
                case ForceMode.VelocityChange: velocity += f; break;
            }
        }
        public void Sleep() { sleeping = true; velocity = Vector3.zero; }
        internal void Integrate(float dt)
        {
            if (isKinematic) { force = Vector3.zero; return; }
            velocity += (useGravity ? force + Physics.gravity : force) * dt;
            force = Vector3.zero;
            velocity *= Mathf.Clamp01(1f - drag * dt);
            if (velocity.sqrMagnitude > 0) sleeping = false;
            if (sleeping) return;
            Vector3 step = velocity * dt;
            Collider body = GetComponent<Collider>();
            if (step.y <= 0 && body != null)
            {
                Vector3 foot = new Vector3(transform.position.x + step.x, body.bounds.min.y + 0.05f, transform.position.z + step.z);
                float reach = 0.05f - step.y, best = float.MaxValue;
                foreach (RaycastHit h in Physics.RaycastAll(foot, Vector3.up * -1, reach))
                    if (!h.collider.transform.IsChildOf(transform) && !h.collider.isTrigger && h.distance < best) best = h.distance;
                if (best <= reach) { step.y = 0.05f - best; velocity.y = 0; }
            }
            transform.position += step;
        }
    }

    public class Collider : Component
    {
        bool enabledFlag = true;
        public bool enabled { get => enabledFlag; set => enabledFlag = value; }
        public bool isTrigger;
        /// The world box around the shape.
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.Scale(transform.lossyScale, Vector3.one));
        internal virtual bool Raycast(Vector3 origin, Vector3 dir, out float distance) => RayBox(bounds, origin, dir, out distance);
        internal virtual float DistanceTo(Vector3 p)
        {
            Bounds b = bounds;
            Vector3 c = Vector3.Max(b.min, Vector3.Min(b.max, p));
            return (c - p).magnitude;
        }
        /// A ray that starts inside the shape does not hit it, as in the engine.
        internal static bool RayBox(Bounds b, Vector3 o, Vector3 d, out float distance)
        {
            float tmin = 0, tmax = float.MaxValue;
            distance = 0;
            Vector3 lo = b.min, hi = b.max;
            if (o.x > lo.x && o.x < hi.x && o.y > lo.y && o.y < hi.y && o.z > lo.z && o.z < hi.z) return false;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { b.min.x, b.min.y, b.min.z }, maxs = { b.max.x, b.max.y, b.max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-8f) { if (os[i] < mins[i] || os[i] > maxs[i]) return false; continue; }
                float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            distance = tmin;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        /// <summary>
        /// Bounds here ignore the transform's rotation, so a rotated box keeps its unrotated
        /// extents. Unity instead gives the axis-aligned box that encloses the rotated shape.
        /// </summary>
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, size));
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.one * (2 * WorldRadius));
        internal override float DistanceTo(Vector3 p) => Math.Max(0f, (p - transform.TransformPoint(center)).magnitude - WorldRadius);
        internal override bool Raycast(Vector3 origin, Vector3 dir, out float distance)
        {
            Vector3 c = transform.TransformPoint(center), m = origin - c;
            float r = WorldRadius, b = Vector3.Dot(m, dir), k = Vector3.Dot(m, m) - r * r;
            distance = 0;
            if (k < 0 || (k > 0 && b > 0)) return false;
            float disc = b * b - k;
            if (disc < 0) return false;
            distance = Math.Max(0f, -b - (float)Math.Sqrt(disc));
            return true;
        }
    }

    /// Moves its transform by the motion asked; grounded when it did not move up this step.
    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public bool isGrounded { get; private set; } = true;
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), new Vector3(2 * radius, Math.Max(height, 2 * radius), 2 * radius));
        /// Moves by motion; a downward move stops on the first collider below (the floor).
        public CollisionFlags Move(Vector3 motion)
        {
            Vector3 start = transform.position;
            isGrounded = false;
            if (motion.y <= 0)
            {
                Vector3 foot = new Vector3(start.x + motion.x, bounds.min.y + 0.05f, start.z + motion.z);
                float reach = 0.05f - motion.y, best = float.MaxValue;
                foreach (RaycastHit h in Physics.RaycastAll(foot, Vector3.up * -1, reach))
                    if (h.collider != this && !h.collider.isTrigger && h.distance < best) best = h.distance;
                if (best <= reach) { motion.y = 0.05f - best; isGrounded = true; }
            }
            transform.position = start + motion;
            // Only horizontal motion is passed through untouched here: walls and ceilings never
            // stop it, and the result is only Below or None. Unity's controller collides on all
            // sides and can report Sides and Above.
            return isGrounded ? CollisionFlags.Below : CollisionFlags.None;
        }
    }

    public class Collision
    {
        public Collider collider;
        public Transform transform => collider?.transform;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider?.transform;
    }

    /// Shape queries over the active colliders (spheres exactly, other shapes by their bounds).
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static IEnumerable<Collider> Colliders(int layerMask) =>
            Host.LiveObjects().Where(g => (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled && !c.destroyed);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) => Raycast(origin, direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            float best = distance;
            bool hit = false;
            foreach (Collider c in Colliders(layerMask))
                if (c.Raycast(origin, d, out float t) && t <= best)
                {
                    best = t; hit = true;
                    hitInfo = new RaycastHit { collider = c, distance = t, point = origin + d * t };
                }
            return hit;
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Vector3 d = direction.normalized;
            var hits = new List<RaycastHit>();
            foreach (Collider c in Colliders(layerMask))
                if (c.Raycast(origin, d, out float t) && t <= distance)
                    hits.Add(new RaycastHit { collider = c, distance = t, point = origin + d * t });
            return hits.ToArray();
        }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers) =>
            Colliders(layerMask).Where(c => c.DistanceTo(position) <= radius).ToArray();
    }

    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        public float length;
        public WrapMode wrapMode;
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public bool enabled;
        public float speed = 1f;
        public float time;
        public WrapMode wrapMode;
        public float length => clip != null ? clip.length : 0f;
    }

    /// The legacy animation component: states by name; a played state runs for its clip's length
    /// (a blank clip's length is 0) unless it loops. An unknown name gets a blank state.
    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        List<AnimationState> states = new List<AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                // An unknown name makes and keeps a new blank state here, while Unity's indexer
                // gives null. Any lookup therefore adds to the list that the enumerator and
                // isPlaying see.
                var s = states.FirstOrDefault(x => x.name == name);
                if (s == null) { s = new AnimationState { name = name, clip = new AnimationClip { name = name } }; states.Add(s); }
                return s;
            }
        }
        public IEnumerator GetEnumerator() => states.ToList().GetEnumerator();
        public bool isPlaying => states.Any(s => s.enabled);
        public bool IsPlaying(string name) => states.Any(s => s.name == name && s.enabled);
        public bool Play() => clip != null ? Play(clip.name) : false;
        public bool Play(string animation)
        {
            foreach (AnimationState s in states) s.enabled = false;
            // As the engine does, Play does not rewind: a state keeps the time it was given.
            AnimationState st = this[animation];
            st.enabled = true;
            // Always answers true, even for a name that had no state. Unity's Play returns false
            // when no animation of that name exists.
            return true;
        }
        /// <summary>
        /// Switches at once, with no blending, unlike Unity, which fades the other states out over
        /// a short time.
        /// </summary>
        public void CrossFade(string animation) => Play(animation);
        public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0; } }
        internal override void EngineTick(float dt)
        {
            if (!enabled || !gameObject.activeInHierarchy) return;
            foreach (AnimationState s in states.Where(s => s.enabled))
            {
                s.time += dt * s.speed;
                WrapMode w = s.wrapMode != WrapMode.Default ? s.wrapMode : s.clip?.wrapMode != WrapMode.Default ? s.clip.wrapMode : wrapMode;
                if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever) continue;
                if (s.speed >= 0 ? s.time >= s.length : s.time <= 0) { s.enabled = false; s.time = 0; }
            }
        }
    }

    public class AudioClip : Object
    {
        public float length;
        public AudioClip() { }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    /// Plays for the clip's length over its pitch (a blank clip's length is 0); looping plays on.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public float volume = 1f;
        public float pitch = 1f;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public float time;
        public bool isPlaying { get; private set; }
        void Awake() { if (playOnAwake && clip != null) Play(); }
        public void Play() { if (clip == null) return; isPlaying = true; time = 0; }
        public void Stop() { isPlaying = false; time = 0; }
        /// <summary>
        /// Does nothing in this stub. Unity creates a temporary AudioSource at the position, plays
        /// the clip and then removes it.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        internal override void EngineTick(float dt)
        {
            if (!isPlaying) return;
            time += dt * Math.Abs(pitch);
            if (clip == null || (!loop && time >= clip.length)) { isPlaying = false; time = 0; }
            else if (loop && clip.length > 0) time %= clip.length;
        }
    }

    /// Emits for its duration (on while it loops) between Play and Stop.
    public class ParticleSystem : Component
    {
        public bool loop;
        public float duration = 1f;
        public bool playOnAwake = true;
        public float time;
        public bool isPlaying { get; private set; }
        void Awake() { if (playOnAwake) Play(); }
        public void Play(bool withChildren = true)
        {
            isPlaying = true; time = 0;
            if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.Play(false);
        }
        public void Stop(bool withChildren = true)
        {
            isPlaying = false;
            if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.Stop(false);
        }
        public void Clear(bool withChildren = true) { }
        internal override void EngineTick(float dt)
        {
            if (!isPlaying) return;
            time += dt;
            if (!loop && time >= duration) isPlaying = false;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureOffset;
        public Vector2 mainTextureScale = new Vector2(1, 1);
        /// <summary>
        /// The property name is ignored and the main color is always set. Unity sets only the named
        /// shader property.
        /// </summary>
        public void SetColor(string propertyName, Color c) => color = c;
    }

    public class Renderer : Component
    {
        bool enabledFlag = true;
        public bool enabled { get => enabledFlag; set => enabledFlag = value; }
        public Material sharedMaterial = new Material();
        /// <summary>
        /// Hands out the shared material itself. Unity instead clones it on first access, so that
        /// changes reach only this renderer. Here a color set through material reaches every
        /// renderer that shares it.
        /// </summary>
        public Material material { get => sharedMaterial; set => sharedMaterial = value; }
        /// Seen by some camera: the stand-in takes an enabled renderer on an active object as visible.
        public bool isVisible => enabled && gameObject.activeInHierarchy;
    }
    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public readonly List<Vector3> positions = new List<Vector3>();
        public float startWidth, endWidth;
        public void SetVertexCount(int count) { while (positions.Count < count) positions.Add(Vector3.zero); while (positions.Count > count) positions.RemoveAt(positions.Count - 1); }
        /// <summary>
        /// Grows the list to fit any index. Unity expects the index to be below the vertex count
        /// set beforehand.
        /// </summary>
        public void SetPosition(int index, Vector3 position) { SetVertexCount(Math.Max(positions.Count, index + 1)); positions[index] = position; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
    }

    public class Mesh : Object { }
    public class MeshFilter : Component { public Mesh mesh; }

    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);
        public float fieldOfView = 60f;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        /// The first enabled camera tagged MainCamera.
        public static Camera main => Host.LiveObjects().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
    }

    /// Moves toward its destination at its speed, each frame.
    public class NavMeshAgent : Behaviour
    {
        Vector3 target;
        bool hasTarget;
        public float speed = 3.5f;
        public Vector3 destination { get => target; set { target = value; hasTarget = true; } }
        internal override void EngineTick(float dt)
        {
            if (!enabled || !hasTarget || !gameObject.activeInHierarchy) return;
            Vector3 to = target - transform.position;
            float dist = to.magnitude;
            if (dist <= 1e-3f) return;
            // Moves in a straight line at full speed, through any collider and off any navmesh.
            // Unity's agent follows a planned path with acceleration and stopping distance.
            Vector3 step = to / dist * Math.Min(speed * dt, dist);
            transform.position += step;
            if (new Vector3(step.x, 0, step.z).sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(new Vector3(step.x, 0, step.z));
        }
    }
}
