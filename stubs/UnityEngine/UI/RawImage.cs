// Stand-in for Unity's RawImage (UnityEngine.UI): a UI element that shows a texture.
namespace UnityEngine.UI
{
    public class RawImage : Graphic
    {
        Texture m_Texture;

        public Texture texture
        {
            get { return m_Texture; }
            set { m_Texture = value; }
        }
    }
}
