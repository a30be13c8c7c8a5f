/*
 * Lays out the post-match player panels each time the object is enabled. It collects the stats
 * panels of playing players in player order and hides the rest, then positions them by how many
 * are active. In postRoundUI mode only the stats panels move, and only once per component
 * lifetime, after the drop-in animation's start position is reset. Otherwise badges and poses are
 * collected too. Panels, badges, poses, the border sprite and the title button are then placed
 * from fixed coordinates for 2, 3 or 4 players. In arena mode each panel's pose and badge are also
 * set from StatsManager places.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PlayerStatsDisplayManager : MonoBehaviour {

	public Image playerBorder;

	/// <summary>
	/// Border sprites for four, three and two active players.
	/// </summary>
	public Sprite playerBorder4;

	public Sprite playerBorder3;

	public Sprite playerBorder2;
	// The gameObjects for Stats
	public RectTransform player1Stats, player2Stats, player3Stats, player4Stats;

	// The Badges for each player
	public RectTransform player1Badge, player2Badge, player3Badge, player4Badge;

	// The gameobject for pose
	public RectTransform player1Pose, player2Pose, player3Pose, player4Pose;
	
	public bool postRoundUI;



	public RectTransform titleScreenButton;

	/// <summary>
	/// Limits the postRoundUI layout to the first enable; later enables rebuild the lists but leave
	/// the positions alone.
	/// </summary>
	bool haveSetPositions;

	// The local positions
	Vector2 localPos = new Vector2 (100f, 0f);
	/// <summary>
	/// Stats-panel x positions for the four-player layout.
	/// </summary>
	Vector2 localPos1 = new Vector2 (-312.2f, 0);
	Vector2 localPos2 = new Vector2 (-102.28f, 0);
	Vector2 localPos3 = new Vector2 (107f, 0f);
	Vector2 localPos4 = new Vector2 (312.8f, 0f);

	/// <summary>
	/// Stats-panel x positions for the three-player layout, centred on 0.
	/// </summary>
	Vector2 localPos5 = new Vector2 (-210.6f, 0);
	Vector2 localPos6 = new Vector2 (0f, 0f);
	Vector2 localPos7 = new Vector2 (206f, 0);

	/// <summary>
	/// Filled in player order, so index k is the k-th playing player, not player k+1.
	/// </summary>
	List<RectTransform> playerStatsRT = new List<RectTransform>();

	List<RectTransform> playerBadges = new List<RectTransform>();

	List<RectTransform> playerPoses = new List<RectTransform>();

	/// <summary>
	/// The lists are cleared and refilled on every enable, so the count always matches the
	/// number of active players.
	/// </summary>
	void OnEnable(){
		playerStatsRT.Clear ();
		playerBadges.Clear ();
		playerPoses.Clear ();

		if (PlayerManager.player1IsPlaying == true) {
			playerStatsRT.Add (player1Stats);
		} else {
			player1Stats.gameObject.SetActive (false);
         }
        if (PlayerManager.player2IsPlaying == true) {
            playerStatsRT.Add(player2Stats);
        } else {
            player2Stats.gameObject.SetActive(false);
        }

        if (PlayerManager.player3IsPlaying == true) {
            playerStatsRT.Add(player3Stats);
        } else {
            player3Stats.gameObject.SetActive(false);
        }

        if (PlayerManager.player4IsPlaying == true) {
             playerStatsRT.Add(player4Stats);
        } else {
             player4Stats.gameObject.SetActive(false);
        }
        if (postRoundUI) {
           
            // With no active players nothing moves. A single player matches no case and keeps the
            // panel's own position.
            if (playerStatsRT.Count > 0 && !haveSetPositions) {
                // The start position is reset on the AnimatedMovementDropIn found on the first
                // panel or its parents, before any panel is moved.
                playerStatsRT[0].GetComponentInParent<AnimatedMovementDropIn>().SetStartPosition();
                Debug.Log("Set the position.", playerStatsRT[0].gameObject);
                // Panels sit 200 units apart and centred on 0, so three panels go to -200, 0 and
                // 200.
                switch (playerStatsRT.Count) {
                    case 2:
                        playerStatsRT[0].anchoredPosition = new Vector2(-100, -8);
                        playerStatsRT[1].anchoredPosition = new Vector2(100, -8);
                        break;
                    case 3:
                        playerStatsRT[0].anchoredPosition = new Vector2(-200, -8);
                        playerStatsRT[1].anchoredPosition = new Vector2(0, -8);
                        playerStatsRT[2].anchoredPosition = new Vector2(200, -8);
                       break;
                    case 4:
                        playerStatsRT[0].anchoredPosition = new Vector2(-300, -8);
                        playerStatsRT[1].anchoredPosition = new Vector2(-100, -8);
                        playerStatsRT[2].anchoredPosition = new Vector2(100, -8);
                        playerStatsRT[3].anchoredPosition = new Vector2(300, -8);
                        break;

                }
                haveSetPositions = true;
            }

           
        }else
            {

                   // Checks the same flags in the same order as the stats list, so index k in the
                   // badge, pose and stats lists refers to the same player.
                   if (PlayerManager.player1IsPlaying == true)
                {
                   playerBadges.Add(player1Badge);
                   playerPoses.Add(player1Pose);
                }else
                {
                   player1Badge.gameObject.SetActive (false);
                   player1Pose.gameObject.SetActive (false);
                }
               if (PlayerManager.player2IsPlaying == true)
                {
                   playerBadges.Add(player2Badge);
                   playerPoses.Add(player2Pose);
              
                }else
                {
                   player2Badge.gameObject.SetActive (false);
                   player2Pose.gameObject.SetActive (false);
                }
                if (PlayerManager.player3IsPlaying == true)
                {
                   playerBadges.Add(player3Badge);
                   playerPoses.Add(player3Pose);
                }else
                {
                   player3Badge.gameObject.SetActive (false);
                   player3Pose.gameObject.SetActive (false);
                }
                if (PlayerManager.player4IsPlaying == true)
                {
                   playerBadges.Add(player4Badge);
                   playerPoses.Add(player4Pose);
                }else
                {
                   player4Badge.gameObject.SetActive (false);
                   player4Pose.gameObject.SetActive (false);
                }

          
            // Offsets are fixed per player count. One active player matches no case, so every
            // element keeps its editor position.
            switch(playerStatsRT.Count){
                case 2:
                    playerStatsRT[0].anchoredPosition = localPos2;
                    playerStatsRT[1].anchoredPosition = new Vector2(100.6f,0);
                    playerBadges[0].anchoredPosition = new Vector2(-186.6f, 97.2f);
                    playerBadges[1].anchoredPosition = new Vector2(15, 97.2f);
                    playerPoses[0].anchoredPosition = new Vector2(-104, 181.6f);
                    playerPoses[1].anchoredPosition = new Vector2(103.8f, 181.6f);
                    break;
                case 3:
                    playerStatsRT[0].anchoredPosition= localPos5;
                    playerStatsRT[1].anchoredPosition= localPos6;
                    playerStatsRT[2].anchoredPosition = localPos7;
                    playerBadges[0].anchoredPosition = new Vector2(-300, 97.2f);
                    playerBadges[1].anchoredPosition = new Vector2(-89.9f, 97.2f);
                    playerBadges[2].anchoredPosition = new Vector2(122, 97.2f);
                   
                    playerPoses[0].anchoredPosition = new Vector2(-210.84f, 181.6f);
                    playerPoses[1].anchoredPosition = new Vector2(-2.87f, 181.6f);
                    playerPoses[2].anchoredPosition = new Vector2(209.3f, 181.6f);
                    break;
                case 4:
                    playerStatsRT[0].anchoredPosition = localPos1;
                    playerStatsRT[1].anchoredPosition = localPos2;
                    playerStatsRT[2].anchoredPosition = localPos3;
                    playerStatsRT[3].anchoredPosition = localPos4;
                    playerBadges[0].anchoredPosition = new Vector2(-399.7f, 97.2f);
                    playerBadges[1].anchoredPosition = new Vector2(-186.6f, 97.2f);
                    playerBadges[2].anchoredPosition = new Vector2(15, 97.2f);
                    playerBadges[3].anchoredPosition = new Vector2(225.9f, 97.2f);
                      playerPoses[0].anchoredPosition = new Vector2(-312.2f, 181.6f);
                    playerPoses[1].anchoredPosition = new Vector2(-104, 181.6f);
                    playerPoses[2].anchoredPosition = new Vector2(103.8f, 181.6f);
                    playerPoses[3].anchoredPosition = new Vector2(316, 181.6f);
                    break;
                  


          }
            // The border sprite and the title button also depend only on the active player count.
            switch(playerStatsRT.Count){
                case 2:
                playerBorder.sprite = playerBorder2;
                    titleScreenButton.anchoredPosition = new Vector2(-224.5f, -212.7f);
                    break;
                case 3:
                    playerBorder.sprite = playerBorder3;
                    titleScreenButton.anchoredPosition = new Vector2(-334, -212.7f);
                    break;
                case 4:
                    playerBorder.sprite = playerBorder4;
                    titleScreenButton.anchoredPosition = new Vector2(-410.2f, -212.7f);
                    break;
            }
        // The mode is read from a bool on the game flow animator.
        if (GameFlow.animator.GetBool("isArenaMode")) {
			// The places array is indexed by player number minus one.
			int[] places = StatsManager.instance.GetPlayerPlaces();
			if (PlayerManager.player1IsPlaying) {
				// 3 minus the place reverses the order, so place 0 becomes image index 3 and place
				// 3 becomes 0.
				player1Stats.GetComponent<PlayerStatsDisplay> ().UpdatePoseAndBadge(3 - places[0]);
			}
			if (PlayerManager.player2IsPlaying) {
				player2Stats.GetComponent<PlayerStatsDisplay> ().UpdatePoseAndBadge(3 - places[1]);
			}
			if (PlayerManager.player3IsPlaying) {
				player3Stats.GetComponent<PlayerStatsDisplay> ().UpdatePoseAndBadge(3 - places[2]);
			}
			if (PlayerManager.player4IsPlaying) {
				player4Stats.GetComponent<PlayerStatsDisplay> ().UpdatePoseAndBadge(3 - places[3]);
			}
		}
	}
}
}
