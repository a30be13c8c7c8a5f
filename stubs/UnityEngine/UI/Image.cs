// Stand-in for Unity's UI Image (UnityEngine.UI): a sprite with a fill amount and direction.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        Sprite m_Sprite;
        float m_FillAmount = 1f;
        bool m_FillClockwise = true;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        /// <summary>How much of the image is shown, kept between 0 and 1.</summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        public bool fillClockwise
        {
            get { return m_FillClockwise; }
            set { m_FillClockwise = value; }
        }

        /// <summary>The texture drawn: the sprite's.</summary>
        public Texture mainTexture
        {
            get { return m_Sprite == null ? null : m_Sprite.texture; }
        }
    }
}
