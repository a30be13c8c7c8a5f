// Stand-in for Unity's Outline effect (UnityEngine.UI): the outline colour of a UI element.
namespace UnityEngine.UI
{
    public class Outline : MonoBehaviour
    {
        Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

        public Color effectColor
        {
            get { return m_EffectColor; }
            set { m_EffectColor = value; }
        }
    }
}
