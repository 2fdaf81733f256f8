// Stand-in for Unity's GameObject: components, active state, Find, tags, layers and messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_keepOnLoad;
        internal bool m_isAsset;
        private Transform m_transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            tag = "Untagged";
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            Host.Register(this);
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Rigidbody rigidbody
        {
            get { return GetComponent<Rigidbody>(); }
        }

        public string tag { get; set; }

        public int layer { get; set; }

        public Camera camera
        {
            get { return GetComponent<Camera>(); }
        }

        public Animation animation
        {
            get { return GetComponent<Animation>(); }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.parent)
                {
                    if (!t.gameObject.m_activeSelf)
                    {
                        return false;
                    }
                }
                return !m_destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (value == m_activeSelf)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            m_activeSelf = value;
            if (activeInHierarchy != wasActive)
            {
                Host.HierarchyActivityChanged(this, !wasActive);
            }
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.m_Type0) == null)
                {
                    AddComponent(required.m_Type0);
                }
            }
            Component c = Host.CreateComponent(type);
            c.m_gameObject = this;
            m_components.Add(c);
            Host.ComponentAdded(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(string className)
        {
            Type type = Host.FindType(className);
            return type != null ? AddComponent(type) : null;
        }

        public Component GetComponent(Type type)
        {
            return m_components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_destroyed);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(string type)
        {
            Type t = Host.FindType(type);
            return t != null ? GetComponent(t) : null;
        }

        public Component[] GetComponents(Type type)
        {
            return m_components.Where(c => type.IsInstanceOfType(c) && !c.m_destroyed).ToArray();
        }

        public T[] GetComponents<T>()
        {
            return GetComponents(typeof(T)).Cast<T>().ToArray();
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentsInChildren(type, false).FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return (T)(object)GetComponentInChildren(typeof(T));
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            Collect(type, includeInactive, found);
            return found.ToArray();
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return GetComponentsInChildren(type, false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        private void Collect(Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            found.AddRange(GetComponents(type));
            foreach (Transform child in m_transform.m_children)
            {
                child.gameObject.Collect(type, includeInactive, found);
            }
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = Host.Send(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void BroadcastMessage(string methodName)
        {
            BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            BroadcastMessage(methodName, null, options);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = false;
            foreach (GameObject go in Host.Hierarchy(this).Where(g => g.activeInHierarchy).ToList())
            {
                received |= Host.Send(go, methodName, parameter);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
            }
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                // a path: from a root object when it starts with '/', else from any object of the first name
                bool fromRoot = name.StartsWith("/");
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject root in Host.AllGameObjects().Where(g => (!fromRoot || g.transform.parent == null) && g.name == parts[0] && g.activeInHierarchy))
                {
                    Transform t = parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
                    if (t != null && t.gameObject.activeInHierarchy)
                    {
                        return t.gameObject;
                    }
                }
                return null;
            }
            return Host.AllGameObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Host.AllGameObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }
}
