// Stand-in for Unity's EventSystem (UnityEngine.EventSystems): the current selection, with select events sent to the new one.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        // Enabled EventSystems, the current one first (Unity keeps the same list).
        internal static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

        [NonSerialized] GameObject m_CurrentSelected;
        [NonSerialized] bool m_SelectionGuard;

        public static EventSystem current
        {
            get { return s_EventSystems.Count > 0 ? s_EventSystems[0] : null; }
        }

        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }

        /// <summary>True while SetSelectedGameObject is sending its events.</summary>
        public bool alreadySelecting { get { return m_SelectionGuard; } }

        /// <summary>The first enabled input module on this object.</summary>
        public BaseInputModule currentInputModule
        {
            get
            {
                foreach (BaseInputModule m in GetComponents<BaseInputModule>())
                    if (m.isActiveAndEnabled)
                        return m;
                return null;
            }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        internal void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            try
            {
                if (selected == m_CurrentSelected)
                    return;
                m_CurrentSelected = selected;
                ExecuteEvents.Execute<ISelectHandler>(m_CurrentSelected, h => h.OnSelect(pointer));
            }
            finally
            {
                m_SelectionGuard = false;
            }
        }

        protected virtual void OnEnable()
        {
            s_EventSystems.Add(this);
        }

        protected virtual void OnDisable()
        {
            s_EventSystems.Remove(this);
        }
    }
}
