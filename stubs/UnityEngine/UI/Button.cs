// Stand-in for Unity's UI Button (UnityEngine.UI): calls onClick when clicked or submitted while interactable.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } }

        /// <summary>
        /// Unlike Unity, which presses only on a left click, this ignores which button clicked.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Press();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            Press();
        }

        void Press()
        {
            if (IsUsable())
                m_OnClick.Invoke();
        }
    }
}
