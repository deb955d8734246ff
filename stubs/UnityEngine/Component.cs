// Stands in for the Unity engine: Component and Behaviour.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal long m_Sequence;       // creation order
        internal bool m_Awoken;         // Awake was called
        internal bool m_EnabledState;   // OnEnable was called last (not OnDisable)
        internal bool m_Started;
        internal bool m_Held;           // waits in the engine's list for Awake

        public GameObject gameObject { get { return m_GameObject; } }

        public Transform transform { get { return m_GameObject.transform; } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }

        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }

        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }

        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }

        // Hooks for other stand-ins in this assembly; they run before the message of the same name.
        internal virtual void StandInAwake() { }
        internal virtual void StandInEnable() { }
        internal virtual void StandInDisable() { }
        internal virtual void StandInDestroy() { }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                Engine.Refresh(this);
            }
        }
    }
}
