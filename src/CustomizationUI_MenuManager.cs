/*
 * Opens and closes the customization screen for every local player, giving each player slot its
 * own panel. It tracks the players from PlayerManager plus any that join later, and players who
 * join while the screen is up get their panel at once. StartCustomization activates panels, blur,
 * root object and preview camera. StopCustomization saves and closes each panel, then hides
 * everything and turns the blur off.
 */
using UnityEngine;
using System.Collections.Generic;

public class CustomizationUI_MenuManager : MonoBehaviour {
    // Variables -------------------------------------------
    
    
	//Public Members:
    List<ArrowHeadsPlayerLink> arrowHeadsPlayers;

    public CustomizationUI_PlayerPanel[] playerPanels;
    public CustomizationUI_PreviewCamera previewCamera;
    
    
    public GameObject menuRootObject;
    public GameObject hideWithMenu;
    private GameObject mainCamera;
    private UnityStandardAssets.ImageEffects.Blur blur;

    private float timePanelsWerePutUp;
    private float timePanelsWerePutDown;
    private bool panelsUp;
    public bool controlCameraBlur = true;

    private float minTimeOnCustomizationScreen = 1.0f;
    private float minTimeOffCustomizationScreen = 1.0f;
    
    
    // Unity Method Implementations ------------------------
    
    
    // Subscribe to events
    void OnEnable() {
        // The list is built only on the first enable, so re-enabling does not add the existing
        // players twice.
        if (arrowHeadsPlayers == null) {
            arrowHeadsPlayers = new List<ArrowHeadsPlayerLink>();
            GetCurrentArrowHeadsPlayers();
        }
        // Subscribed on every enable and removed in OnDisable, so each subscription is matched by
        // one removal.
        ArrowHeadsPlayerLink.OnLocalPlayerJoinedAndLoaded += PlayerJoined;
    }
    
    void OnDisable() {
        // Unsubscribe from events
        ArrowHeadsPlayerLink.OnLocalPlayerJoinedAndLoaded -= PlayerJoined;
    }
    
    /// <summary>
    /// Needs Camera.main to exist, because the blur component is looked up on it.
    /// </summary>
    void Start() {
        mainCamera = Camera.main.gameObject;
        previewCamera.gameObject.SetActive(false);
        GetBlur();
        HideAllPanels();
    }
    
    
	//Public Methods:
    void HideAllPanels() {
        for (int i = 0; i < playerPanels.Length; ++i) {
            playerPanels[i].gameObject.SetActive(false);
        }
        if (hideWithMenu) {
            hideWithMenu.SetActive(false);
        }
        
    }

    /// <summary>
    /// Late joiners are always tracked, but a panel is opened for them only when the screen is
    /// already up.
    /// </summary>
    void PlayerJoined(ArrowHeadsPlayerLink newPlayer) {
        arrowHeadsPlayers.Add(newPlayer);
        if (panelsUp) {
            ActivatePanel(newPlayer);
            previewCamera.gameObject.SetActive(true);
            previewCamera.AdjustCamera();
        }
    }
   
    /// <summary>
    /// Does nothing when no players are tracked. The loop runs backwards so RemoveAt on a destroyed
    /// player does not shift the players still to be visited.
    /// </summary>
    public void StartCustomization() {
        if (arrowHeadsPlayers.Count > 0) {
            for (int i = arrowHeadsPlayers.Count - 1; i >= 0; --i) {
                if (arrowHeadsPlayers[i] != null) {
                    ActivatePanel(arrowHeadsPlayers[i]);
                } else {
                    arrowHeadsPlayers.RemoveAt(i);
                }
            }
            panelsUp = true;
            timePanelsWerePutUp = Time.time;
            EnableBlur();
            ShowRootObject();
            if (hideWithMenu) {
                hideWithMenu.SetActive(true);
            }
            
            previewCamera.gameObject.SetActive(true);
            previewCamera.AdjustCamera();
        }
    }
    
    public void StopCustomization() {
        // Guards against closing twice, which would save and apply panels again.
        if (!panelsUp) {
            return;
        }
        if (arrowHeadsPlayers.Count > 0) {
            for (int i = arrowHeadsPlayers.Count - 1; i >= 0; --i) {
                if (arrowHeadsPlayers[i] != null) {
                    DeactivatePanel(arrowHeadsPlayers[i]);
                } else {
                    arrowHeadsPlayers.RemoveAt(i);
                }
            }
        }
        panelsUp = false;
        timePanelsWerePutDown = Time.time;
        HideAllPanels();
        HideRootObject();
        DisableBlur();
    }
    
    /// <summary>
    /// The panel is picked by the player's slot index, so playerPanels must have an entry for every
    /// slot index in use. The index is assigned before StartCustomization so the panel starts with
    /// the right slot.
    /// </summary>
    public void ActivatePanel(ArrowHeadsPlayerLink player) {

        CustomizationUI_PlayerPanel targetPanel = playerPanels[player.m_PlayerSlot.m_PlayerSlotIndex];
        if (targetPanel != null) {
            targetPanel.gameObject.SetActive(true);
            targetPanel.playerSlotIndex = player.m_PlayerSlot.m_PlayerSlotIndex;
            targetPanel.StartCustomization();
        }
    }

    public void DeactivatePanel(ArrowHeadsPlayerLink player) {
        CustomizationUI_PlayerPanel targetPanel = playerPanels[player.m_PlayerSlot.m_PlayerSlotIndex];
        if (targetPanel != null) {
            targetPanel.gameObject.SetActive(false);
            // Saving happens before StopCustomization so the chosen loadout is applied while the
            // panel still holds it.
            targetPanel.SaveAndApply();
            targetPanel.StopCustomization();
        }
    }
    
    public void AdjustPlayerInput(int playerSlotindex, bool state) {
        if (PlayerManager.instance.PlayerSlots[playerSlotindex].m_Character) {
            PlayerManager.instance.PlayerSlots[playerSlotindex].m_Character.canReceiveInput = state;
        }

    }
    
	//Private Methods:
    private void GetCurrentArrowHeadsPlayers() {
        if (PlayerManager.instance.LocalPlayers.Count > 0) {
            for (int i = 0; i < PlayerManager.instance.LocalPlayers.Count; ++i) {
                arrowHeadsPlayers.Add(PlayerManager.instance.LocalPlayers[i]);
            }
        }
    }
    
    /// <summary>
    /// Reuses an existing Blur on the main camera or adds one, sets its shader and leaves it
    /// disabled until the panels go up; nothing happens when controlCameraBlur is off or there is
    /// no main camera.
    /// </summary>
    void GetBlur() {
        if (mainCamera && controlCameraBlur) {
            blur = mainCamera.GetComponent<UnityStandardAssets.ImageEffects.Blur>();
            if (blur == null) {
                blur = mainCamera.AddComponent<UnityStandardAssets.ImageEffects.Blur>();
            }
            blur.blurShader = Shader.Find("Hidden/BlurEffectConeTap");
            blur.enabled = false;
        }
    }
    
    private void EnableBlur() {
        if (controlCameraBlur) {
            blur.enabled = true;
        }
    }
    
    private void DisableBlur() {
        if (controlCameraBlur) {
            blur.enabled = false;
        }
    }

    void HideRootObject() {
        menuRootObject.SetActive(false);
    }

    void ShowRootObject() {
        menuRootObject.SetActive(true);
    }
}
