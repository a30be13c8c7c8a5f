// Stand-in for Unity's Selectable (UnityEngine.UI): the base of UI controls that can be selected, interactable or not.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        bool m_Interactable = true;
        SpriteState m_SpriteState;

        /// <summary>Turning it off while selected clears the EventSystem's selection, as in Unity.</summary>
        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value)
                    return;
                m_Interactable = value;
                if (!m_Interactable && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                    EventSystem.current.SetSelectedGameObject(null);
            }
        }

        public SpriteState spriteState
        {
            get { return m_SpriteState; }
            set { m_SpriteState = value; }
        }

        /// <summary>Active, enabled and interactable: a press or submit acts on it.</summary>
        internal bool IsUsable() { return isActiveAndEnabled && m_Interactable; }
    }
}
