// Stand-in for Unity's UnityEvent (UnityEngine.Events): an event without arguments whose runtime listeners are called in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent
    {
        // Runtime listeners are not serialized: a copy made by Instantiate starts without them, as in Unity.
        [NonSerialized] List<UnityAction> m_Calls;

        public void AddListener(UnityAction call)
        {
            if (m_Calls == null)
                m_Calls = new List<UnityAction>();
            m_Calls.Add(call);
        }

        /// <summary>Removes every registration of the same target and method.</summary>
        public void RemoveListener(UnityAction call)
        {
            if (m_Calls != null)
                m_Calls.RemoveAll(c => c == call);
        }

        /// <summary>Calls the listeners registered when the call starts; changes made by them apply to the next call.</summary>
        public void Invoke()
        {
            if (m_Calls == null || m_Calls.Count == 0)
                return;
            foreach (UnityAction call in m_Calls.ToArray())
                call();
        }
    }
}
