// Stand-in for UnityEngine's built-in components and assets, plain and without rendering, sound or
// a physics simulation: Rigidbody2D, the 2D colliders and Physics2D (contacts sent by the host,
// IgnoreCollision, IgnoreLayerCollision, raycasts against collider bounds), Physics (no 3D
// colliders exist), Camera, Animator, Animation, AudioSource, SpriteRenderer, Sprite. Each keeps
// its state so that it can be read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite() { }
        public Sprite(string name) { this.name = name; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        /// <summary>Unity's default fixed step, over which AddForce acts.</summary>
        const float FixedStep = 0.02f;
        public Vector2 velocity;
        public float gravityScale = 1, drag, mass = 1;
        public bool isKinematic, fixedAngle;
        public Vector2 centerOfMass;
        /// <summary>A force acting over one fixed step, or an impulse at once; a kinematic body takes none.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            // Velocity changes at once, not at the next physics step as in Unity; a Force-mode
            // push of (10, 0) on a body of mass 1 adds 0.2 to velocity.x, and an Impulse of the
            // same adds the full 10.
            if (!isKinematic) velocity += force / mass * (mode == ForceMode2D.Impulse ? 1 : FixedStep);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        internal virtual Vector2 LocalSize => Vector2.one;
        internal virtual Vector2 LocalCenter => offset;
        /// <summary>
        /// The box ignores the object's rotation, unlike Unity, whose collider bounds enclose the
        /// rotated shape; a PolygonCollider2D or EdgeCollider2D gives the box around its points,
        /// not its outline.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 size = new Vector3(Math.Abs(LocalSize.x * s.x), Math.Abs(LocalSize.y * s.y), 0);
                return new Bounds(transform.position + (Vector3)new Vector2(LocalCenter.x * s.x, LocalCenter.y * s.y), size);
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 LocalSize => size;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 LocalSize => Vector2.one * radius * 2;
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        internal override Vector2 LocalSize => new Vector2(points.Max(p => p.x) - points.Min(p => p.x), points.Max(p => p.y) - points.Min(p => p.y));
        internal override Vector2 LocalCenter => offset + new Vector2(points.Max(p => p.x) + points.Min(p => p.x), points.Max(p => p.y) + points.Min(p => p.y)) / 2;
    }

    public class EdgeCollider2D : PolygonCollider2D
    {
        public EdgeCollider2D() { points = new[] { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) }; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Rigidbody2D rigidbody => collider.attachedRigidbody;
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
        public Transform transform => gameObject.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static readonly List<(Collider2D, Collider2D)> ignoredPairs = new List<(Collider2D, Collider2D)>();
        static readonly List<(int, int)> ignoredLayers = new List<(int, int)>();

        internal static void Reset()
        {
            ignoredPairs.Clear();
            ignoredLayers.Clear();
            gravity = new Vector2(0, -9.81f);
        }

        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true)
        {
            ignoredPairs.RemoveAll(p => p == (a, b) || p == (b, a));
            if (ignore) ignoredPairs.Add((a, b));
        }

        public static void IgnoreLayerCollision(int a, int b, bool ignore = true)
        {
            ignoredLayers.RemoveAll(p => p == (a, b) || p == (b, a));
            if (ignore) ignoredLayers.Add((a, b));
        }

        static bool Ignored(Collider2D a, Collider2D b) =>
            ignoredPairs.Any(p => p == (a, b) || p == (b, a)) ||
            ignoredLayers.Any(p => p == (a.gameObject.layer, b.gameObject.layer) || p == (b.gameObject.layer, a.gameObject.layer));

        /// <summary>Host side: a contact between two colliders, sent to both sides as the physics would
        /// (to the collider's object and to its body's object); false when the pair is ignored.</summary>
        public static bool Contact(Collider2D a, Collider2D b, bool trigger, string phase)
        {
            if (!a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy || Ignored(a, b)) return false;
            Deliver(a, b, trigger, phase);
            Deliver(b, a, trigger, phase);
            return true;
        }

        static void Deliver(Collider2D self, Collider2D other, bool trigger, string phase)
        {
            var targets = new List<GameObject> { self.gameObject };
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            object arg = trigger ? (object)other : new Collision2D { collider = other };
            string method = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            foreach (var b in targets.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
                if (!b.destroyed && b.awoken) Engine.Call(b, method, arg);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) =>
            RaycastAll(origin, direction, float.PositiveInfinity).FirstOrDefault();

        /// <summary>
        /// Rays test each enabled collider's bounding box rather than its shape, unlike Unity, and
        /// no layer is skipped. A ray from (0, 0) along x meets a unit box centred at (3, 0) at
        /// distance 2.5, its entry face.
        /// </summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
        {
            Vector2 d = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (var c in Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled))
            {
                Bounds b = c.bounds;
                float tMin = 0, tMax = d == Vector2.zero ? 0 : distance;
                if (!Slab(origin.x, d.x, b.min.x, b.max.x, ref tMin, ref tMax) || !Slab(origin.y, d.y, b.min.y, b.max.y, ref tMin, ref tMax)) continue;
                hits.Add(new RaycastHit2D { collider = c, distance = tMin, point = origin + d * tMin });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        static bool Slab(float o, float d, float min, float max, ref float tMin, ref float tMax)
        {
            if (Math.Abs(d) < 1e-6f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            tMin = Math.Max(tMin, Math.Min(t1, t2));
            tMax = Math.Min(tMax, Math.Max(t1, t2));
            return tMin <= tMax;
        }
    }

    public class Collider : Component { }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>No 3D colliders exist in this 2D game, so nothing is hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            return false;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect => (float)Screen.width / Screen.height;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        /// <summary>
        /// Every camera is treated as orthographic and unrotated, so a perspective camera maps
        /// points differently from Unity.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) =>
            transform.position + new Vector3((p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
                                             (p.y / Screen.height - 0.5f) * 2 * orthographicSize, p.z);
        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(p), Vector3.forward);
    }

    public class Animator : Behaviour
    {
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        /// <summary>The state asked for last with Play.</summary>
        public string playing;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetTrigger(string name) => parameters[name] = "trigger";
        public void Play(string stateName) => playing = stateName;
    }

    public class AnimationCurve
    {
        public readonly float[] keys;
        AnimationCurve(params float[] keys) { this.keys = keys; }
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
            new AnimationCurve(timeStart, valueStart, timeEnd, valueEnd);
    }

    public class AnimationClip : Object
    {
        public bool legacy;
        public readonly Dictionary<string, AnimationCurve> curves = new Dictionary<string, AnimationCurve>();
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) =>
            curves[relativePath + "/" + type.Name + "." + propertyName] = curve;
    }

    public class Animation : Behaviour
    {
        public readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        public string playing;
        public void AddClip(AnimationClip clip, string newName) => clips[newName] = clip;
        public bool Play(string animation)
        {
            playing = animation;
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute, loop, isPlaying;
        public int playCount;
        public void Play() { isPlaying = true; playCount++; }
        public void Pause() => isPlaying = false;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => playCount++;
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
    }
}
