// Stand-in for Unity's Component: the part of a GameObject, reaching its siblings, tag and messages.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }

        public Transform transform { get { return m_GameObject == null ? null : m_GameObject.transform; } }

        /// <summary>
        /// Without a GameObject the component keeps its own name; in Unity every component has a
        /// GameObject, and this is always that object's name.
        /// </summary>
        public override string name
        {
            get { return m_GameObject == null ? base.name : m_GameObject.name; }
            set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; }
        }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return m_GameObject.GetComponents(type); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        /// <summary>
        /// For parents this stub has only this generic form; Unity also has
        /// GetComponentInParent(Type) and GetComponentsInParent.
        /// </summary>
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

        public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }

        /// <summary>Engine hook: each fixed step, after the scripts' FixedUpdate.</summary>
        internal virtual void OnEngineFixedUpdate() { }

        /// <summary>Engine hook: each frame, after the scripts' Update and coroutines, before LateUpdate.</summary>
        internal virtual void OnEngineUpdate() { }

        /// <summary>Engine hook: each frame, after LateUpdate.</summary>
        internal virtual void OnEngineLateUpdate() { }

        /// <summary>Whether the engine hooks run for this component now.</summary>
        internal bool IsEngineActive()
        {
            if (m_Destroyed || m_GameObject == null || !m_GameObject.activeInHierarchy)
                return false;
            Behaviour b = this as Behaviour;
            return b == null || b.enabled;
        }
    }
}
