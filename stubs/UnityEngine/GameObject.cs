// Stand-in for the Unity engine: GameObject, Component and Behaviour.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A named object holding components; its transform (always a RectTransform) is the first.
    /// Objects loaded as prefab templates are assets: outside the scene, with no life cycle.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal readonly bool scene;

        public GameObject(string name) : this(name, true)
        {
            StandIn.roots.Add(this);
        }

        internal GameObject(string name, bool scene)
        {
            this.name = name;
            this.scene = scene;
            Attach(new RectTransform());
        }

        public Transform transform => (Transform)components[0];
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string tag) => this.tag == tag;
        public bool activeSelf => active;

        public bool activeInHierarchy
        {
            get { return scene && active && !destroyed && (transform._parent == null || transform._parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy)
            {
                Sync();
            }
        }

        /// <summary>Runs Awake/OnEnable/OnDisable below here to match the active state.</summary>
        internal void Sync()
        {
            foreach (Component c in components.ToArray())
            {
                (c as MonoBehaviour)?.Refresh();
            }
            foreach (Transform t in transform.children.ToArray())
            {
                if (t.gameObject.active)
                {
                    t.gameObject.Sync();
                }
            }
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.m_Type0) == null)
                {
                    AddComponent(r.m_Type0);
                }
            }
            var c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            (c as MonoBehaviour)?.Refresh();
            return c;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>Searches this object and its descendants; inactive descendants are skipped unless asked.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            // This object's own components are always added, even when it is inactive; only
            // children are checked, and then by their own active flag. Unity, with includeInactive
            // false, counts only objects that are active in the hierarchy.
            found.AddRange(components.OfType<T>());
            foreach (Transform t in transform.children)
            {
                if (includeInactive || t.gameObject.active)
                {
                    t.gameObject.Collect(found, includeInactive);
                }
            }
        }

        /// <summary>Calls the named method, public or not, on every MonoBehaviour here that has it.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour)
                {
                    StandIn.Call(c, methodName, value);
                }
            }
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public bool CompareTag(string tag) => go.CompareTag(tag);
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled != value)
                {
                    m_Enabled = value;
                    (this as MonoBehaviour)?.Refresh();
                }
            }
        }

        public bool isActiveAndEnabled => m_Enabled && go != null && go.activeInHierarchy;
    }
}
