/*
 * Holds one player at pointToSnapTo. A player entering the trigger gets SnapUpdate added to its
 * SpecialUpdate, and the owning client also sends AttachPlayer so other clients do the same for
 * that character. While attached, SnapUpdate pins the player, zeros its speed, and unlocks an
 * achievement whenever the player's score rises. A jump on the owning client sends DetachPlayer to
 * all clients, which removes the handler.
 */
using UnityEngine;

public class SnapPlayerToPoint : MonoBehaviour
{
    public Transform pointToSnapTo;

    bool snap = false;
    bool occupied = false;

    GameObject player;
    int playerNumber;
    int startScore;

    PhotonView m_PhotonView;
    public BaseCharacterInput charInput;

    void Awake()
    {
        m_PhotonView = GetComponent<PhotonView>();
    }

    void SnapUpdate(BaseCharacterInput target)
    {
        if (snap)
        {
            occupied = true;
            player.transform.position = pointToSnapTo.position;

            // movementSpeed times 0 is always 0, so the attached player cannot move.
            target.movementController.currentSpeed = charInput.movementController.movementSpeed * 0;

            CheckScore();

            if (charInput.jumped && charInput.m_PhotonView && charInput.m_PhotonView.isMine)
            {
                m_PhotonView.RPC("DetachPlayer", PhotonTargets.All);
            }
        }
    }

    [PunRPC]
    void AttachPlayer(int targetPlayerNumber)
    {
        // Player numbers start at 1, so the slot index is the number minus 1.
        if(PlayerManager.instance.PlayerSlots[targetPlayerNumber - 1].m_Character != null)
        {
            PlayerInput target = PlayerManager.instance.PlayerSlots[targetPlayerNumber - 1].m_Character;

            if (target)
            {
                snap = true;
                player = target.gameObject;

                charInput = target;
                charInput.SpecialUpdate += new BaseCharacterInput.SpecialUpdateAction(SnapUpdate);

                playerNumber = target.playerNumber;
                startScore = GetScore();
            }
        }
    }

    [PunRPC]
    void DetachPlayer()
    {
        snap = false;
        occupied = false;

        // Removal works with a new delegate because delegates for the same method and target
        // compare equal.
        charInput.SpecialUpdate -= new BaseCharacterInput.SpecialUpdateAction(SnapUpdate);
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Player" && !occupied)
        {
            snap = true;
            player = col.gameObject;
            PlayerInput pi = player.GetComponent<PlayerInput>();
            if (pi)
            {
                charInput = pi;
                charInput.SpecialUpdate += new BaseCharacterInput.SpecialUpdateAction(SnapUpdate);

                playerNumber = pi.playerNumber;
                startScore = GetScore();

                if(pi.m_PhotonView && pi.m_PhotonView.isMine)
                    m_PhotonView.RPC("AttachPlayer", PhotonTargets.Others, pi.playerNumber);
            }
        }
    }

    int GetScore()
    {
        return StatsManager.GetPlayerScore(playerNumber);
    }

    void CheckScore()
    {
        if(GetScore() > startScore)
        {
            AchievementDataTracker.ActivateAchievement(playerNumber, "Not(ch) This Time");
            // startScore moves up to the new score, so each later rise triggers the achievement
            // call again.
            startScore = GetScore();
        }
    }
}
