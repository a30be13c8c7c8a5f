/*
 * Runs the lobby's menu system. A Start press from any filled player slot toggles it; entering
 * blocks character input and joining, sets the game flow state to InMenu and subscribes to held
 * cancel for backward navigation, and exiting undoes these steps. While the system is open, m_Menu
 * records which submenu is showing, and DisableAllMenus is the shared reset behind each switch.
 * After a match has ended, the first active-scene change also opens the previous match results.
 * When no menu is up, the join or menu prompt is shown depending on whether there are local
 * players.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using InControl;

public class UI_PlayerLobbyMenu : MonoBehaviour {
    /// <summary>
    /// Static, so the value is shared by all instances and outlives this object; it is set after
    /// the results are shown so they appear only once.
    /// </summary>
    public static bool displayedPreviousMatchResults = false;

    /// <summary>
    /// Null means the menu system is closed, and MenuToggle branches on that.
    /// </summary>
    private enum Menu { Null, Main, Customization, Results, Settings }

    public GameObject firstSelectedButton;

    public GameObject PlayerLobbyMenu;
    public CustomizationUI_MenuManager CustomizationMenu;
    public GameObject PreviousMatchResults;
    public GameObject SettingsMenu;
    private Menu m_Menu;

    public GameObject menuPrompt;
    public GameObject joinPrompt;

    public PlayerBoardDisplayer boardDisplayer;

    /// <summary>
    /// True between EnterMenuSystem and ExitMenuSystem; while it is false, Update keeps showing the
    /// menu prompt.
    /// </summary>
    private bool menuUp;

    //==========================================

    private void OnEnable() {
        // Subscribed here and removed in OnDisable, so a disabled lobby doesn't react to scene
        // changes.
        SceneManager.activeSceneChanged += SceneManager_activeSceneChanged;

        // Every submenu starts hidden each time the object is enabled; SettingsMenu is optional,
        // hence its null check.
        if(PlayerLobbyMenu.activeSelf)
            PlayerLobbyMenu.SetActive(false);

        if(PreviousMatchResults.activeSelf)
            PreviousMatchResults.SetActive(false);

        if(SettingsMenu != null)
            if(SettingsMenu.activeSelf)
                SettingsMenu.SetActive(false);
    }

    private void OnDisable() {
        SceneManager.activeSceneChanged -= SceneManager_activeSceneChanged;
        
        // Also removed here in case the object is disabled while the menu is up; removing a
        // handler that was never added leaves the delegate unchanged.
        SubmitCancelSystem.OnAnyCancelHeld -= NavigateBackwards;
    }

    //When we return back to the lobby, we want to display the previous match results as they get them back.
    private void SceneManager_activeSceneChanged(Scene arg0, Scene arg1) {
        // Both conditions are needed: a match must have ended, and its results must not have been
        // shown already.
        if (StatsManager.instance.matchEnded && !displayedPreviousMatchResults) {
            EnterMenuSystem();
            EnablePreviousMatchResults();
            displayedPreviousMatchResults = true;
        }
    }

    //==========================================

    private void Update() {
        if (PlayerManager.instance != null) {
            //=== Update Prompt displays ===
            if (PlayerManager.instance.LocalPlayers.Count > 0) {
                if(!menuUp)
                    ShowMenuPrompt();

                //=== Parse for starts ===
                for (int i = 0; i < PlayerManager.instance.PlayerSlots.Length; i++) {
                    if (PlayerManager.instance.PlayerSlots[i] != null) {
                        if (PlayerManager.instance.PlayerSlots[i].m_ArrowHeadsPlayerLink != null) {
                            if (PlayerManager.instance.PlayerSlots[i].m_ArrowHeadsPlayerLink.m_PlayerActions != null) {
                                if (PlayerManager.instance.PlayerSlots[i].m_ArrowHeadsPlayerLink.m_PlayerActions.Start.WasPressed) {
                                    if (EventSystem.current != null) {
                                        // The pressing player's device is handed to the UI input
                                        // module so the menu follows that player's controller.
                                        InControlInputModule module = EventSystem.current.currentInputModule as InControlInputModule;
                                        if (PlayerManager.instance.PlayerSlots[i].m_ArrowHeadsPlayerLink.m_PlayerActions.Device != null) {
                                            module.Device = PlayerManager.instance.PlayerSlots[i].m_ArrowHeadsPlayerLink.m_PlayerActions.Device;
                                        }
                                    }

                                    if(boardDisplayer)
                                        boardDisplayer.SetActivePlayer(i + 1);

                                    MenuToggle();
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            else {
                ShowJoinPrompt();
            }
        }
    }

    private void ShowMenuPrompt() {
        if (menuPrompt)
            menuPrompt.SetActive(true);

        if (joinPrompt)
            joinPrompt.SetActive(false);
    }
    private void HideMenuAndJoinPrompts() {
        if (menuPrompt)
            menuPrompt.SetActive(false);

        if (joinPrompt)
            joinPrompt.SetActive(false);
    }
    private void ShowJoinPrompt() {
        if (menuPrompt)
            menuPrompt.SetActive(false);

        if (joinPrompt)
            joinPrompt.SetActive(true);
    }
    //=== Player Lobby Control ===
    public void MenuToggle() {
        // The else branch covers every open submenu, so Start closes the whole system from any of
        // them.
        if (m_Menu == Menu.Null) {
            EnterMenuSystem();
        }
        else if(m_Menu != Menu.Null) {
            ExitMenuSystem();
        }
    }
    public void EnterMenuSystem() {
        menuUp = true;
        // Joining is turned off in the animator here and turned back on in ExitMenuSystem.
        GameFlow.animator.SetBool("CanPlayersJoin", false);
        SetLocalPlayersCanRecieveInput(false);
        EnablePlayerLobbyMenu();
        // The first button is selected only after the lobby menu has been activated above.
        if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject != firstSelectedButton)
            EventSystem.current.SetSelectedGameObject(firstSelectedButton);
        // Paired with the removals in ExitMenuSystem and OnDisable.
        SubmitCancelSystem.OnAnyCancelHeld += NavigateBackwards;
        GameFlow.SetCurrentGameFlowState(GameFlowState.InMenu);
    }
    public void EnablePlayerLobbyMenu() {
        HideMenuAndJoinPrompts();
        if(boardDisplayer)
            boardDisplayer.ShowActive();

        DisableAllMenus();
        PlayerLobbyMenu.SetActive(true);
        m_Menu = Menu.Main;
    }
    public void EnableCustomizationMenu() {
        if(boardDisplayer)
            boardDisplayer.HideAll();

        // Customization opens only when there is at least one local player; otherwise a localized
        // message is queued and the current menu stays visible.
        if(PlayerManager.numberOfLocalArrowHeadsPlayers > 0) {
            DisableAllMenus();
            CustomizationMenu.StartCustomization();
            m_Menu = Menu.Customization;
        }
        else {
            MessageDisplayer.QueueMessage(new Message(LocalizationDictionary.GetTextFromKey("needJoin"), Message.Location.Middle, Message.Duration.One, false));
        }
    }
    public void EnableSettingsMenu() {
        if (SettingsMenu != null) {
            if(boardDisplayer)
                boardDisplayer.HideAll();

            DisableAllMenus();
            SettingsMenu.SetActive(true);
            m_Menu = Menu.Settings;
        }
        else {
            Debug.LogError("No Settings Menu Set");
        }
    }
    public void EnablePreviousMatchResults() {
        if(boardDisplayer)
            boardDisplayer.HideAll();

        // The results open only once the match has ended; otherwise the only change is that the
        // boards are hidden.
        if (StatsManager.instance.matchEnded) {
            DisableAllMenus();
            PreviousMatchResults.SetActive(true);
            m_Menu = Menu.Results;
        }
    }
    public void ExitMenuSystem() {
        menuUp = false;
        DisableAllMenus();
        GameFlow.animator.SetBool("CanPlayersJoin", true);
        SetLocalPlayersCanRecieveInput(true);
        SubmitCancelSystem.OnAnyCancelHeld -= NavigateBackwards;
        GameFlow.SetCurrentGameFlowState(GameFlowState.InGameplay);
        if(EventSystem.current != null)
            EventSystem.current.SetSelectedGameObject(null);

        if(boardDisplayer)
            boardDisplayer.ShowAll();

        ShowMenuPrompt();
    }
    /// <summary>
    /// Main closes the whole system, and Results and Settings return to the lobby menu. In
    /// Customization, the system closes if any player panel is in the SelectingElement state;
    /// otherwise nothing happens here. Null does nothing.
    /// </summary>
    public void NavigateBackwards() {
        switch (m_Menu) {
            case Menu.Main:
                ExitMenuSystem();
                break;
            case Menu.Customization:
                foreach (CustomizationUI_PlayerPanel panel in CustomizationMenu.playerPanels) {
                    if(panel.GetCurrentGUIState() == CustomizationUI_PlayerPanel.GUIState.SelectingElement)
                    {
                        ExitMenuSystem();
                        // This break leaves only the foreach loop, so ExitMenuSystem runs at most
                        // once.
                        break;
                    }
                }
                break;
            case Menu.Results:
                EnablePlayerLobbyMenu();
                break;
            case Menu.Settings:
                EnablePlayerLobbyMenu();
                break;

        }
    }

    /// <summary>
    /// Resets m_Menu to Null, so each caller that opens a submenu must set m_Menu after calling
    /// this.
    /// </summary>
    private void DisableAllMenus() {
        PlayerLobbyMenu.SetActive(false);
        CustomizationMenu.StopCustomization();

        if(SettingsMenu)
            SettingsMenu.SetActive(false);

        if(PreviousMatchResults)
            PreviousMatchResults.SetActive(false);

        m_Menu = Menu.Null;
    }

    //Makes it so we can still press start in the menu.
    private void SetLocalPlayersCanRecieveInput(bool value) {
        // Players whose character is null are skipped.
        foreach (ArrowHeadsPlayerLink player in PlayerManager.instance.LocalPlayers) {
            if (player.m_Character != null)
                player.m_Character.canReceiveInput = value;
        }
    }
}
