// Stand-in for Unity's Sprite (UnityEngine): a blank sprite asset known by its name, on a blank texture of the same name.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        [SerializeField] Texture2D m_Texture;

        public Texture2D texture
        {
            get
            {
                if (m_Texture == null)
                    m_Texture = new Texture2D { name = name };
                return m_Texture;
            }
        }
    }
}
