/*
 * Toggle button that sets every local player ready or not ready at once. It swaps its sprites and
 * label to offer the opposite action. If no local player has joined, it queues a message instead.
 */
using UnityEngine;
using ArrowHeads;
using UnityEngine.UI;

public class UI_ReadyButton : MonoBehaviour
{
    /// <summary>
    /// Each array needs at least four sprites, in order: normal, highlighted, pressed, disabled.
    /// </summary>
    public Sprite[] ReadySprites;
    public Sprite[] UnReadySprites;

    public Text m_Text;

    private enum Mode
    {
        Ready,
        UnReady
    }
    /// <summary>
    /// Starts UnReady, so the first press marks the local players ready.
    /// </summary>
    private Mode m_Mode = Mode.UnReady;

    public void TogglePlayerReadyState()
    {
        if (PlayerManager.numberOfLocalArrowHeadsPlayers > 0)
        {
            Image m_Image = GetComponent<Image>();
            Button m_Button = GetComponent<Button>();
            SpriteState m_SpriteState;
            m_SpriteState = new SpriteState();

            switch (m_Mode)
            {
                // Leaving Ready: players become not ready, and the button shows the READY look so
                // the next press readies them again.
                case Mode.Ready:
                    foreach (ArrowHeadsPlayerLink localPlayer in PlayerManager.instance.LocalPlayers)
                    {
                        localPlayer.m_ArrowHeadsPlayer.m_Ready = false;
                    }

                    m_Image.sprite = ReadySprites[0];
                    m_SpriteState.highlightedSprite = ReadySprites[1];
                    m_SpriteState.pressedSprite = ReadySprites[2];
                    m_SpriteState.disabledSprite = ReadySprites[3];
                    m_Button.spriteState = m_SpriteState;

                    m_Text.text = "READY";

                    m_Mode = Mode.UnReady;
                    break;
                case Mode.UnReady:
                    foreach (ArrowHeadsPlayerLink localPlayer in PlayerManager.instance.LocalPlayers)
                    {
                        localPlayer.m_ArrowHeadsPlayer.m_Ready = true;
                    }

                    m_Image.sprite = UnReadySprites[0];
                    m_SpriteState.highlightedSprite = UnReadySprites[1];
                    m_SpriteState.pressedSprite = UnReadySprites[2];
                    m_SpriteState.disabledSprite = UnReadySprites[3];
                    m_Button.spriteState = m_SpriteState;

                    m_Text.text = "UNREADY";

                    m_Mode = Mode.Ready;
                    break;
            }
        }
        else
        {
            // Nothing is toggled and the mode stays the same until a local player joins.
            MessageDisplayer.QueueMessage(new Message(LocalizationDictionary.GetTextFromKey("needJoin"), Message.Location.Middle, Message.Duration.One));
        }
    }
}
