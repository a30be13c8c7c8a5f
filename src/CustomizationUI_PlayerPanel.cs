/*
 * Drives one player's customization panel as a two-state menu: first choosing which element (skin,
 * bow or arrow) to change, then cycling the items of that element. StartCustomization loads the
 * player's name, colour and profile. Update then polls the inherited input every frame and routes
 * it to the handlers for the current state, but only after LoadInitialSelection has marked the
 * panel initialized. Choosing an item updates the loadout and the character preview. SaveAndApply
 * writes the chosen code to the player link, profile storage and the spawned character.
 */
using UnityEngine;
using UnityEngine.UI;
using XInputDotNetPure;
using InControl;
using FMODUnity;

public class CustomizationUI_PlayerPanel : UI_BaseManualInputHandler
{
    /// <summary>
    /// NumberOfElements is a count, used as the exclusive upper bound when moving element focus.
    /// </summary>
    public enum CustomElement
    {
        Skin,
        Bow,
        Arrow,
        NumberOfElements
    }
    public enum GUIState
    {
        SelectingElement,
        SelectingItem
    }

    private CustomizationProfile targetProfile;

    private GUIState currentGUIState;

    private PlayerColour playerColor;
    public int playerSlotIndex;

    public Text playerNameDisplay;
    public Text playerMoneyDisplay;

    public CustomizationUI_ElementSelection elementPanel;
    public CustomizationUI_ItemSelection itemPanel;
    public CustomizationUI_CharacterPreview characterPreview;
    public GameObject keyboardPlayerOnlyObject;

    private CustomElement currentElementFocus;

    private float timeOfLastElementIteration = 0;
    [SerializeField]
    private float elementIterRate = 1;

    private int itemSelectionIndex;

    private float timeOfLastItemIteration = 0;
    [SerializeField]
    private float itemIterRate = 1;

    /// <summary>
    /// Gates Update; it is cleared at start and set only in LoadInitialSelection.
    /// </summary>
    private bool initilized = false;
    private bool keyboardPlayer = false;

    private CustomizationLoadout currentLoadout;
    private int selectedCustomizationCode;

    private string playerName = "Player Name";

    public void StartCustomization()
    {
        // Until LoadInitialSelection runs from the profile callback, Update reads input but acts
        // on none of it.
        initilized = false;
        LoadData();
        SetColors();

        elementPanel.Activate();
        itemPanel.Deactivate();
        itemPanel.UpdateItemSelection(currentLoadout);
        // Paired with the removal in StopCustomization, so each start adds one handler.
        itemPanel.OnPlayerPurchasedItem += PlayerPurchasedItem;

        currentGUIState = GUIState.SelectingElement;

        KeyBoardPlayerOnlyCheck();
        NewItemSelected();
        characterPreview.gameObject.SetActive(true);
    }

    public void StopCustomization()
    {
        elementPanel.Deactivate();
        itemPanel.OnPlayerPurchasedItem -= PlayerPurchasedItem;
        gameObject.SetActive(false);
        characterPreview.gameObject.SetActive(false);
    }

    public void LoadData()
    {
        if(PlayerManager.instance && PlayerManager.instance.PlayerSlots[playerSlotIndex] != null)
        {
            playerName = PlayerManager.instance.PlayerSlots[playerSlotIndex].m_ArrowHeadsPlayerLink.m_PlayerName;
            if (PlayerManager.instance.PlayerSlots[playerSlotIndex].m_ArrowHeadsPlayerLink.m_Character)
            {
                // Character player numbers start at 1, so subtracting 1 maps number 1 to the first
                // PlayerColour; with no character, the slot index is used directly.
                playerColor = (PlayerColour)(PlayerManager.instance.PlayerSlots[playerSlotIndex].m_ArrowHeadsPlayerLink.m_Character.playerNumber - 1);
                if (PlayerManager.instance.PlayerSlots[playerSlotIndex].m_ArrowHeadsPlayerLink.m_PlayerActions != null)
                {
                    keyboardPlayer = PlayerManager.instance.PlayerSlots[playerSlotIndex].m_ArrowHeadsPlayerLink.m_PlayerActions.IsKeyboard();
                }
            }
            else
            {
                playerColor = (PlayerColour)playerSlotIndex;
            }

            // The profile comes back through LoadInitialSelection, which also sets initilized.
            CustomizationProfileManager.GetProfile(PlayerManager.instance.PlayerSlots[playerSlotIndex].m_ArrowHeadsPlayerLink.m_UserId, LoadInitialSelection);
        }
        else
        {
            // Without a player manager or an occupied slot, an empty profile and loadout code 0
            // are used at once.
            LoadInitialSelection(0, new CustomizationProfile());
            Debug.LogError("No Profile Loaded");
        }

        playerNameDisplay.text = playerName;
    }

    /// <summary>
    /// Stores the profile and takes the starting loadout from the slot's saved customization code,
    /// with 0 when there is no slot.
    /// </summary>
    private void LoadInitialSelection(int ID, CustomizationProfile newProfile)
    {
        targetProfile = newProfile;

        int currentCode = 0;
        if (PlayerManager.instance && PlayerManager.instance.PlayerSlots[playerSlotIndex] != null)
        {
            currentCode = PlayerManager.instance.PlayerSlots[playerSlotIndex].m_ArrowHeadsPlayerLink.customizationCode;
        }
        
        currentLoadout = CustomizationDictionary.GetLoadOut(currentCode);

        initilized = true;
    }

    private void Update()
    {
        // Input for this slot is refreshed every frame, even before initialization.
        GetFocusedInput(playerSlotIndex);

        if (initilized)
        {
            switch (currentGUIState)
            {
                case GUIState.SelectingElement:
                    UpdateElementSelection();
                    elementPanel.UpdateElementVisuals(currentElementFocus);
                    CheckForElementSubmit();
                    break;
                case GUIState.SelectingItem:
                    UpdateItemSelection();
                    CheckForCancel();
                    CheckForItemSelect();
                    break;
            }

            UpdatePreviewRotation();
            UpdateMoneyDisplay();
        }
    }

    private void UpdateElementSelection()
    {
        // Only mostly vertical input moves element focus. It moves on the frame vertical input
        // leaves zero, or repeats while held once elementIterRate seconds have passed since the
        // last move; up steps toward Skin (-1).
        if (Mathf.Abs(moveInput.x) < Mathf.Abs(moveInput.y))
        {
            if ((prevMoveInput.y == 0 && moveInput.y != 0) || (moveInput.y != 0 && Time.time - timeOfLastElementIteration > elementIterRate))
            {
                if (moveInput.y > 0)
                {
                    IterateElementSelection(-1);
                }
                else
                {
                    IterateElementSelection(1);
                }
            }
        }
    }

    private void IterateElementSelection(int direction)
    {
        int selectionIndex = (int)currentElementFocus + direction;
        // Focus does not wrap: a move past Skin or Arrow is ignored and plays no sound, but the
        // repeat timer is still reset. A change of focus puts the item index back to 0.
        if (selectionIndex >= 0 && selectionIndex < (int)CustomElement.NumberOfElements)
        {
            RuntimeManager.PlayOneShot("event:/UI/UI Toggle Clacks");

            currentElementFocus = (CustomElement)selectionIndex;
            itemSelectionIndex = 0;
        }

        timeOfLastElementIteration = Time.time;
    }

    private void CheckForElementSubmit()
    {
        if (submitButtonReleased)
        {
            ChangeStateToItemSelect();
        }
    }

    private void UpdateItemSelection()
    {
        if (Mathf.Abs(moveInput.y) < Mathf.Abs(moveInput.x))
        {
            // Horizontal input steps through items on the frame it leaves zero, or, when the
            // previous frame's horizontal input was also non-zero, after itemIterRate seconds.
            if ((prevMoveInput.x == 0 && moveInput.x != 0) || (prevMoveInput.x != 0 && Time.time - timeOfLastItemIteration > itemIterRate))
            {
                if(moveInput.x > 0)
                {
                    IterateItemSelection( 1 );
                }
                else
                {
                    IterateItemSelection( -1 );
                }
            }
        }
    }

    private void IterateItemSelection( int direction )
    {
        int selectionIndex = itemSelectionIndex + direction;
        int numberOfItems = itemPanel.NumberOfItems( currentElementFocus );
        // The item index wraps at both ends: with 4 items, stepping left from 0 gives 3 and
        // stepping right from 3 gives 0.
        if (selectionIndex < 0)
        {
            selectionIndex = numberOfItems - 1;
        }
        else if (selectionIndex >= numberOfItems)
        {
            selectionIndex = 0;
        }
        itemSelectionIndex = selectionIndex;

        UpdateItemVisuals(direction);

        timeOfLastItemIteration = Time.time;
    }

    /// <summary>
    /// Refreshes the item panel from the current loadout before activating it for the focused
    /// element, then redraws with direction 0.
    /// </summary>
    private void ChangeStateToItemSelect()
    {
        RuntimeManager.PlayOneShot("event:/UI/Confirm Clack");

        currentGUIState = GUIState.SelectingItem;
        elementPanel.Deactivate();
        itemPanel.UpdateItemSelection(currentLoadout);
        itemPanel.Activate( currentElementFocus );

        UpdateItemVisuals(0);
        KeyBoardPlayerOnlyCheck();
    }

    private void UpdateItemVisuals(int selectionDirection)
    {
        itemPanel.UpdateItemVisuals( itemSelectionIndex, playerColor, targetProfile, selectionDirection);
    }

    private void CheckForCancel()
    {
        if (cancelButtonDown)
        {
            ChangeToElementSelect();
        }
    }

    private void CheckForItemSelect()
    {
        if (submitButtonReleased)
        {
            // Loadout, code and preview are refreshed only when SelectItem returns true.
            if( itemPanel.SelectItem(itemSelectionIndex, targetProfile) )
            {
                NewItemSelected();
            }
        }
    }

    /// <summary>
    /// Reads the panel's selection back into currentLoadout and selectedCustomizationCode, which
    /// SaveAndApply later saves, then redraws the preview in the player's colour.
    /// </summary>
    private void NewItemSelected()
    {
        UpdateItemVisuals(0);
        currentLoadout = itemPanel.GetSelectedLoadout();
        selectedCustomizationCode = itemPanel.GetSelectedCustomizationCode();
        characterPreview.UpdateCharacterPreview( selectedCustomizationCode, playerColor );
    }

    private void ChangeToElementSelect()
    {
        currentGUIState = GUIState.SelectingElement;
        elementPanel.Activate();
        itemPanel.Deactivate();
        KeyBoardPlayerOnlyCheck();
    }

    private void UpdateMoneyDisplay()
    {
        playerMoneyDisplay.text = string.Concat(targetProfile.GetBalence().ToString());
    }

    private void UpdatePreviewRotation()
    {
        // The preview turns with the horizontal aim input each frame.
        characterPreview.Rotate( aimInput.x );
    }

    public GUIState GetCurrentGUIState()
    {
        return currentGUIState;
    }

    private void SetColors()
    {
        IPlayerColorDependant[] colors = GetComponentsInChildren<IPlayerColorDependant>();
        if (colors != null && colors.Length > 0)
        {
            for (int x = 0; x < colors.Length; x++)
            {
                // Colour-dependent children take a player number that starts at 1, hence the +1.
                colors[x].ChangeColorBasedOnPlayerNumber((int)playerColor + 1);
            }
        }
    }

    private void PlayerPurchasedItem()
    {
        // GetHashCode on an enum gives its underlying value, so this is the same player number,
        // starting at 1, that SetColors passes.
        AchievementDataTracker.ActivateAchievement(playerColor.GetHashCode() + 1, "The Journey to Fab Begins...");

        if (targetProfile.HasAllSkins())
        {
            AchievementDataTracker.ActivateAchievement(playerColor.GetHashCode() + 1, "The Flock");
        }

        if (targetProfile.HasAllBows())
        {
            AchievementDataTracker.ActivateAchievement(playerColor.GetHashCode() + 1, "Bowed and Dangerous");
        }

        if (targetProfile.HasAllArrows())
        {
            AchievementDataTracker.ActivateAchievement(playerColor.GetHashCode() + 1, "Are Any of These Actually Arrows?");
        }
    }

    /// <summary>
    /// Records selectedCustomizationCode on the profile, copies it to the player link and the
    /// player object when present, and saves the profile by user id. The look is applied and
    /// analytics sent with the loadout's skin, bow and arrow names only when the slot has a
    /// character with CustomizationApplication.
    /// </summary>
    public void SaveAndApply()
    {
        int codeToSave = selectedCustomizationCode;
        CustomizationApplication targetCA = null;
        if(PlayerManager.instance.PlayerSlots[playerSlotIndex].m_Character)
        {
            targetCA = PlayerManager.instance.PlayerSlots[playerSlotIndex].m_Character.GetComponent<CustomizationApplication>();
        }

        targetProfile.NewLoadOutSelected(codeToSave);

        if (PlayerManager.instance.PlayerSlots[playerSlotIndex].m_ArrowHeadsPlayerLink)
        {
            PlayerManager.instance.PlayerSlots[playerSlotIndex].m_ArrowHeadsPlayerLink.customizationCode = codeToSave;
            if(PlayerManager.instance.PlayerSlots[playerSlotIndex].m_ArrowHeadsPlayer)
            {
                PlayerManager.instance.PlayerSlots[playerSlotIndex].m_ArrowHeadsPlayer.CustomizationCode = codeToSave;
            }
            CustomizationProfileManager.SaveProfile(PlayerManager.instance.PlayerSlots[playerSlotIndex].m_ArrowHeadsPlayerLink.m_UserId);
        }

        if (targetCA != null)
        {
            targetCA.ApplyCustomization();

            CustomizationLoadout loadOutUsed = CustomizationDictionary.GetLoadOut(codeToSave);
            AnalyticsCall.CustomizationChosen(loadOutUsed.characterSkin.name, loadOutUsed.characterBow.name, loadOutUsed.characterArrow.name);
        }
    }

    private void KeyBoardPlayerOnlyCheck()
    {
        if (keyboardPlayerOnlyObject)
        {
            if (keyboardPlayer)
            {
                // The keyboard-only object shows only for a keyboard player during item selection,
                // and is hidden in every other case.
                bool active = currentGUIState == GUIState.SelectingItem;
                keyboardPlayerOnlyObject.SetActive(active);
            }
            else
            {
                keyboardPlayerOnlyObject.SetActive(false);
            }
        }
    }

    #region "Button/Pointer Calls"

    /// <summary>
    /// Element hover, element select and item stepping act only for a keyboard player, while
    /// selecting an item and going back work for any player.
    /// </summary>
    public void Pointer_ElementEnter(int element)
    {
        if (keyboardPlayer)
        {
            currentElementFocus = (CustomElement)element;
        }
    }

    public void Pointer_ElementSelect()
    {
        if (keyboardPlayer)
        {
            ChangeStateToItemSelect();
        }
    }

    public void Button_IterateItemSeletion(int direction)
    {
        if (keyboardPlayer)
        {
            IterateItemSelection(direction);
        }
    }

    public void Button_SelectItem()
    {
        if (itemPanel.SelectItem(itemSelectionIndex, targetProfile))
        {
            NewItemSelected();
        }
    }

    public void Button_Back()
    {
        ChangeToElementSelect();
    }

    #endregion
}
