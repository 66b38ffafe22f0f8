// Stand-in for UnityEngine.Joint and SpringJoint: a spring with a connected body holds this body at the connected anchor.
namespace UnityEngine
{
    public class Joint : Component
    {
        public Rigidbody connectedBody;
        /// <summary>In this object's local space.</summary>
        public Vector3 anchor;
        /// <summary>In the connected body's local space.</summary>
        public Vector3 connectedAnchor;

        internal virtual void Step() { }
    }

    public sealed class SpringJoint : Joint
    {
        public float spring = 10f;

        /// <summary>Plain stand-in for a stiff spring: snaps the body onto the connected anchor and matches its velocity.</summary>
        internal override void Step()
        {
            var other = connectedBody;
            if (!other || spring <= 0f) return;
            var body = GetComponent<Rigidbody>();
            var target = other.transform.TransformPoint(connectedAnchor);
            var offset = transform.rotation * Vector3.Scale(anchor, transform.lossyScale);
            transform.position = target - offset;
            if (body) body.velocity = other.velocity;
        }
    }
}
