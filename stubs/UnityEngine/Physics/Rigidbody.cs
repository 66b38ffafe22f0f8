// Stand-in for UnityEngine.Rigidbody, Rigidbody2D and ForceMode(2D): bodies moved by their velocity each physics step (no collision response).
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum ForceMode2D { Force = 0, Impulse = 1 }
    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezePositionZ = 8 }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public bool useGravity = true;
        /// <summary>Frozen position axes: the body's velocity never moves it along them.</summary>
        public RigidbodyConstraints constraints;

        [NonSerialized] Vector3 m_Velocity;
        [NonSerialized] Vector3 m_Acceleration; // Force and Acceleration modes, applied over the next step

        public Vector3 velocity { get => m_Velocity; set => m_Velocity = value; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: m_Acceleration += force / mass; break;
                case ForceMode.Acceleration: m_Acceleration += force; break;
                case ForceMode.Impulse: m_Velocity += force / mass; break;
                case ForceMode.VelocityChange: m_Velocity += force; break;
            }
        }

        /// <summary>Pushes away from the explosion, fading linearly to nothing at radius (0 = no fall-off).</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius,
                                      float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            // upwardsModifier is ignored here, while Unity lowers the explosion centre by that
            // amount to add lift.
            var dir = position - explosionPosition;
            var distance = dir.magnitude;
            if (explosionRadius > 0f && distance > explosionRadius) return;
            var falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            AddForce((distance > 1e-5f ? dir / distance : Vector3.zero) * explosionForce * falloff, mode);
        }

        internal void Step(float dt)
        {
            m_Velocity += m_Acceleration * dt;
            m_Acceleration = Vector3.zero;
            if (useGravity) m_Velocity += Physics.gravity * dt;
            m_Velocity *= Mathf.Max(0f, 1f - drag * dt);
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) m_Velocity.z = 0;
            if (m_Velocity != Vector3.zero) transform.position += m_Velocity * dt;
        }
    }

    public sealed class Rigidbody2D : Component
    {
        public float mass = 1f;
        public float drag;
        public float gravityScale = 1f;

        [NonSerialized] Vector2 m_Velocity;
        [NonSerialized] Vector2 m_Acceleration;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) m_Velocity += force / mass;
            else m_Acceleration += force / mass;
        }

        internal void Step(float dt)
        {
            m_Velocity += (m_Acceleration + Physics2D.gravity * gravityScale) * dt;
            m_Acceleration = Vector2.zero;
            m_Velocity *= Mathf.Max(0f, 1f - drag * dt);
            if (m_Velocity != Vector2.zero)
            {
                var p = transform.position;
                transform.position = new Vector3(p.x + m_Velocity.x * dt, p.y + m_Velocity.y * dt, p.z);
            }
        }
    }
}
