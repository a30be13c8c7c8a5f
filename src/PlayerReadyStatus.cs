/*
 * Lobby status widget for one of four player slots. Each LateUpdate it reads the slot from
 * PlayerManager and shows no marker, a ready marker or a bird marker. It sets the name text to the
 * player's name, or to the slot's colour name when the slot is empty. When more players are
 * playing than are local, it shows a host icon if the slot's Photon owner is the master client.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerReadyStatus : MonoBehaviour {

    /// <summary>
    /// Values are cast to int to index PlayerManager.instance.PlayerSlots, so Player1 reads slot 0.
    /// </summary>
    public enum Player
    {
        Player1,
        Player2,
        Player3,
        Player4
    }

    public Player myPlayer;

    public GameObject statusBird;

    public GameObject statusReady;

    public Text playerName;

    public GameObject hostIcon;

    // Use this for initialization
    void Start () {

        LocalizationDictionary.SetFontForCurrentLanguage(playerName);

    }

	// Update is called once per frame
	void LateUpdate () {

        // An empty slot hides both markers, a ready player shows statusReady, and a joined but
        // not-ready player shows statusBird.
        if (PlayerManager.instance.PlayerSlots[(int)myPlayer].m_ArrowHeadsPlayer == null)
        {
            statusBird.SetActive(false);

            statusReady.SetActive(false);
        }
        else if (PlayerManager.instance.PlayerSlots[(int)myPlayer].m_ArrowHeadsPlayer.m_Ready)
        {
            statusBird.SetActive(false);

            statusReady.SetActive(true);
        }
        else if (PlayerManager.instance.PlayerSlots[(int)myPlayer].m_ArrowHeadsPlayer != null)
        {
            statusBird.SetActive(true);

            statusReady.SetActive(false);
        }
        if (PlayerManager.instance.PlayerSlots[(int)myPlayer].m_ArrowHeadsPlayer == null)
        {
            // An empty slot shows the localized colour name for that slot instead of a player
            // name.
            playerName.text = BirdColour(myPlayer);
        }
        else
        {
            playerName.text = PlayerManager.instance.PlayerSlots[(int)myPlayer].m_ArrowHeadsPlayer.m_PlayerName;
        }

        if (hostIcon)
        {
            // A player count above the local player count means some players are not local. Each
            // link of the chain is null-checked before the owner is read.
            if (PlayerManager.numberOfPlayersPlaying > PlayerManager.instance.LocalPlayers.Count
                && PlayerManager.instance.PlayerSlots[(int)myPlayer] != null
                && PlayerManager.instance.PlayerSlots[(int)myPlayer].m_ArrowHeadsPlayer != null
                && PlayerManager.instance.PlayerSlots[(int)myPlayer].m_ArrowHeadsPlayer.m_PhotonView != null
                && PlayerManager.instance.PlayerSlots[(int)myPlayer].m_ArrowHeadsPlayer.m_PhotonView.owner != null
                && PlayerManager.instance.PlayerSlots[(int)myPlayer].m_ArrowHeadsPlayer.m_PhotonView.owner.IsMasterClient)
            {
                hostIcon.SetActive(true);
            }
            else
            {
                hostIcon.SetActive(false);

            }
        }


    }
    /// <summary>
    /// Player1 maps to red, Player2 to blue, Player3 to yellow and Player4 to green; any other
    /// value returns null.
    /// </summary>
    string BirdColour(Player player) {
        string playerText = null;
        switch (player) {
            case Player.Player1:

                playerText = LocalizationDictionary.GetTextFromKey("red");
              
                break;
            case Player.Player2:
                playerText = LocalizationDictionary.GetTextFromKey("blue");

                break;
            case Player.Player3:
                playerText = LocalizationDictionary.GetTextFromKey("yellow");

                break;
            case Player.Player4:
                playerText = LocalizationDictionary.GetTextFromKey("green");

                break;

        }
        return playerText;
    }
}
