/*
 * Sets up the end-of-round arcade results screen. Awake shows only the panels of players who are
 * playing. Start then ranks players by the totals from their stat displays, sets each badge and
 * pose image from the rank, sums a team score entry, and writes the wave caption.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArcadeStatsScreenManager : MonoBehaviour {


    /// <summary>
    /// References for one player's results panel, kept in player order.
    /// </summary>
    [System.Serializable]
    public struct PlayerDisplayRefernces
    {
        public GameObject[] statsDisplayObjects;
        public ArcadeModePlayerStatDisplay playerStatsManager;
        public NumberToImageDisplay badge;
        public NumberToImageDisplay pose;

        public void SetActiveGameObjects (bool value)
        {
            for(int i = 0; i < statsDisplayObjects.Length; i ++)
            {
               statsDisplayObjects[i].SetActive(value);
            }
        }
    }
    public PlayerDisplayRefernces[] playerDisplayReferences;

    public Text waveDisplayText;

    public HighScoreManager highScoreManager;


    int[] playerPlaces;

    float [] playerScores;


    void Awake()
    {
        playerDisplayReferences[0].SetActiveGameObjects(PlayerManager.player1IsPlaying);
        playerDisplayReferences[1].SetActiveGameObjects(PlayerManager.player2IsPlaying);
        playerDisplayReferences[2].SetActiveGameObjects(PlayerManager.player3IsPlaying);
        playerDisplayReferences[3].SetActiveGameObjects(PlayerManager.player4IsPlaying);

    }

    void Start() {
        GetPlaces();
        SetImages();

        SaveTeamScore();

        if (waveDisplayText)
        {
            // Reaching or passing the total wave count shows the completion caption instead of the
            // wave number.
            if(ArcadeScoreKeeper.currentWave >= ArcadeScoreKeeper.totalWaves)
            {
                waveDisplayText.text = "Waves Complete!";
            }else
            {
                waveDisplayText.text = "Wave " + ArcadeScoreKeeper.currentWave.ToString() + " of " + ArcadeScoreKeeper.totalWaves.ToString();
            }

        }

    }
	
    void GetPlaces()
    {
        playerScores = new float[playerDisplayReferences.Length];
        playerPlaces = new int[4];

        for(int i = 0; i < playerScores.Length; i ++)
        {
            // Players who are not playing score 0 here, so they rank below anyone with points.
            playerScores[i] = playerDisplayReferences[i].playerStatsManager.ReturnScore();
        }


        // A player's place is the number of other players with a strictly higher score, so 0 is
        // first and tied players share a place. Scores of 300, 500, 300 and 100 give places 1, 0,
        // 1 and 3.
        for (int p = 0; p < playerScores.Length; p++)
        {
            int place = 0;
            for (int p2 = 0; p2 < playerPlaces.Length; p2++)
            {
                if(p2 != p && playerScores[p2] > playerScores[p])
                {
                    place++;
                }
            }
            playerPlaces[p] = place;
        }
    }

    void SaveTeamScore()
    {
        // Adds every player's total into a single entry.
        ScoreEntry[] highScoreList = new ScoreEntry[1];
        for (int i = 0; i < playerDisplayReferences.Length; i++)
        {
            highScoreList[0].score += playerDisplayReferences[i].playerStatsManager.ReturnScore();
        }
        highScoreList[0].name = HighscoreTestName();
  
    }

    string HighscoreTestName()
    {
        // Random.Range with int bounds excludes the upper one, giving "T00" to "T99".
        return "T" + Random.Range(0, 100).ToString("00");
    }

    void SetImages()
    {
        for(int i = 0; i < playerDisplayReferences.Length; i ++)
        {
            // The badge and the pose both take the same place index.
            playerDisplayReferences[i].badge.numberToDisplay = playerPlaces[i];
            playerDisplayReferences[i].pose.numberToDisplay = playerPlaces[i];
        }
    }
   
}
