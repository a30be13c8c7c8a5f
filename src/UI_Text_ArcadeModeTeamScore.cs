/*
 * Shows the arcade team score as a whole number once, when the component starts.
 */
using UnityEngine;
using ArrowHeads;
using UnityEngine.UI;

public class UI_Text_ArcadeModeTeamScore : MonoBehaviour
{
    public Text displayText;

    void Start()
    {
        UpdateText();
    }

    public void UpdateText()
    {
        // The cast truncates toward zero, so 1234.9 shows as 1234.
        displayText.text = ((int)ArcadeScoreKeeper.GetTeamScore()).ToString();
    }
}
