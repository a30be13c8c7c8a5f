// Stand-in for Unity's UI Text (UnityEngine.UI): the string shown and its font; the host's screen prints it when it changes.
using System;

namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        string m_Text = "";
        Font m_Font;

        // The content last printed by UIScreen.TakeChangedTexts; a copy starts unprinted.
        [NonSerialized] internal string m_Printed;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public Font font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }
    }
}
