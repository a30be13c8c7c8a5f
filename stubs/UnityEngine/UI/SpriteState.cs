// Stand-in for Unity's SpriteState (UnityEngine.UI): the sprites a Selectable swaps to per state.
namespace UnityEngine.UI
{
    public struct SpriteState
    {
        Sprite m_HighlightedSprite;
        Sprite m_PressedSprite;
        Sprite m_DisabledSprite;

        public Sprite highlightedSprite { get { return m_HighlightedSprite; } set { m_HighlightedSprite = value; } }
        public Sprite pressedSprite { get { return m_PressedSprite; } set { m_PressedSprite = value; } }
        public Sprite disabledSprite { get { return m_DisabledSprite; } set { m_DisabledSprite = value; } }
    }
}
