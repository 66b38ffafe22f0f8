// Stand-in for UnityEngine.Physics2D, Collider2D, BoxCollider2D, RaycastHit2D and Collision2D: a separate world of xy boxes.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Component
    {
        bool m_Enabled = true;

        public bool isTrigger;
        public Vector2 offset;

        /// <summary>The world box in x/y (z is the object's), scaled by the lossy scale.</summary>
        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                s = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), 0f);
                var size = LocalSize;
                return new Bounds(transform.position + Vector3.Scale(offset, s), new Vector3(size.x * s.x, size.y * s.y, 0f));
            }
        }

        internal virtual Vector2 LocalSize => Vector2.zero;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = t.gameObject.GetComponent<Rigidbody2D>();
                    if (rb is not null && !rb.destroyed) return rb;
                }
                return null;
            }
        }

        internal bool Live => m_Enabled && !destroyed && gameObject.activeInHierarchy && !gameObject.isAsset;
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 LocalSize => size;
    }

    public struct RaycastHit2D
    {
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        /// <summary>Distance as a fraction of the line's length.</summary>
        public float fraction { get; set; }
        public Collider2D collider { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit) => hit.collider;
    }

    public class Collision2D
    {
        public Collider2D collider { get; }
        internal Collision2D(Collider2D other) => collider = other;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = Physics.DefaultRaycastLayers;
        static readonly Vector2 DefaultGravity = new Vector2(0f, -9.81f);
        public static Vector2 gravity = DefaultGravity;
        public static bool queriesHitTriggers = true;
        /// <summary>As in the engine, a line starting inside a collider hits it at the start.</summary>
        public static bool queriesStartInColliders = true;

        static readonly ContactTracker<Collider2D> contacts = new ContactTracker<Collider2D>(Send);

        internal static void ResetState()
        {
            gravity = DefaultGravity;
            queriesHitTriggers = true;
            queriesStartInColliders = true;
            contacts.Clear();
        }

        internal static void Simulate(List<GameObject> activeObjects)
        {
            var colliders = activeObjects.SelectMany(o => o.GetComponents<Collider2D>()).Where(c => c.Live).ToList();
            contacts.Step(colliders, c => c.bounds, c => c.attachedRigidbody, c => c.isTrigger);
        }

        static void Send(Collider2D a, Collider2D b, bool trigger, string phase)
        {
            if (trigger)
            {
                a.gameObject.Message("OnTrigger" + phase + "2D", b);
                b.gameObject.Message("OnTrigger" + phase + "2D", a);
            }
            else
            {
                a.gameObject.Message("OnCollision" + phase + "2D", new Collision2D(b));
                b.gameObject.Message("OnCollision" + phase + "2D", new Collision2D(a));
            }
        }

        /// <summary>Nearest 2D collider on the segment start..end; no hit gives a default (false) RaycastHit2D.</summary>
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            var best = default(RaycastHit2D);
            var delta = end - start;
            var length = delta.magnitude;
            var dir = length > 0f ? delta / length : Vector2.zero;
            var colliders = GameObject.SceneObjects.Where(o => o.activeInHierarchy && (layerMask & (1 << o.layer)) != 0)
                .SelectMany(o => o.GetComponents<Collider2D>()).Where(c => c.Live && (queriesHitTriggers || !c.isTrigger));
            foreach (var c in colliders)
            {
                var b = c.bounds;
                Vector2 lo = b.min, hi = b.max;
                float t;
                Vector2 normal;
                if (start.x >= lo.x && start.x <= hi.x && start.y >= lo.y && start.y <= hi.y)
                {
                    if (!queriesStartInColliders) continue;
                    t = 0f;
                    normal = -dir;
                }
                else if (length == 0f || !Physics.RayBox(start, dir, lo, hi, 2, out t, out var n3) || t > length) continue;
                else normal = n3;
                if (best.collider is not null && t >= best.distance) continue;
                best = new RaycastHit2D { point = start + dir * t, normal = normal, distance = t, fraction = length > 0f ? t / length : 0f, collider = c };
            }
            return best;
        }
    }
}
