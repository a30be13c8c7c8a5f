/*
 * Shows arcade wave progress as current over total, or a completion message once the current wave
 * reaches the total.
 */
using UnityEngine;
using ArrowHeads;
using UnityEngine.UI;

public class UI_Text_ArcadeModeWaveDisplay : MonoBehaviour
{
    public Text displayText;

    void Start()
    {
        UpdateText();
        LocalizationDictionary.SetFontForCurrentLanguage(displayText);
    }

    public void UpdateText()
    {
        if(ArcadeScoreKeeper.currentWave >= ArcadeScoreKeeper.totalWaves)
        {
            // This message is a fixed English string rather than a localised key.
            displayText.text = "All Waves Complete!";
        }
        else
        {
            // Example: wave 3 of 10 shows the localised wave word followed by "3 / 10".
            displayText.text = LocalizationDictionary.GetTextFromKey("wave") + " " + ArcadeScoreKeeper.currentWave.ToString() + " / " + ArcadeScoreKeeper.totalWaves.ToString();
        }
    }
}
