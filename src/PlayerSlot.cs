/*
 * Holds one player position: its index, the character that position controls, and the link and
 * networked player now occupying it, plus a reservation flag. Connecting gives the link's input
 * actions to the character, in arena mode claims network ownership of the character's views, and
 * activates the character. Disconnecting and link destruction clear references in both directions
 * and disable the character, so the slot can be reused.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerSlot {
    public int m_PlayerSlotIndex
    {
        get;
        private set;
    }

    /// <summary>
    /// Free only when not reserved and no ArrowHeadsPlayer is assigned.
    /// </summary>
    public bool m_Open
    {
        get
        {
            if (m_Reserved)
                return false;
            return m_ArrowHeadsPlayer == null;
        }
    }

    /// <summary>
    /// Cleared whenever SetArrowHeadsPlayer runs, whether a player or null is passed.
    /// </summary>
    public bool m_Reserved { get; private set; }

    public PlayerInput m_Character { get; private set; }
	public ArrowHeadsPlayerLink m_ArrowHeadsPlayerLink { get; private set; }
    public ArrowHeadsPlayer m_ArrowHeadsPlayer { get; private set; }

    #region Custom Setter functions
    /// <summary>
    /// Sets PlayerSlotIndex.
    /// NOTE: THIS SHOULD NOT BE CALLED OUTSIDE OF PLAYER MANAGER.
    /// </summary>
    /// <param name="playerSlotIdx">New PlayerSlotIndex.</param>
    public void SetPlayerSlotIndex(int playerSlotIdx)
    {
        m_PlayerSlotIndex = playerSlotIdx;
        Debug.Log("SetPlayerSlotIndex() completed on PlayerSlot " + m_PlayerSlotIndex);
    }

    public void SetCharacter(PlayerInput character)
    {
        m_Character = character;
        Debug.Log("SetCharacter(" + m_Character.gameObject.name + ") completed on PlayerSlot " + m_PlayerSlotIndex);
    }

    public void SetArrowHeadsPlayerLink(ArrowHeadsPlayerLink arrowHeadsPlayerLink)
    {
        m_ArrowHeadsPlayerLink = arrowHeadsPlayerLink;
        Debug.Log("SetArrowHeadsPlayerLink(" + m_ArrowHeadsPlayerLink.m_PlayerName + ") completed on PlayerSlot " + m_PlayerSlotIndex);
    }

    public void SetArrowHeadsPlayer(ArrowHeadsPlayer arrowHeadsPlayer)
    {
        m_ArrowHeadsPlayer = arrowHeadsPlayer;
        // Assigning a player, or clearing one, always ends a reservation.
        SetReserved(false);
        if (m_ArrowHeadsPlayer == null)
            Debug.Log("SetArrowHeadsPlayer( null ) completed on PlayerSlot " + m_PlayerSlotIndex);
        else if (arrowHeadsPlayer.m_PlayerName != null)
            Debug.Log("SetArrowHeadsPlayer(" + arrowHeadsPlayer.m_PlayerName + ") completed on PlayerSlot " + m_PlayerSlotIndex);
        else
            Debug.Log("SetArrowHeadsPlayer(" + arrowHeadsPlayer.m_PhotonView.owner.NickName + ") completed on PlayerSlot " + m_PlayerSlotIndex);
    }

    public void SetReserved(bool value)
    {
        m_Reserved = value;
    }
    #endregion

    #region Player Management
    /// <summary>
    /// Assigns the ArrowHeadsPlayerLink to the character.
    /// </summary>
    public void ConnectPlayerToCharacter()
    {
        // With no link there is nothing to connect, and the character keeps its current state.
        if (m_ArrowHeadsPlayerLink == null)
            return;

        // Requests ownership of the character's view and of every child view not already owned, so
        // this client can drive them.
        if(GameFlow.isArenaMode)
        {
            if(!m_Character.m_PhotonView.isMine)
            {
                m_Character.m_PhotonView.RequestOwnership();
            }

            PhotonView[] childphotonViews = m_Character.gameObject.GetPhotonViewsInChildren();
            foreach(PhotonView childView in childphotonViews)
            {
                if(!childView.isMine)
                {
                    childView.RequestOwnership();
                }
            }
        }

        // Only set the actions if they exist. The character is spawned first.
        if (m_ArrowHeadsPlayerLink.m_PlayerActions != null)
        {
            // The character takes the link's input actions; without actions it cannot receive
            // input in SetCharacterActive.
            m_Character.actions = m_ArrowHeadsPlayerLink.m_PlayerActions;

            // Keyboard players are reported to PlayerInputManager by character number, and button
            // prompts switch to keyboard or controller style.
            if (m_ArrowHeadsPlayerLink.m_PlayerActions.IsKeyboard())
            {
                PlayerInputManager.KeyboardPlayerJoined(m_Character.playerNumber);
                ButtonPromptDictionary.SetDisplayTypeToKeyboard();
            }
            else {
                ButtonPromptDictionary.SetDisplayTypeToController();
            }
        }

        // Activates the character after actions are set, so input is enabled rather than forced
        // off.
        SetCharacterActive(true);

        if(ArcadeScoreKeeper.instance != null)
        {
            ArcadeScoreKeeper.instance.UpdatePlayerDisplayStatus();
        }

        Debug.Log("ConnectPlayerToCharacter() completed on PlayerSlot " + m_PlayerSlotIndex);
    }

    /// <summary>
    /// Removes all references to the ArrowHeadsPlayerLink (and its components).
    /// Disables the player.
    /// </summary>
    public void DisconnectPlayer()
    {
        // No link means the slot is already disconnected.
        if(m_ArrowHeadsPlayerLink == null)
        {
            return;
        }

        // Remove connections between this slot and the link.
        m_ArrowHeadsPlayerLink.m_PlayerSlot = null;
        // Back-references on the link and its player are cleared first, while the link is still
        // reachable through this slot; -1 marks the player as slotless.
        if (m_ArrowHeadsPlayerLink.m_ArrowHeadsPlayer != null)
        {
            m_ArrowHeadsPlayerLink.m_ArrowHeadsPlayer.m_PlayerSlotIdx = -1;
        }
        // The character is deactivated only when the link has a PhotonView.
        if (m_ArrowHeadsPlayerLink.m_PhotonView != null)
        {
            SetCharacterActive(false);
        }

        // Set link to null
        m_ArrowHeadsPlayerLink = null;

        // Null output actions.
        m_Character.actions = null;
        Debug.Log("DisconnectPlayer() completed on PlayerSlot " + m_PlayerSlotIndex);
    }

    public void SetCharacterActive(bool state)
    {
        // Without actions, input is forced off whatever state is requested, so activating an
        // unassigned character gives it no input.
        if (m_Character.actions == null)
            m_Character.canReceiveInput = false;
        else
        {
            if (m_Character.canReceiveInput != state)
                m_Character.canReceiveInput = state;
        }

        // SetActive is called only when the active flag differs from the requested state.
        if (m_Character != null && m_Character.gameObject.activeSelf == !state)
        {
            m_Character.gameObject.SetActive(state);
        }
    }

    /// <summary>
    /// Called by the PlayerLink on OnDestroy() to ensure PlayerLink removal when destroyed by other means.
    /// </summary>
    public void ArrowHeadsPlayerLinkDestroyed()
    {
        // Expects the link to still be set when called, since it reads the link's actions first.
        if (m_ArrowHeadsPlayerLink.m_PlayerActions != null)
        {
            // Drops these actions from the shared control list and, for a keyboard player,
            // releases the keyboard slot.
            PlayerInputManager.playerControls.Remove(m_ArrowHeadsPlayerLink.m_PlayerActions);

            // If this player was a keyboard player, tell the PlayerInputManager that this player is has left.
            if(m_ArrowHeadsPlayerLink.m_PlayerActions.IsKeyboard())
            {
                PlayerInputManager.KeyboardPlayerLeft();
            }
        }

        // Null link
        m_ArrowHeadsPlayerLink = null;

        // Unlike DisconnectPlayer, this disables the character without checking for a PhotonView.
        if (m_Character != null)
        {
            // Disable Player
            m_Character.actions = null;
            m_Character.canReceiveInput = false;
            m_Character.gameObject.SetActive(false);
        }

        Debug.Log("ArrowHeadsPlayerLinkDestroyed() completed on PlayerSlot " + m_PlayerSlotIndex);
    }
    #endregion

    #region Misc Player Stuff

    /// <summary>
    /// Applies the Player Customization.
    /// </summary>
    void ApplyCharacterCustomization()
    {
        CustomizationApplication co = m_Character.GetComponent<CustomizationApplication>();
        // Skips customization when the character has no CustomizationApplication component.
        if(co)
        {
            co.ApplyCustomization();
        }
    }
    #endregion
}
