// Stand-in for UnityEngine.Physics2D, Collider2D, BoxCollider2D and RaycastHit2D: a separate world of xy boxes, for line casts.
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Component
    {
        /// <summary>The world box in x/y (z is the object's), scaled by the lossy scale.</summary>
        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                s = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), 0f);
                var size = LocalSize;
                return new Bounds(transform.position, new Vector3(size.x * s.x, size.y * s.y, 0f));
            }
        }

        internal virtual Vector2 LocalSize => Vector2.zero;

        internal bool Live => !destroyed && gameObject.activeInHierarchy && !gameObject.isAsset;
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 LocalSize => size;
    }

    public struct RaycastHit2D
    {
        public Vector2 normal { get; set; }
        internal float distance;
        internal Collider2D collider;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = Physics.DefaultRaycastLayers;
        static readonly Vector2 DefaultGravity = new Vector2(0f, -9.81f);
        public static Vector2 gravity = DefaultGravity;

        internal static void ResetState() => gravity = DefaultGravity;

        /// <summary>
        /// Nearest 2D collider on the segment start..end (triggers too; as in the engine, a line starting inside a collider
        /// hits it at the start); no hit gives a default (false) RaycastHit2D.
        /// </summary>
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            var best = default(RaycastHit2D);
            var delta = end - start;
            var length = delta.magnitude;
            var dir = length > 0f ? delta / length : Vector2.zero;
            var colliders = GameObject.SceneObjects.Where(o => o.activeInHierarchy && (layerMask & (1 << o.layer)) != 0)
                .SelectMany(o => o.GetComponents<Collider2D>()).Where(c => c.Live);
            foreach (var c in colliders)
            {
                var b = c.bounds;
                Vector2 lo = b.min, hi = b.max;
                float t;
                Vector2 normal;
                if (start.x >= lo.x && start.x <= hi.x && start.y >= lo.y && start.y <= hi.y)
                {
                    t = 0f;
                    normal = -dir;
                }
                else if (length == 0f || !Physics.RayBox(start, dir, lo, hi, 2, out t, out var n3) || t > length) continue;
                else normal = n3;
                if (best.collider is not null && t >= best.distance) continue;
                best = new RaycastHit2D { normal = normal, distance = t, collider = c };
            }
            return best;
        }
    }
}
