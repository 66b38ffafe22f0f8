// Stand-in for UnityEngine.Collider, BoxCollider and CapsuleCollider: world-space axis-aligned boxes (rotation ignored).
namespace UnityEngine
{
    public class Collider : Component
    {
        bool m_Enabled = true;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger;

        /// <summary>The world box: local centre and size scaled by the transform's lossy scale.</summary>
        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                s = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
                return new Bounds(transform.position + Vector3.Scale(LocalCenter, s), Vector3.Scale(LocalSize, s));
            }
        }

        internal virtual Vector3 LocalCenter => Vector3.zero;
        internal virtual Vector3 LocalSize => Vector3.zero;

        /// <summary>The Rigidbody on this object or the nearest parent.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb is not null && !rb.destroyed) return rb;
                }
                return null;
            }
        }

        /// <summary>Enabled, alive and on an active scene object.</summary>
        internal bool Live => m_Enabled && !destroyed && gameObject.activeInHierarchy && !gameObject.isAsset;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalSize => size;
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        /// <summary>Axis of the capsule: 0 = x, 1 = y, 2 = z.</summary>
        public int direction = 1;

        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalSize
        {
            get
            {
                float d = radius * 2f, length = Mathf.Max(height, d);
                return new Vector3(direction == 0 ? length : d, direction == 1 ? length : d, direction == 2 ? length : d);
            }
        }
    }
}
