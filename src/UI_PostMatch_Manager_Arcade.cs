/*
 * Arcade results sequence. Awake hides the player panels and extras, loads the level's high-score
 * table for this player count, then picks a path. A qualifying team score opens name entry, and
 * submitting it uploads the score and shows the table. Otherwise, with several players the team
 * score shows first; with one player the panels come up at once. Each later step is scheduled on
 * the timeline, and hidden panels slide away first when they have a drop-in animation. The player
 * panels always come last.
 */
using UnityEngine;
using ArrowHeads;

public class UI_PostMatch_Manager_Arcade : UI_PostMatch_Manager
{
    public GameObject showWithPlayerPanels;

    public HighScoreManager highscorePanel;
    public TextEntryWordManager highscoreNameEntry;
    public GameObject teamScorePanel;

    /// <summary>
    /// Seconds each panel stays up before the next step.
    /// </summary>
    public float highscoreDisplayTime = 4.5f;
    public float teamscoreDisplayTime = 4.5f;
    public float nameEntryRemoveDelay = 0.7f;

    public GameObject insertCoinPrompt;

    private string levelName;
    private int numberOfPlayers;

    /// <summary>
    /// Replaces the base Awake rather than calling it, so panels appear only at the end of the
    /// chosen path.
    /// </summary>
    protected override void Awake()
    {
        // Cached before anything calls NumberOfPlayers, which reads this field.
        GetNumberOfPlayers();
        if(showWithPlayerPanels)
        {
            showWithPlayerPanels.SetActive(false);
        }

        Initialize();

        if(insertCoinPrompt)
        {
            insertCoinPrompt.SetActive(false);
        }

        levelName = ArcadeScoreKeeper.lastArcadeLevelPlayed;

        highscorePanel.LoadScoresAndUpdateText(levelName, NumberOfPlayers());
        if (highscorePanel.ScoreQualifiesAsHighscore(ArcadeScoreKeeper.GetTeamScore()))
        {
            DisplayNameEntry();
            // Listener is removed when it first fires, so the table shows once per match.
            highscoreNameEntry.onSubmitted.AddListener(DisplayHighScoreTable);
        }
        else if (NumberOfPlayers() > 1)
        {
            DisplayTeamScore();
        }
        else
        {
            ActivatePlayerPanels();
        }

        // Sent at the end of Awake whichever path was taken.
        AnalyticsCall.ArcadeGameEnd((int)ArcadeScoreKeeper.GetTeamScore(), PlayerManager.numberOfPlayersPlaying, ArcadeScoreKeeper.currentWave, levelName);
    }

    private void DisplayNameEntry()
    {
        AudioCalloutManager.instance.PlayCommentator("event:/Commentator/Post Match Results/New High Score");
        highscoreNameEntry.gameObject.SetActive(true);
    }

    private void DisplayHighScoreTable()
    {
        // Example: a single player submits at time t; the name entry starts hiding at t+0.7 and
        // the panels appear at t+4.5. With several players the team score appears at t+4.5 and the
        // panels at t+9.0.
        timeline.Plan(nameEntryRemoveDelay, () => HideGameObject(highscoreNameEntry.gameObject));
        highscoreNameEntry.onSubmitted.RemoveListener(DisplayHighScoreTable);

        highscorePanel.UploadNewHighscore(highscoreNameEntry.GetWord(), ArcadeScoreKeeper.GetTeamScore());
        highscorePanel.gameObject.SetActive(true);
        if (NumberOfPlayers() > 1)
        {
            timeline.Plan(highscoreDisplayTime, DisplayTeamScore);
        }
        else
        {
            timeline.Plan(highscoreDisplayTime, ActivatePlayerPanels);
        }
    }

    private void HideGameObject(GameObject target)
    {
        // Inactive targets are skipped, so hiding a panel that was never shown does nothing.
        if (target.activeInHierarchy)
        {
            var movement = target.GetComponent<AnimatedMovementDropIn>();
            if (movement)
            {
                movement.PullUp();
                // Disabling waits for the slide so the pull-up animation can finish.
                timeline.Plan(movement.slideTime, () => DisableGameObject(target));
            }
            else
            {
                DisableGameObject(target);
            }
        }
    }

    private void DisableGameObject(GameObject target)
    {
        target.gameObject.SetActive(false);
    }

    void DisplayTeamScore()
    {
        HideGameObject(highscorePanel.gameObject);
        teamScorePanel.gameObject.SetActive(true);
        timeline.Plan(teamscoreDisplayTime, ActivatePlayerPanels);
    }

    protected override void ActivatePlayerPanels()
    {
        base.ActivatePlayerPanels();
        // Both hides are needed because panels can be reached from either the team-score or the
        // high-score step.
        HideGameObject(teamScorePanel);
        HideGameObject(highscorePanel.gameObject);
        if(showWithPlayerPanels)
        {
            showWithPlayerPanels.SetActive(true);
        }

        if(insertCoinPrompt)
        {
            insertCoinPrompt.SetActive(true);
        }
    }

    protected override int NumberOfPlayers()
    {
        return numberOfPlayers;
    }

    void GetNumberOfPlayers()
    {
        numberOfPlayers = PlayerManager.numberOfPlayersPlaying;
    }

    void SubtractCurrency()
    {
        if (ArcadeMachineCommunication.instance)
        {
            // Charges each slot whose linked player is playing. The slot number sent is 1-based.
            for (int i = 0; i < PlayerManager.instance.PlayerSlots.Length; i++)
            {
                if (PlayerManager.instance.PlayerSlots[i].m_ArrowHeadsPlayerLink && PlayerManager.instance.PlayerSlots[i].m_ArrowHeadsPlayerLink.isPlaying)
                {
                    ArcadeMachineCommunication.instance.SubtractFromPlayerPayment(i + 1, ArcadeBackendSettings.machineSettings.creditsPerGame);
                }
            }
        }
    }
}
