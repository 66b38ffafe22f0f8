// Stand-in for UnityEngine.GameObject: components, activation, tags, messages and scene look-ups.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool assetRoot, dontDestroyOnLoad;
        string m_Tag = "Untagged";

        public Transform transform { get; internal set; }
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is kept; Unity rejects layers outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag here; Unity throws for a tag not defined in its tag
        /// manager.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = value ?? "Untagged"; }
        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (!t.gameObject.activeSelf) return false;
                return true;
            }
        }

        /// <summary>Prefab or other asset outside the scene (its root was made by EngineHost.Asset).</summary>
        internal bool isAsset => transform.root.gameObject.assetRoot;

        /// <summary>Every live scene object (not assets, not destroyed), active or not, in creation order.</summary>
        internal static IEnumerable<GameObject> SceneObjects => Engine.objects.Where(o => !o.destroyed && !o.isAsset).ToList();

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            this.components.Add(transform);
            Engine.objects.Add(this);
            foreach (var type in components) AddComponent(type);
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy) Engine.ActivationChanged(this, !was);
        }

        public bool CompareTag(string tag) => m_Tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && transform is not RectTransform) transform.ReplaceWith(new RectTransform());
                return transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.Added(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t) return t;
            return default;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            if (includeInactive || activeInHierarchy) Collect(this, found, includeInactive);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found, bool includeInactive)
        {
            found.AddRange(go.components.OfType<T>());
            foreach (var child in go.transform.children)
                if (includeInactive || child.gameObject.activeSelf) Collect(child.gameObject, found, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        /// <summary>
        /// A message nobody receives is ignored here; Unity's SendMessage, whose default option is
        /// RequireReceiver, logs an error when no component has the method.
        /// </summary>
        public void SendMessage(string methodName) => Message(methodName, null);

        /// <summary>Calls the named method (any access level, inherited too) on every MonoBehaviour here, if active.</summary>
        internal void Message(string method, object arg)
        {
            if (destroyed || !activeInHierarchy) return;
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
                if (!b.destroyed) Engine.Call(b, method, arg);
        }

        /// <summary>An active scene object by name, or by path "root/child/...".</summary>
        public static GameObject Find(string name)
        {
            int slash = name.TrimStart('/').IndexOf('/');
            string first = slash < 0 ? name.TrimStart('/') : name.TrimStart('/').Substring(0, slash);
            foreach (var go in SceneObjects)
            {
                if (!go.activeInHierarchy || go.name != first || (slash >= 0 && go.transform.parent != null)) continue;
                if (slash < 0) return go;
                var t = go.transform.Find(name.TrimStart('/').Substring(slash + 1));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => SceneObjects.Where(o => o.activeInHierarchy && o.CompareTag(tag)).ToArray();
    }
}
