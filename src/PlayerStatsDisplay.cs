/*
 * Fills one player's results panel from StatsManager's numbered fields each time it is enabled.
 * The simple layout shows "PLAYER n" and the deathmatch score along with kills and deaths. The
 * detailed layout adds arrows fired, hits and accuracy. The deathmatch score is captured in Awake
 * into a private field. UpdatePoseAndBadge swaps the badge and pose sprites for a given place.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerStatsDisplay : MonoBehaviour
{
    
    /// <summary>
    /// 1-based, matching the switch cases; any other number leaves every stat text unchanged.
    /// </summary>
    public int playerNumber = 1;

    public Text playerName;

    public Text gameModeScore;

    public Text kills;

    public Text deaths;

    public bool detailedStats = false;

    public Text arrowsFired;

    public Text arrowsHit;

    public Text accuracy;

    /// <summary>
    /// Snapshot of the player's deathmatch score, taken in Awake before OnEnable fills the texts.
    /// </summary>
    private int killsAtStartOfRound;

    public Image myBadge;

    /// <summary>
    /// Indexed by the place passed to UpdatePoseAndBadge, like myPoses, so both need an entry for
    /// every place used.
    /// </summary>
    public Sprite[] myBadges;

    public Image myPose;

    public Sprite[] myPoses;

    void Awake()
    {
        switch (playerNumber)
        {
            case 1:
                killsAtStartOfRound = StatsManager.p1DeathmatchScore;
                break;
            case 2:
                killsAtStartOfRound = StatsManager.p2DeathmatchScore;
                break;
            case 3:
                killsAtStartOfRound = StatsManager.p3DeathmatchScore;
                break;
            case 4:
                killsAtStartOfRound = StatsManager.p4DeathmatchScore;
                break;
        }

    }

    void OnEnable()
    {
        // Only the simple layout writes playerName and gameModeScore, so in detailed mode those
        // fields are not touched.
        if (!detailedStats)
        {
            // The name is the fixed text "PLAYER " plus the number, not a localized string.
            playerName.text = "PLAYER " + playerNumber;
        }

        switch (playerNumber)
        {
            case 1:
                if (!detailedStats)
                {
                    gameModeScore.text = StatsManager.p1DeathmatchScore.ToString();
                }

                // Kills and deaths are written in both layouts, so those Text fields must be
                // assigned either way.
                kills.text = StatsManager.p1Kills.ToString();
                deaths.text = StatsManager.p1Deaths.ToString();
                if (detailedStats)
                {

                    arrowsFired.text = StatsManager.p1ArrowsFired.ToString();

                    arrowsHit.text = StatsManager.p1ArrowsHit.ToString();

                    // Accuracy is 100 / fired * hit, formatted with "F" in fixed-point with the
                    // culture's default decimals. Example: 3 hits from 8 arrows gives "37.50%".
                    // When no arrows were fired, "PACIFIST" is shown instead of dividing by zero.
                    if (StatsManager.p1ArrowsFired != 0)
                    {
                        accuracy.text = (100f / (float)StatsManager.p1ArrowsFired * (float)StatsManager.p1ArrowsHit).ToString("F") + "%";
                    }
                    else
                    {
                        accuracy.text = "PACIFIST";
                    }
                }

                break;
            case 2:
                if (!detailedStats)
                {
                    gameModeScore.text = StatsManager.p2DeathmatchScore.ToString();
                }
                kills.text = StatsManager.p2Kills.ToString();
                deaths.text = StatsManager.p2Deaths.ToString();
                if (detailedStats)
                {

                    arrowsFired.text = StatsManager.p2ArrowsFired.ToString();

                    arrowsHit.text = StatsManager.p2ArrowsHit.ToString();

                    if (StatsManager.p2ArrowsFired != 0)
                    {
                        accuracy.text = (100f / (float)StatsManager.p2ArrowsFired * (float)StatsManager.p2ArrowsHit).ToString("F") + "%";
                    }
                    else
                    {
                        accuracy.text = "PACIFIST";
                    }
                }
                break;
            case 3:
                if (!detailedStats)
                {
                    gameModeScore.text = StatsManager.p3DeathmatchScore.ToString();
                }
                kills.text = StatsManager.p3Kills.ToString();
                deaths.text = StatsManager.p3Deaths.ToString();
                if (detailedStats)
                {

                    arrowsFired.text = StatsManager.p3ArrowsFired.ToString();

                    arrowsHit.text = StatsManager.p3ArrowsHit.ToString();

                    if (StatsManager.p3ArrowsFired != 0)
                    {
                        accuracy.text = (100f / (float)StatsManager.p3ArrowsFired * (float)StatsManager.p3ArrowsHit).ToString("F") + "%";
                    }
                    else
                    {
                        accuracy.text = "PACIFIST";
                    }
                }
                break;
            case 4:
                if (!detailedStats)
                {
                    gameModeScore.text = StatsManager.p4DeathmatchScore.ToString();
                }
                kills.text = StatsManager.p4Kills.ToString();
                deaths.text = StatsManager.p4Deaths.ToString();
                if (detailedStats)
                {
                    arrowsFired.text = StatsManager.p4ArrowsFired.ToString();

                    arrowsHit.text = StatsManager.p4ArrowsHit.ToString();

                    if (StatsManager.p4ArrowsFired != 0)
                    {
                        accuracy.text = (100f / (float)StatsManager.p4ArrowsFired * (float)StatsManager.p4ArrowsHit).ToString("F") + "%";
                    }
                    else
                    {
                        accuracy.text = "PACIFIST";
                    }
                }
                break;
        }
    }

    void Update()
    {
        if (!detailedStats)
        {
        }
    }

    public void UpdatePoseAndBadge (int _place) {

        Debug.Log(this.gameObject.name +" "+ _place, this.gameObject);

        // _place indexes both sprite arrays directly, with no range check.
        myBadge.sprite = myBadges[_place];
        myPose.sprite = myPoses[_place];
        // For place 0 the pose is moved to a fixed anchored y of 128.57 and keeps its x; other
        // places leave the position as it is.
        if (_place == 0) {
            //move the shivver pose

            myPose.GetComponent<RectTransform>().anchoredPosition = new Vector2(myPose.GetComponent<RectTransform>().anchoredPosition.x, 128.57F);
   
        }
    }
}
