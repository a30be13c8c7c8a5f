// Stand-in for Unity's BaseEventData (UnityEngine.EventSystems): the data an event handler receives from the EventSystem.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }

        /// <summary>The EventSystem's current selection (the new one, inside OnSelect).</summary>
        public GameObject selectedObject
        {
            get { return m_EventSystem == null ? null : m_EventSystem.currentSelectedGameObject; }
        }
    }
}
