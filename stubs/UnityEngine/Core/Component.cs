// Stand-in for UnityEngine.Component and UnityEngine.Behaviour: the parts attached to a GameObject.

namespace UnityEngine
{
    public class Component : Object
    {
        internal bool awoken, started, deferred;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

        /// <summary>Once per frame for live scene components on active objects (enabled, if a Behaviour).</summary>
        internal virtual void EngineTick(float dt) { }
        /// <summary>When the component is really destroyed.</summary>
        internal virtual void EngineDestroyed() { }
        /// <summary>When the component becomes enabled and active in a scene (as OnEnable would).</summary>
        internal virtual void EngineEnabled() { }
        /// <summary>When the component stops being enabled and active (as OnDisable would).</summary>
        internal virtual void EngineDisabled() { }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public virtual bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (gameObject != null && awoken && !destroyed && gameObject.activeInHierarchy && !gameObject.isAsset)
                    Engine.EnableChanged(this, value);
            }
        }

        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }
}
