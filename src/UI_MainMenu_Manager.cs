/*
 * Switches between the main menu canvas and a customization menu, and closes customization when
 * any local player releases Start while it is open. The inCustomizationMenu flag records which one
 * is showing, so Update only reacts during customization.
 */
using UnityEngine;

public class UI_MainMenu_Manager : MonoBehaviour {

    public CustomizationUI_MenuManager CustomizationMenu;
    public GameObject MainMenuCanvas;

    private bool inCustomizationMenu = false;

    private void Update() {
        if (PlayerManager.instance != null){
            for(int i = 0; i < PlayerManager.instance.LocalPlayers.Count; i++){
                // After the first exit clears inCustomizationMenu, later players releasing Start
                // in the same frame fail this check, so the exit runs once.
                if(PlayerManager.instance.LocalPlayers[i] != null && PlayerManager.instance.LocalPlayers[i].m_PlayerActions != null && PlayerManager.instance.LocalPlayers[i].m_PlayerActions.Start.WasReleased && inCustomizationMenu)
                {
                    ExitCustomizationMenu();
                }
            }
        }
    }

    public void EnableCustomizationMenu() {
        inCustomizationMenu = true;
        DisableMainMenu();
        CustomizationMenu.StartCustomization();
    }
    public void ExitCustomizationMenu() {
        inCustomizationMenu = false;
        EnableMainMenu();
        CustomizationMenu.StopCustomization();
    }
    public void EnableMainMenu() {
        MainMenuCanvas.SetActive(true);
    }
    public void DisableMainMenu() {
        MainMenuCanvas.SetActive(false);
    }
}
