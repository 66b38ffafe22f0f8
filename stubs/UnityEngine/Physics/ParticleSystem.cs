// Stand-in for UnityEngine.ParticleSystem (+ modules, MinMaxCurve, ParticleCollisionEvent, stop enums): play state and timing only, no particles.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmitting = 1 }
    public enum ParticleSystemStopAction { None = 0, Destroy = 2 }

    public struct ParticleCollisionEvent { }

    public sealed class ParticleSystem : Component
    {
        // Configuration (copied by Instantiate).
        public float duration = 5f;
        public bool loop = true;
        public bool playOnAwake = true;
        public ParticleSystemStopAction stopAction;
        public bool emissionEnabled = true;
        public MinMaxCurve rateOverTime = 10f;

        // Run-time state.
        [NonSerialized] bool m_Initialized, m_Playing, m_Paused;
        [NonSerialized] float m_Time;
        [NonSerialized] Dictionary<GameObject, List<ParticleCollisionEvent>> m_Collisions;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        public bool isPlaying { get { Init(); return m_Playing; } }
        public bool isStopped { get { Init(); return !m_Playing && !m_Paused; } }

        /// <summary>playOnAwake: the system starts playing each time it becomes active in a scene; deactivating stops it.</summary>
        internal override void EngineEnabled()
        {
            m_Initialized = true;
            if (playOnAwake) { m_Playing = true; m_Paused = false; m_Time = 0f; }
        }

        internal override void EngineDisabled() { m_Playing = false; m_Paused = false; m_Time = 0f; }

        /// <summary>For a query before the system was first enabled (e.g. from an Awake running earlier).</summary>
        void Init()
        {
            if (m_Initialized || gameObject == null || gameObject.isAsset || !gameObject.activeInHierarchy) return;
            m_Initialized = true;
            if (playOnAwake) { m_Playing = true; m_Time = 0f; }
        }

        public void Play(bool withChildren = true)
        {
            foreach (var ps in Family(withChildren))
            {
                ps.Init();
                if (!ps.m_Playing) { ps.m_Time = ps.m_Paused ? ps.m_Time : 0f; ps.m_Playing = true; }
                ps.m_Paused = false;
            }
        }

        /// <summary>Stops at once (there are no live particles to wait for), then runs the stop action.</summary>
        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (var ps in Family(withChildren))
            {
                ps.Init();
                if (ps.m_Playing || ps.m_Paused) ps.Stopped();
            }
        }

        IEnumerable<ParticleSystem> Family(bool withChildren) =>
            withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };

        void Stopped()
        {
            m_Playing = false;
            m_Paused = false;
            m_Time = 0f;
            if (stopAction == ParticleSystemStopAction.Destroy) Destroy(gameObject);
        }

        /// <summary>Advances the play time; a non-looping system stops once its duration has passed.</summary>
        internal override void EngineTick(float dt)
        {
            Init();
            if (!m_Playing) return;
            m_Time += dt;
            if (!loop && m_Time >= duration) Stopped();
            else if (loop && duration > 0f && m_Time >= duration) m_Time %= duration;
        }

        /// <summary>
        /// Host/test hook standing in for a particle hitting target: queues the event, then sends OnParticleCollision
        /// to this system's object (argument: target) and to target (argument: this system's object), as the engine does.
        /// </summary>
        public void AddCollisionEvent(GameObject target)
        {
            m_Collisions ??= new Dictionary<GameObject, List<ParticleCollisionEvent>>(ReferenceComparer.Instance);
            if (!m_Collisions.TryGetValue(target, out var list)) m_Collisions[target] = list = new List<ParticleCollisionEvent>();
            list.Add(new ParticleCollisionEvent());
            try
            {
                gameObject.Message("OnParticleCollision", target);
                target.Message("OnParticleCollision", gameObject);
            }
            finally { m_Collisions.Remove(target); }
        }

        /// <summary>Fills collisionEvents with the events queued against go; returns their number.</summary>
        public int GetCollisionEvents(GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            if (m_Collisions != null && go is not null && m_Collisions.TryGetValue(go, out var list)) collisionEvents.AddRange(list);
            return collisionEvents.Count;
        }

        sealed class ReferenceComparer : IEqualityComparer<GameObject>
        {
            internal static readonly ReferenceComparer Instance = new ReferenceComparer();
            public bool Equals(GameObject a, GameObject b) => ReferenceEquals(a, b);
            public int GetHashCode(GameObject o) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o);
        }

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) => this.system = system;

            public float duration { get => system.duration; set => system.duration = value; }
            public bool loop { get => system.loop; set => system.loop = value; }
            public bool playOnAwake { get => system.playOnAwake; set => system.playOnAwake = value; }
            public ParticleSystemStopAction stopAction { get => system.stopAction; set => system.stopAction = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) => this.system = system;

            public bool enabled { get => system.emissionEnabled; set => system.emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => system.rateOverTime; set => system.rateOverTime = value; }
        }

        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) => this.constant = constant;
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
    }
}
