// Stand-in for UnityEngine.Joint and SpringJoint: a spring with a connected body holds this body at the connected anchor.
namespace UnityEngine
{
    public class Joint : Component
    {
        public Rigidbody connectedBody;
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
            transform.position = other.transform.TransformPoint(connectedAnchor);
            if (body) body.velocity = other.velocity;
        }
    }
}
