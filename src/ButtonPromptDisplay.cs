using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One button prompt (e.g. a message's submit button): shows the sprite for the current display
/// type of ButtonPromptDictionary while enabled, and follows its changes.
/// </summary>
public class ButtonPromptDisplay : MonoBehaviour
{
    public Image targetImage;

    public Sprite keyboardPrompt;
    public Sprite xbox360Prompt;
    public Sprite xboxOnePrompt;
    public Sprite playstation4Prompt;

    void OnEnable()
    {
        if (targetImage == null)
            targetImage = GetComponent<Image>();

        ButtonPromptDictionary.OnDisplayTypeChanged += UpdatePrompt;
        UpdatePrompt();
    }

    void OnDisable()
    {
        ButtonPromptDictionary.OnDisplayTypeChanged -= UpdatePrompt;
    }

    void UpdatePrompt()
    {
        if (targetImage == null)
            return;

        Sprite prompt;
        if (ButtonPromptDictionary.showKeyboard)
        {
            prompt = keyboardPrompt;
        }
        else
        {
            switch (ButtonPromptDictionary.controllerType)
            {
                case ControllerDisplayType.XboxOne:
                    prompt = xboxOnePrompt;
                    break;
                case ControllerDisplayType.Playstation4:
                    prompt = playstation4Prompt;
                    break;
                default:
                    prompt = xbox360Prompt;
                    break;
            }
        }

        // A prompt left unset keeps the sprite the image already has.
        if (prompt != null)
            targetImage.sprite = prompt;
    }
}
