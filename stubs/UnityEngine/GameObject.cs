// Stands in for the Unity engine: GameObject.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_Active = true;
        internal bool m_IsAssetRoot;
        internal bool m_DontDestroyOnLoad;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            m_Name = name;
            Engine.AddRoot(this);
            Engine.Attach(this, new Transform());
        }

        /// <summary>
        /// Any string is stored here, while Unity throws when the tag is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public Transform transform { get { return (Transform)m_Components[0]; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return m_Active; } }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = transform.parent;
                return m_Active && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        // An asset: a prefab or a part of one; it never gets lifecycle calls.
        internal bool IsAsset
        {
            get
            {
                Transform t = transform;
                while (t.parent != null)
                    t = t.parent;
                return t.gameObject.m_IsAssetRoot;
            }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value)
                return;
            m_Active = value;
            Engine.HierarchyChanged(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (require.m_Type0 != null && GetComponent(require.m_Type0) == null)
                    AddComponent(require.m_Type0);
            }
            if (typeof(Transform).IsAssignableFrom(type))
                return type == typeof(RectTransform) ? Transform.MakeRect(this) : transform;
            Component component = (Component)Activator.CreateInstance(type, true);
            Engine.Attach(this, component);
            return component;
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T found)
                    return found;
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_Components)
            {
                if (c is T found)
                    list.Add(found);
            }
            return list.ToArray();
        }

        // Depth first from this object; inactive objects are skipped.
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
                return default(T);
            T found = GetComponent<T>();
            if (found != null)
                return found;
            foreach (Transform child in transform.m_Children)
            {
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> list = new List<T>();
            CollectInChildren(list);
            return list.ToArray();
        }

        void CollectInChildren<T>(List<T> list)
        {
            if (!activeInHierarchy)
                return;
            list.AddRange(GetComponents<T>());
            foreach (Transform child in transform.m_Children)
                child.gameObject.CollectInChildren(list);
        }

        // By name, or by a path "a/b" (a leading "/" means from a root); active objects only.
        public static GameObject Find(string name)
        {
            bool fromRoot = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split('/');
            string rest = string.Join("/", parts, 1, parts.Length - 1);
            foreach (GameObject go in Engine.AllGameObjects)
            {
                if (go.m_Name != parts[0] || !go.activeInHierarchy || (fromRoot && go.transform.parent != null))
                    continue;
                if (parts.Length == 1)
                    return go;
                Transform found = go.transform.Find(rest);
                if (found != null && found.gameObject.activeInHierarchy)
                    return found.gameObject;
            }
            return null;
        }
    }
}
