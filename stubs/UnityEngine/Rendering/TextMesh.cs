// Stand-in for Unity's TextMesh (UnityEngine): 3D text; holds its string and font size.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        [SerializeField] string m_Text = "";
        int m_FontSize;

        public string text { get { return m_Text; } set { m_Text = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
    }
}
