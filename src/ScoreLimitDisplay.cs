using UnityEngine;
using UnityEngine.UI;
// this UI element displays the current deathmatch score to win - still uses deathmatch score limit and not a new ARCADEscorelimit, since that's not currently tuneable
public class ScoreLimitDisplay : MonoBehaviour {
	Text myText;

	void Start() {
		myText = GetComponent<Text>();
		LocalizationDictionary.SetFontForCurrentLanguage (myText);
		// The label comes from the deathmatch score limit, whatever the mode.
		myText.text = LocalizationDictionary.GetTextFromKey( "firstToTen") + " "+StatsManager.deathMatchScoreLimit.ToString();
	}
}
