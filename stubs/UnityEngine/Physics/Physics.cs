// Stand-in for UnityEngine.Physics (+ RaycastHit, Collision, QueryTriggerInteraction): plain box physics step, contact messages and queries.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
    }

    /// <summary>What a collision message receives: the other collider and its object.</summary>
    public class Collision
    {
        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;

        internal Collision(Collider other) => collider = other;
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        static readonly Vector3 DefaultGravity = new Vector3(0f, -9.81f, 0f);
        public static Vector3 gravity = DefaultGravity;

        static readonly ContactTracker contacts = new ContactTracker(Send);

        internal static void ResetState()
        {
            gravity = DefaultGravity;
            contacts.Clear();
            LayerMask.ResetState();
            Physics2D.ResetState();
        }

        /// <summary>One physics step: move the bodies, let joints hold theirs, then send the contact messages.</summary>
        internal static void Simulate(float dt)
        {
            var objects = GameObject.SceneObjects.Where(o => o.activeInHierarchy).ToList();
            foreach (var o in objects)
                foreach (var rb in o.GetComponents<Rigidbody>()) if (!rb.destroyed) rb.Step(dt);
            foreach (var o in objects)
                foreach (var j in o.GetComponents<Joint>()) if (!j.destroyed) j.Step();
            foreach (var o in objects)
                foreach (var rb in o.GetComponents<Rigidbody2D>()) if (!rb.destroyed) rb.Step(dt);

            var colliders = objects.SelectMany(o => o.GetComponents<Collider>()).Where(c => c.Live).ToList();
            contacts.Step(colliders);
        }

        static void Send(Collider a, Collider b, bool trigger, string phase)
        {
            if (trigger)
            {
                a.gameObject.Message("OnTrigger" + phase, b);
                b.gameObject.Message("OnTrigger" + phase, a);
            }
            else
            {
                // Each Collision passed here carries only the other collider, while Unity's also
                // has contacts, relativeVelocity and impulse.
                a.gameObject.Message("OnCollision" + phase, new Collision(b));
                b.gameObject.Message("OnCollision" + phase, new Collision(a));
            }
        }

        // ---- queries ----

        static IEnumerable<Collider> Candidates(int layerMask, QueryTriggerInteraction q)
        {
            // UseGlobal is treated like Collide here, while Unity uses Physics.queriesHitTriggers
            // for it, so with that flag off Unity skips triggers that are hit here.
            var hitTriggers = q != QueryTriggerInteraction.Ignore;
            return GameObject.SceneObjects.Where(o => o.activeInHierarchy && (layerMask & (1 << o.layer)) != 0)
                .SelectMany(o => o.GetComponents<Collider>())
                .Where(c => c.Live && (hitTriggers || !c.isTrigger));
        }

        static float SqrDistance(Bounds b, Vector3 p) => (b.ClosestPoint(p) - p).sqrMagnitude;

        /// <summary>
        /// Distance is measured to each collider's axis-aligned bounds rather than its shape, so
        /// corners of the bounds can count as overlaps that Unity's exact shape test would not
        /// report.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers,
                                               QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Candidates(layerMask, queryTriggerInteraction).Where(c => SqrDistance(c.bounds, position) <= radius * radius).ToArray();

        /// <summary>The orientation is ignored: the box is axis-aligned.</summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers,
                                            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var box = new Bounds(center, halfExtents * 2f);
            return Candidates(layerMask, queryTriggerInteraction).Where(c => c.bounds.Intersects(box)).ToArray();
        }

        /// <summary>The capsule is swept as spheres along the segment point0..point1.</summary>
        public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius, int layerMask = AllLayers,
                                                QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            // The capsule is tested only at 17 evenly spaced sphere centres, so a small box lying
            // between two samples is missed, where Unity tests the exact capsule.
            const int samples = 16;
            return Candidates(layerMask, queryTriggerInteraction).Where(c =>
            {
                var b = c.bounds;
                for (var i = 0; i <= samples; i++)
                    if (SqrDistance(b, Vector3.Lerp(point0, point1, i / (float)samples)) <= radius * radius) return true;
                return false;
            }).ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers,
                                   QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Raycast(origin, direction, out _, maxDistance, layerMask, queryTriggerInteraction);

        /// <summary>Nearest box hit along the ray; boxes that contain the origin are not hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
                                   int layerMask = DefaultRaycastLayers,
                                   QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default;
            var dir = direction.normalized;
            if (dir == Vector3.zero) return false;
            var found = false;
            foreach (var c in Candidates(layerMask, queryTriggerInteraction))
            {
                var b = c.bounds;
                // Rays are tested against axis-aligned bounds, so point, normal and distance can
                // differ from Unity, which hits the true collider shape.
                if (!RayBox(origin, dir, b.min, b.max, out var t, out var normal) || t > maxDistance) continue;
                if (found && t >= hitInfo.distance) continue;
                hitInfo = new RaycastHit { point = origin + dir * t, normal = normal, distance = t, collider = c };
                found = true;
            }
            return found;
        }

        /// <summary>
        /// Slab test of a ray (unit dir) against the box lo..hi. Gives the entry distance and the entered face's normal;
        /// false when the box is missed, lies behind, or contains the origin.
        /// </summary>
        static bool RayBox(Vector3 o, Vector3 dir, Vector3 lo, Vector3 hi, out float tEnter, out Vector3 normal)
        {
            tEnter = float.NegativeInfinity;
            normal = Vector3.zero;
            var tExit = float.PositiveInfinity;
            for (var i = 0; i < 3; i++)
            {
                float oi = Get(o, i), di = Get(dir, i), loi = Get(lo, i), hii = Get(hi, i);
                if (Mathf.Abs(di) < 1e-9f)
                {
                    if (oi < loi || oi > hii) return false;
                    continue;
                }
                float t1 = (loi - oi) / di, t2 = (hii - oi) / di;
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tEnter)
                {
                    tEnter = t1;
                    normal = Vector3.zero;
                    Set(ref normal, i, di > 0f ? -1f : 1f);
                }
                tExit = Mathf.Min(tExit, t2);
                if (tEnter > tExit) return false;
            }
            return tEnter >= 0f && tEnter <= tExit;
        }

        static float Get(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
        static void Set(ref Vector3 v, int i, float value) { if (i == 0) v.x = value; else if (i == 1) v.y = value; else v.z = value; }
    }

    /// <summary>Remembers which collider pairs touch and sends Enter on a new pair, Stay while it lasts, Exit once when it ends.</summary>
    sealed class ContactTracker
    {
        readonly Action<Collider, Collider, bool, string> send;
        Dictionary<(object, object), (Collider a, Collider b, bool trigger)> touching = NewMap();

        internal ContactTracker(Action<Collider, Collider, bool, string> send) => this.send = send;

        internal void Clear() => touching = NewMap();

        static Dictionary<(object, object), (Collider, Collider, bool)> NewMap() => new(new PairComparer());

        /// <summary>Tests every live collider with a body against every other live collider (not of the same body).</summary>
        internal void Step(List<Collider> colliders)
        {
            var boxes = colliders.Select(c => c.bounds).ToList();
            var bodies = colliders.Select(c => c.attachedRigidbody).ToList();
            var now = NewMap();
            for (var i = 0; i < colliders.Count; i++)
            {
                if (bodies[i] is null) continue;
                for (var j = 0; j < colliders.Count; j++)
                {
                    if (i == j || (bodies[j] is not null && j < i) || ReferenceEquals(bodies[i], bodies[j])) continue;
                    // Contact is decided by overlapping bounds alone, with no penetration solving,
                    // where Unity uses the real shapes.
                    if (!boxes[i].Intersects(boxes[j])) continue;
                    Collider a = colliders[i], b = colliders[j];
                    now[(a, b)] = touching.TryGetValue((a, b), out var old) ? old : (a, b, a.isTrigger || b.isTrigger);
                }
            }
            var previous = touching;
            touching = now;
            foreach (var p in now) send(p.Value.Item1, p.Value.Item2, p.Value.Item3, previous.ContainsKey(p.Key) ? "Stay" : "Enter");
            foreach (var p in previous)
                if (!now.ContainsKey(p.Key)) send(p.Value.Item1, p.Value.Item2, p.Value.Item3, "Exit");
        }

        sealed class PairComparer : IEqualityComparer<(object, object)>
        {
            public bool Equals((object, object) p, (object, object) q) =>
                (ReferenceEquals(p.Item1, q.Item1) && ReferenceEquals(p.Item2, q.Item2)) ||
                (ReferenceEquals(p.Item1, q.Item2) && ReferenceEquals(p.Item2, q.Item1));
            public int GetHashCode((object, object) p) => RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2);
        }
    }
}
