// Stand-in for UnityEngine.Physics2D and BoxCollider2D: the gravity that Rigidbody2D falls by, and a collider that the
// scripts add.
namespace UnityEngine
{
    public sealed class BoxCollider2D : Component
    {
        public Vector2 size = Vector2.one;
    }

    public static class Physics2D
    {
        static readonly Vector2 DefaultGravity = new Vector2(0f, -9.81f);
        public static Vector2 gravity = DefaultGravity;

        internal static void ResetState() => gravity = DefaultGravity;
    }
}
