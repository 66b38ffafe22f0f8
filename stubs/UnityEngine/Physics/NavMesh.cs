// Stand-in for UnityEngine.AI (NavMesh, NavMeshAgent, NavMeshHit): agents walk straight to their destination; every point is on the mesh.
using System;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public int mask { get; set; }
        public bool hit { get; set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>Every point counts as on the mesh: the answer is the sampled point itself.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, distance = 0f, mask = areaMask, hit = true };
            return true;
        }
    }

    public sealed class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool updatePosition = true;
        public bool updateRotation = true;
        public bool updateUpAxis = true;
        public bool isStopped;

        [NonSerialized] Vector3 m_Destination;
        [NonSerialized] bool m_HasPath;
        [NonSerialized] Vector3 m_Velocity;

        public bool isOnNavMesh => enabled && gameObject.activeInHierarchy;

        /// <summary>Disabling or deactivating the agent drops its path, as in the engine.</summary>
        internal override void EngineDisabled() => ResetPath();

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh) return false;
            m_Destination = target;
            m_HasPath = true;
            return true;
        }

        public void ResetPath() { m_HasPath = false; m_Velocity = Vector3.zero; }

        /// <summary>Moves straight toward the destination at speed, stopping on it (or within stoppingDistance).</summary>
        internal override void EngineTick(float dt)
        {
            if (!m_HasPath || isStopped) { m_Velocity = Vector3.zero; return; }
            var to = m_Destination - transform.position;
            var distance = to.magnitude;
            var step = speed * dt;
            if (distance <= Mathf.Max(stoppingDistance, 1e-4f)) { m_Velocity = Vector3.zero; return; }
            if (distance <= step + stoppingDistance)
            {
                if (updatePosition) transform.position = m_Destination - to / distance * stoppingDistance;
                m_Velocity = Vector3.zero;
                return;
            }
            m_Velocity = to / distance * speed;
            if (updatePosition) transform.position += m_Velocity * dt;
        }
    }
}
