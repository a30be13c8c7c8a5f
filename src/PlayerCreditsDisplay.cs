/*
 * Writes each player's credit count, or Free Play, into one text field per player every frame, and
 * keeps the inspector array at four slots.
 */
using UnityEngine;
using UnityEngine.UI;


public class PlayerCreditsDisplay : MonoBehaviour {
    public Text[] displayOutputForEachPlayer;

    private void Update() {
        for (int i = 0; i < displayOutputForEachPlayer.Length; i++) {
            if (displayOutputForEachPlayer[i] != null) {
                if (ArcadeBackendSettings.machineSettings.freePlay) {
                    displayOutputForEachPlayer[i].text = "Free Play";
                } else {
                    // Slot i shows player i+1, for example "CREDITS: 1 / 2" for one credit when a
                    // game costs two.
                    displayOutputForEachPlayer[i].text = "CREDITS: " + ArcadeMachineCommunication.instance.GetPlayerCredits(i+1).ToString() + " / " + ArcadeBackendSettings.machineSettings.creditsPerGame;
                }
            }else {
                Debug.LogError("No Text to display credits");
            }
        }
    }

    private void OnValidate() {
        // Resizes to exactly four and keeps existing entries by index. Six entries keep the first
        // four, and two entries keep both and leave two empty.
        if(displayOutputForEachPlayer == null || displayOutputForEachPlayer.Length != 4) {
            Text[] newList = new Text[4];
            for (int i = 0; i < 4; i++) {
                if(displayOutputForEachPlayer != null && displayOutputForEachPlayer.Length > i) {
                    newList[i] = displayOutputForEachPlayer[i];
                }
            }
            displayOutputForEachPlayer = newList;
        }
    }
}
