/*
 * Holds a target Text and an after-prompt message set in the scene, and runs UpdateText once when
 * the component starts.
 */
using UnityEngine;
using ArrowHeads;
using UnityEngine.UI;

public class UI_Text_AM_VariablePaymentPrompt : MonoBehaviour
{
    public Text displayText;
    public string afterPromptMessage;

    void Start()
    {
        UpdateText();
    }

    public void UpdateText()
    {
        string responseKey = string.Empty;
    }
}
