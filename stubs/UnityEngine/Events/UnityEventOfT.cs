// Stand-in for Unity's UnityEvent<T0> (UnityEngine.Events): an event with one argument, the base of the UI's value-changed events.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEvent<T0>
    {
        // Runtime listeners are not serialized: a copy made by Instantiate starts without them, as in Unity.
        [NonSerialized] List<UnityAction<T0>> m_Calls;

        public void AddListener(UnityAction<T0> call)
        {
            if (m_Calls == null)
                m_Calls = new List<UnityAction<T0>>();
            m_Calls.Add(call);
        }

        /// <summary>Calls the listeners registered when the call starts; changes made by them apply to the next call.</summary>
        public void Invoke(T0 arg0)
        {
            if (m_Calls == null || m_Calls.Count == 0)
                return;
            foreach (UnityAction<T0> call in m_Calls.ToArray())
                call(arg0);
        }
    }
}
