// Stand-in for Unity's Dropdown (UnityEngine.UI): a list of text options and the chosen index, raising onValueChanged when it changes.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        List<string> m_Options = new List<string>();
        int m_Value;
        // The Text that shows the chosen option, when the dropdown has one.
        Text m_CaptionText;
        DropdownEvent m_OnValueChanged = new DropdownEvent();

        public DropdownEvent onValueChanged { get { return m_OnValueChanged; } }

        /// <summary>The chosen index, kept within the options; a change calls onValueChanged. Ignored while there are no options.</summary>
        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value || m_Options.Count == 0)
                    return;
                m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
                RefreshShownValue();
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        /// <summary>Removes all options and goes back to the first index without raising onValueChanged.</summary>
        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        public void AddOptions(List<string> options)
        {
            m_Options.AddRange(options);
            RefreshShownValue();
        }

        void RefreshShownValue()
        {
            if (m_CaptionText != null)
                m_CaptionText.text = m_Options.Count > 0 ? m_Options[Mathf.Clamp(m_Value, 0, m_Options.Count - 1)] : "";
        }
    }
}
