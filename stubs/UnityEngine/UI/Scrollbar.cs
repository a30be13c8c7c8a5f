// Stand-in for Unity's Scrollbar (UnityEngine.UI): a value between 0 and 1 that raises onValueChanged when it changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float> { }

        float m_Value;
        ScrollEvent m_OnValueChanged = new ScrollEvent();

        public ScrollEvent onValueChanged { get { return m_OnValueChanged; } }

        /// <summary>Kept between 0 and 1; a change calls onValueChanged with the new value.</summary>
        public float value
        {
            get { return m_Value; }
            set
            {
                float old = m_Value;
                m_Value = Mathf.Clamp01(value);
                if (old != m_Value)
                    m_OnValueChanged.Invoke(m_Value);
            }
        }
    }
}
