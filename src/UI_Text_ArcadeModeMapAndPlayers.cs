/*
 * Shows the last arcade level's localised name and the player count. The word player or players
 * depends on the count.
 */
using UnityEngine;
using ArrowHeads;
using UnityEngine.UI;

public class UI_Text_ArcadeModeMapAndPlayers : MonoBehaviour
{
    public Text displayText;

    void Start()
    {
        UpdateText();
        // The font is set after the text, so it applies to whatever the text now holds.
        LocalizationDictionary.SetFontForCurrentLanguage(displayText);
    }

    public void UpdateText(string levelName, int numberOfPlayers)
    {
        // Any count other than 1, including 0, uses the plural key. Example: 3 shows the level
        // name, then "- 3" and the localised "players".
        if(numberOfPlayers != 1)
        {
            displayText.text = LocalizationDictionary.GetTextFromKey(levelName) + " - " + numberOfPlayers + " " + LocalizationDictionary.GetTextFromKey("players");
        }
        else
        {
            displayText.text = LocalizationDictionary.GetTextFromKey(levelName) + " - " + numberOfPlayers + " " + LocalizationDictionary.GetTextFromKey("player");
        }
    }

    public void UpdateText()
    {
        // When no level has been played or no one is playing, the text stays as it was.
        if (ArcadeScoreKeeper.lastArcadeLevelPlayed != null && PlayerManager.numberOfPlayersPlaying > 0)
        {
            UpdateText(ArcadeScoreKeeper.lastArcadeLevelPlayed, PlayerManager.numberOfPlayersPlaying);            
        }
    }
}
