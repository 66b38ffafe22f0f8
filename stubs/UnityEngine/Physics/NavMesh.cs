// Stand-in for UnityEngine.AI (NavMesh, NavMeshAgent, NavMeshHit): agents walk straight to their destination on the level's plane; every point is on the mesh.
using System;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>Every point counts as on the mesh: the answer is the sampled point itself.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }

    public sealed class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool updateRotation = true;
        public bool updateUpAxis = true;

        [NonSerialized] Vector3 m_Destination;
        [NonSerialized] bool m_HasPath;

        public bool isOnNavMesh => enabled && gameObject.activeInHierarchy;

        /// <summary>Disabling or deactivating the agent drops its path, as in the engine.</summary>
        internal override void EngineDisabled() => m_HasPath = false;

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh) return false;
            m_Destination = target;
            m_HasPath = true;
            return true;
        }

        /// <summary>Moves straight toward the destination at speed, stopping on it; the mesh is the level's plane, so z stays.</summary>
        internal override void EngineTick(float dt)
        {
            if (!m_HasPath) return;
            var to = m_Destination - transform.position;
            to.z = 0;
            var distance = to.magnitude;
            if (distance <= 1e-4f) return;
            transform.position += distance <= speed * dt ? to : to / distance * speed * dt;
        }
    }
}
