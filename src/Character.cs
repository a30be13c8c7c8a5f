/*
 * Registers this player character with its PlayerManager slot on Awake. It then keeps the
 * character active only if that slot already has an arrowhead player, and an out-of-range player
 * number disables it.
 */
using UnityEngine;

public class Character : MonoBehaviour
{
    [HideInInspector]
    public int m_PlayerNumber;
    [HideInInspector]
    public PlayerInput m_PlayerInput;

    void Awake()
    {
        m_PlayerInput = GetComponent<PlayerInput>();
        m_PlayerNumber = m_PlayerInput.playerNumber;

        // The PhotonView is handed to PlayerInput before the slot registration below receives that
        // PlayerInput.
        m_PlayerInput.m_PhotonView = GetComponent<PhotonView>();

        if (m_PlayerNumber > 0 && m_PlayerNumber <= 4)
        {
            // Player numbers 1 to 4 map to slots 0 to 3, so player 3 uses PlayerSlots[2]. The
            // character is registered even when it is disabled right after.
            PlayerManager.instance.PlayerSlots[m_PlayerNumber - 1].SetCharacter(m_PlayerInput);

            // if there is no Arrowhead to go with this character, turn them off.
            if (PlayerManager.instance.PlayerSlots[m_PlayerNumber - 1].m_ArrowHeadsPlayer == null)
            {
                gameObject.SetActive(false);

                Debug.Log("SetActive set to FALSE for " + name, gameObject);
            }
            else
            {
                Debug.Log("SetActive left TRUE for " + name, gameObject);
            }
        }
        else
        {
             Debug.LogError("Not a valid Player Number!", gameObject);
             gameObject.SetActive(false);
             Debug.Log("SetActive set to FALSE for " + name, gameObject);
        }
    }
}
