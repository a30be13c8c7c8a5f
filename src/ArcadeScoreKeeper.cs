/*
 * Keeps the arcade scoring state for up to four players, held in fixed four-slot arrays indexed by
 * player number minus one, and drives the per-player ArcadePlayerInformationDisplay panels, join
 * prompts and wave timer. AddPoints raises a player's multiplier, refreshes its decay window and
 * updates kills, streaks and rankings; UpdateArcadeScore decays multipliers, advances the timer
 * and pushes scores to the panels. StartTimer starts a wave countdown that either ends in TimeOut
 * or is stopped by StopTimer, which awards the remaining seconds as a time bonus.
 * UpdatePerformanceProfiles copies every tally into the static profiles that GetTeamScore reads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class ArcadeScoreKeeper : ChronosEffectedBehaviour
{
    /// <summary>
    /// Set by the first instance to run Awake; a later one logs a warning and destroys its own
    /// component, leaving instance pointing at the first.
    /// </summary>
    public static ArcadeScoreKeeper instance;

    /// <summary>
    /// Static so the results outlive this component; Awake fills it with four entries and
    /// UpdatePerformanceProfiles replaces the whole array with fresh ones.
    /// </summary>
    public static PlayerArcadePerformanceProfile[] playerPerformanceProfiles;
    /// <summary>
    /// Zero-based rank per player from GetPlaces: the count of other players with a strictly higher
    /// score, so tied players share a place.
    /// </summary>
    public static int[] playerPlaces;

    public int bonusTickets = 0;

    #region current wave info

    public static int currentWave = 0;
    public static int totalWaves = 0;
    
    #endregion // current wave info

    #region level to level

    static public string lastArcadeLevelPlayed;

    #endregion // level to level

    #region score keeping

    /// <summary>
    /// One-based number of the player who last earned a kill through AddPoints; 0 means nobody yet,
    /// which makes SaviourAchieved do nothing.
    /// </summary>
    private int playerWithLastKill = 0;

    private int[] playerKills;
    private int[] playerPebblesCollected;
    private int[] playerSavioursAchieved;

    /// <summary>
    /// Running totals that include multiplied kill points and any time bonuses; this is what the
    /// panels show and what becomes BaseScore.
    /// </summary>
    private float[] playerScores;
    private float[] playerMultiplierScores;
    /// <summary>
    /// currentStreaks drops to 0 whenever the player's multiplier window runs out; longestStreaks
    /// keeps the best value reached.
    /// </summary>
    private int[] currentStreaks;
    private int[] longestStreaks;

    #endregion // score keeping

    #region display info

    public ArcadePlayerInformationDisplay[] playersInformationDisplay;

    public Text[] playerJoinPrompts;

    /// <summary>
    /// Awake allocates four empty entries; AddPoints reads the material of the scoring player's
    /// entry, so a renderer has to be assigned there before that player scores.
    /// </summary>
    [HideInInspector] public Renderer[] playerKillIcons;
    
    #endregion // display info

    #region timer info

    public Image timeImage;
    public Text timeText;
    public Text timeNotificationText;
    public NumberToImageDisplay timerWarningImage;
    /// <summary>
    /// Gates TimerTick; set by StartTimer and cleared on timeout or by StopTimer, which keeps
    /// TimeOut and the time bonus from happening more than once per wave.
    /// </summary>
    bool countingDown = false;
    float timeStarted = 0f;
    /// <summary>
    /// Sum of every time bonus awarded since Awake; the same team-wide figure is written into each
    /// profile.
    /// </summary>
    float timeBonus = 0f;

    /// <summary>
    /// Whole seconds left as last shown, compared with the next tick's value so the warning effect
    /// fires once per change of second.
    /// </summary>
    int currentTimeCount;

    /// <summary>
    /// Counts strictly below this value turn the timer text red and play the warning effect, so the
    /// warning starts at 9.
    /// </summary>
    const int TIME_WARNING_THRESHOLD = 10;

    #endregion // timer info

    #region timer warning effect

    [Tooltip("Called when time warning effect begins - happens on last 10 seconds")]
    public UnityEvent OnTimerWarning;


    #endregion // timer warning effect

    #region multiplier info

    /// <summary>
    /// Per-player score multiplier, reset to 1 in Awake and kept between 1 and maxMultiplier by
    /// AddPoints.
    /// </summary>
    public float[] multiplier;
    /// <summary>
    /// Per-player window from 0 to 1; each point award sets it to 1 and UpdateMultiplier drains it
    /// over multiplierFadeTime seconds, resetting the multiplier and current streak when it reaches
    /// 0.
    /// </summary>
    private float[] multiplierTime;
    bool timeWarningPlayed = false;

    #endregion // multiplier info

    #region timer tuning

    public float timeToCompleteWave = 100f;

    #endregion // timer tuning

    #region multiplier tuning
    public float maxMultiplier = 10f;
    float multiplierFadeTime = 4f;
    #endregion // multiplier tuning

    #region powerup calls and time bonus calls
    /// <summary>
    /// True while the Unstoppable callout is blocked; AddToKillStreak sets it and a timeline plan
    /// clears it timeBetweenUnstoppableCallouts seconds later.
    /// </summary>
    bool hasUnstoppableBeenPlayedRecently = false;
    float timeBetweenUnstoppableCallouts = 30f;

    #endregion // powerup calls and time bonus calls

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Debug.LogWarning("Destroying " + gameObject.name + " because there is already an arcade score keeper in the scene");
            Destroy(this);
        }
        playerScores = new float[4];
        multiplier = new float[4] { 1f, 1f, 1f, 1f };
        multiplierTime = new float[4];
        playerKills = new int[4];

        playerPebblesCollected = new int[4];
        playerSavioursAchieved = new int[4];

        playerMultiplierScores = new float[4];
        currentStreaks = new int[4];
        longestStreaks = new int[4];
        playerPlaces = new int[4];
        playerKillIcons = new Renderer[4];

        hasUnstoppableBeenPlayedRecently = false;

        playerPerformanceProfiles = new PlayerArcadePerformanceProfile[4];

        // Runs in Awake so the static ticketConversionRate is switched to the backend rate before
        // Start runs.
        ArcadeMachineBackendValueSet();
    }

    void Start()
    {
        SetPlayerJoinMessage();

        UpdatePlayerDisplayStatus();

        lastArcadeLevelPlayed = SceneManagerHelper.ActiveSceneName;

        LocalizationDictionary.SetFontForCurrentLanguage(timeNotificationText);
        LocalizationDictionary.SetFontForCurrentLanguage(timeText);
        
        foreach( var text in playerJoinPrompts )
        {
            LocalizationDictionary.SetFontForCurrentLanguage(text);
        }
    }

    void FixedUpdate()
    {
        UpdateLifeDisplay();
    }

    public void AddPoints(int playerNumber, float baseKillScore, Vector3 position)
    {
        AddPoints(playerNumber, baseKillScore, position, false);
    }
    /// <summary>
    /// Awards baseKillScore times the player's raised multiplier. Example: multiplier 3 and a base
    /// of 10 give multiplier 4, 40 added to playerScores and 30 to playerMultiplierScores. The
    /// multiplier rises on every call, kill or not; player numbers outside 1 to 4 are ignored apart
    /// from the portrait refresh at the end.
    /// </summary>
    public void AddPoints(int playerNumber, float baseKillScore, Vector3 position, bool earnedKill)
    {
        //get the player number from the enemy manager
        if (playerNumber <= 4 & playerNumber > 0)
        {
            // AddToKillStreak runs before multiplierTime is reset to 1, so the streak only grows
            // when the previous window was still open; the first kill after a lapse starts the
            // chain without counting.
            if (earnedKill)
            {
                playerKills[playerNumber - 1] += 1;
                AddToKillStreak(playerNumber - 1);

                playerWithLastKill = playerNumber;
            }

            multiplier[playerNumber - 1] = Mathf.Clamp(multiplier[playerNumber - 1] + 1, 1, maxMultiplier);
            multiplierTime[playerNumber - 1] = 1;

            //calculate the score
            var finalScore = baseKillScore * multiplier[playerNumber - 1];
            //add the score to the player
            playerScores[playerNumber - 1] += finalScore;
            playerMultiplierScores[playerNumber - 1] += finalScore - baseKillScore;
            if (playerNumber - 1 < playersInformationDisplay.Length)
            {
                playersInformationDisplay[playerNumber - 1].PositionScoreNotifier(playerNumber, position, (int)baseKillScore);
            }
            
            // Pushes every player's multiplier and window to the panels; it also drains each
            // window by one more timeline.deltaTime.
            UpdateMultiplier();
            // Sets the scoring player's kill icon to the texture of the last image in that
            // player's multiplierImages list.
            playerKillIcons[playerNumber - 1].material.mainTexture = playersInformationDisplay[playerNumber - 1].multiplierImages[playersInformationDisplay[playerNumber - 1].multiplierImages.Length - 1].targetUI.mainTexture;
        }
        UpdatePortraitDisplay();
    }

    /// <summary>
    /// Adds the bonus only to slots whose PlayerManager playing flag is set; absent players keep
    /// their score.
    /// </summary>
    public void AddTimeBonus(float pointsToAdd)
    {
        for (int i = 0; i < playerScores.Length; i++)
        {
            if ((i == 0 && PlayerManager.player1IsPlaying)
                || (i == 1 && PlayerManager.player2IsPlaying)
                || (i == 2 && PlayerManager.player3IsPlaying)
                || (i == 3 && PlayerManager.player4IsPlaying))
            {
                playerScores[i] += pointsToAdd;
            }
        }
    }

    /// <summary>
    /// Example: with nine kills, each made before the previous window emptied, the streak reaches 8
    /// and the Unstoppable commentator line plays, after which it cannot play again for
    /// timeBetweenUnstoppableCallouts seconds.
    /// </summary>
    private void AddToKillStreak(int playerIndex)
    {
        if (multiplierTime[playerIndex] > 0)
        {
            currentStreaks[playerIndex]++;
            if(currentStreaks[playerIndex] > longestStreaks[playerIndex])
            {
                longestStreaks[playerIndex] = currentStreaks[playerIndex];
            }
            if(currentStreaks[playerIndex] >= 8 && !hasUnstoppableBeenPlayedRecently)
            {
                // The plan is made before the flag is flipped to true; when it fires 30 seconds
                // later the same toggle flips it back to false.
                timeline.Plan(timeBetweenUnstoppableCallouts, ToggleUnstoppableCallout);

                AudioCalloutManager.instance.PlayCommentator("event:/Commentator/Excitement/Arcade Unstoppable");

                ToggleUnstoppableCallout();
            }
        }
    }

    void ToggleUnstoppableCallout()
    {
        hasUnstoppableBeenPlayedRecently = !hasUnstoppableBeenPlayedRecently;
    }

    public void StartTimer()
    {
        //start counting down
        timeStarted = timeline.time;
        timeToCompleteWave = EnemySpawner.instance.GetCurrentWaveTimeLimit();

        countingDown = true;
    }

    public void GotPowerUp(int playerNumber, PowerUpType type)
    {
        if (playerNumber-1 >= 0 && playerNumber-1 < playersInformationDisplay.Length)
        {
            playersInformationDisplay[playerNumber - 1].GivePowerUp(type);
        }
    }

    public void RemovePowerUp(int playerNumber, PowerUpType type)
    {
        if (playerNumber-1 >= 0 && playerNumber-1 < playersInformationDisplay.Length)
        {
            playersInformationDisplay[playerNumber - 1].TakeAwayPowerUp(type);
        }
    }

    //handles the time
    void TimerTick()
    {
        if (timeImage && timeText && countingDown)
        {
            //count up to display the time the boss has been alive
            if (timeline.time - timeStarted < timeToCompleteWave)
            {
                var percentage = (timeline.time - timeStarted) / timeToCompleteWave;
                timeImage.fillAmount = percentage;

                // get count to compare against as new count is being grabbed
                int prevTimeCount = currentTimeCount;

                //convert to display time left
                currentTimeCount = (int)timeToCompleteWave - (int)(timeline.time - timeStarted);

                //time warning to show number
                TimerWarningCheckUpdate(prevTimeCount, currentTimeCount);

                // Limit and elapsed time are truncated separately: with a 100-second limit, 90.6
                // seconds elapsed shows 10 and 91.0 shows 9. The last value shown is 1, since
                // reaching 100 seconds goes to the timeout branch.
                timeText.text = currentTimeCount.ToString();

                // The flag stops the 20-second callout from repeating on each tick during that
                // second. GiveTimeBonus clears it for the next wave.
                if( currentTimeCount == 20 && !timeWarningPlayed )
                {
                    AudioCalloutManager.instance.PlayCommentator("event:/Commentator/Time Remaining/20 Seconds Warning");
                    timeWarningPlayed = !timeWarningPlayed;
                }
            }
            else
            {

                //set the timer to completely full
                countingDown = false;
                // countingDown is cleared first, so TimeOut runs once and a later StopTimer grants
                // no bonus.
                TimeOut();
            }
        }
    }

    private void TimeOut()
    {
        if (timerWarningImage)
        {
            timerWarningImage.gameObject.SetActive(false);
        }

        PlayerRespawner.instance.KillAllPlayersPermanently();
        CalloutManager.ActivateCallout(CalloutType.TimeUp);
    }

    /// <summary>
    /// Below the threshold the effect plays only when the whole-second count has changed since the
    /// last tick; at or above it the warning image is hidden and the text turned white.
    /// </summary>
    private void TimerWarningCheckUpdate(int prevTimeCount, int newTimeCount)
    {
        if(newTimeCount < TIME_WARNING_THRESHOLD)
        {
            timeText.color = Color.red;
            if (prevTimeCount != newTimeCount)
            {
                TimeWarningEffect();
            }
        }
        else
        {
            if (timerWarningImage)
            {
                timerWarningImage.gameObject.SetActive(false);
            }

            timeText.color = Color.white;
        }
    }

    /// <summary>
    /// Shows the remaining seconds on the warning image and punches the timer
    /// </summary>
    private void TimeWarningEffect()
    {
        var timeNumber = (int)timeToCompleteWave - (int)(timeline.time - timeStarted);

        if (timerWarningImage)
        {
            if (timeNumber > 0)
            {
                timerWarningImage.gameObject.SetActive(true);
                iTween.PunchScale(timerWarningImage.gameObject, Vector3.one * 0.5f, 0.2f);
                timerWarningImage.numberToDisplay = timeNumber;
            }
            else
            {
                timerWarningImage.gameObject.SetActive(false);
            }
        }

        iTween.PunchScale(timeImage.transform.parent.gameObject, Vector3.one * 2, 0.2f);

        //fire unity event here - can be used by game producer to hook into
        if (OnTimerWarning != null)
        {
            OnTimerWarning.Invoke();
        }
    }

    /// <summary>
    /// The bonus is the whole seconds left when StopTimer ran: with a 100-second limit stopped at
    /// 62.3 seconds, 100 - 62 = 38 points go to each playing player and onto timeBonus. The display
    /// changes then last two seconds of WaitForSeconds, which follows Unity's Time rather than the
    /// timeline.
    /// </summary>
    IEnumerator GiveTimeBonus()
    {
        //store the original color
        var originalColor = timeImage.color;


        //make timer green
        timeImage.color = Color.green;
        timeText.color = Color.green;

        //reverse timer
        timeImage.fillAmount = 1-timeImage.fillAmount;
        // Inverting the fill and its direction makes the image show the unused share of the wave;
        // the reset below flips the direction back.
        timeImage.fillClockwise = !timeImage.fillClockwise;

        //punch for the score

        
        Vector3 parentStartScale = timeImage.transform.parent.localScale;
        iTween.PunchScale(timeImage.transform.parent.gameObject, Vector3.one * 2, 0.5f);

        
        //add points to players
        float timeBonusAddition = (int)timeToCompleteWave - (int)(timeline.time - timeStarted);
        timeBonus += timeBonusAddition;
        AddTimeBonus(timeBonusAddition);

        //activate the time bonus text
         timeNotificationText.gameObject.SetActive(true);
        timeNotificationText.text = LocalizationDictionary.GetTextFromKey("timeBonus") + " +" + (int)timeBonusAddition;

        //wait a little bit, then undo the scale
        yield return new WaitForSeconds(0.5f);
        timeImage.transform.parent.localScale = parentStartScale;


        //wait a little bit
        yield return new WaitForSeconds(1.5f);

        //deactivate the text
        timeNotificationText.gameObject.SetActive(false);

        //swap the color back to original
        timeImage.color = originalColor;
        timeText.color = Color.white;

        //reset the timer
        timeImage.fillAmount = 0f;
        timeImage.fillClockwise = !timeImage.fillClockwise;
        timeText.text = ((int)timeToCompleteWave).ToString();

        timeWarningPlayed = false;

    }

    /// <summary>
    /// Only acts while counting, so a wave that already timed out or was stopped gets no bonus.
    /// </summary>
    public void StopTimer()
    {
        //stop counting down
        if (countingDown)
        {
            countingDown = false;

            StartCoroutine(GiveTimeBonus());
        }
    }

    public void UpdateArcadeScore()
    {
        UpdateMultiplier();
        TimerTick();
        for (int i = 0; i < playerScores.Length; i++)
        {
            if(playersInformationDisplay.Length > i && playersInformationDisplay[i] != null)
            {
                //toggle to the current player displays
                playersInformationDisplay[i].UpdateScore(playerScores[i]);
            }
        }
    }
    
    void UpdateMultiplier()
    {
        for (int i = 0; i < multiplierTime.Length; i++)
        {
            // Each call drains deltaTime divided by multiplierFadeTime: with the 4-second fade and
            // a 0.02 deltaTime, 0.005 per call, so a full window empties in 4 seconds of timeline
            // time when this runs every step.
            multiplierTime[i] = Mathf.Clamp01(multiplierTime[i] - 1 / multiplierFadeTime * timeline.deltaTime);
            // Clamp01 stops the value at exactly 0, so this check fires on each call while the
            // window stays empty.
            if (multiplierTime[i] == 0)
            {
                multiplier[i] = 1f;
                currentStreaks[i] = 0;
            }

            if (playersInformationDisplay.Length > i && playersInformationDisplay[i] != null)
            {
                playersInformationDisplay[i].UpdateMultiplier(multiplier[i], multiplierTime[i]);
            }
        }
    }

    public void UpdateLifeDisplay()
    {
        for (int i = 0; i < playersInformationDisplay.Length; i++)
        {
            // Example: with maxNumberOfLives 3 and a currentLife entry of 1 for this player, 3 is
            // shown; each step up in currentLife shows one fewer. The panel index plus one is
            // mapped to the respawner's index.
            int toDisplay = PlayerRespawner.instance.maxNumberOfLives+1 - PlayerRespawner.instance.currentLife[PlayerRespawner.instance.PlayerNumberToRespawnIndex(i+1)];
            playersInformationDisplay[i].UpdateLives(toDisplay);
        }
    }

    /// <summary>
    /// Takes the score values and ranks players based on score
    /// </summary>
    private void UpdatePortraitDisplay()
    {
        GetPlaces();
        for (int i = 0; i < playersInformationDisplay.Length; i++)
        {
            playersInformationDisplay[i].UpdatePlayerPlace(playerPlaces[i]);
        }
    }

    /// <summary>
    /// Use this to update the display statuse of the player scoring portions of the screen based on the whether or not
    /// the player is participating or not
    /// </summary>
    public void UpdatePlayerDisplayStatus()
    {
        // Without a PlayerManager instance nothing changes; otherwise each of the first four
        // panels is shown for a playing player and hidden, with its join prompt shown, for an
        // absent one.
        if (PlayerManager.instance != null)
        {
            for (int i = 0; i < playersInformationDisplay.Length; i++)
            {
                switch (i)
                {
                    case 0:
                        if (PlayerManager.player1IsPlaying)
                        {
                            playersInformationDisplay[i].gameObject.SetActive(true);
                            DisablePlayerJoinPrompt(0);
                        }
                        else
                        {
                            playersInformationDisplay[i].gameObject.SetActive(false);
                            EnablePlayerJoinPrompt(0);
                        }
                        break;

                    case 1:
                        if (PlayerManager.player2IsPlaying)
                        {
                            playersInformationDisplay[i].gameObject.SetActive(true);
                            DisablePlayerJoinPrompt(1);
                        }
                        else
                        {
                            playersInformationDisplay[i].gameObject.SetActive(false);
                            EnablePlayerJoinPrompt(1);
                        }
                        break;

                    case 2:
                        if (PlayerManager.player3IsPlaying)
                        {
                            playersInformationDisplay[i].gameObject.SetActive(true);
                            DisablePlayerJoinPrompt(2);
                        }
                        else
                        {
                            playersInformationDisplay[i].gameObject.SetActive(false);
                            EnablePlayerJoinPrompt(2);
                        }
                        break;

                    case 3:
                        if (PlayerManager.player4IsPlaying)
                        {
                            playersInformationDisplay[i].gameObject.SetActive(true);
                            DisablePlayerJoinPrompt(3);
                        }
                        else
                        {
                            playersInformationDisplay[i].gameObject.SetActive(false);
                            EnablePlayerJoinPrompt(3);
                        }
                        break;
                }
            }
        }
    }

    public void PebbleCollected(int playerNumber)
    {
        playerPebblesCollected[playerNumber - 1]++;
    }
    /// <summary>
    /// Credits the player who made the most recent earned kill and unlocks the achievement for that
    /// player; nothing happens before any kill or when StatsManager has no players.
    /// </summary>
    public void SaviourAchieved()
    {
        if(StatsManager.instance.players.Count > 0 && playerWithLastKill > 0)
        {
            playerSavioursAchieved[playerWithLastKill - 1]++;
            AchievementDataTracker.ActivateAchievement(playerWithLastKill, "BIRBS NEVER DIE!");
        }
    }

    /// <summary>
    /// Takes all the final scores and other stats including deaths from stats manager and populates a player perfomrance profile list
    /// </summary>
    public void UpdatePerformanceProfiles()
    {
        // A fresh array every time, so Accuracy is set only for players who fired at least one
        // arrow.
        playerPerformanceProfiles = new PlayerArcadePerformanceProfile[4];
        for (int i = 0; i < playerPerformanceProfiles.Length; i++)
        {
            playerPerformanceProfiles[i].Kills = playerKills[i];
            playerPerformanceProfiles[i].BaseScore = playerScores[i];
            playerPerformanceProfiles[i].scoreFromMultiplier = playerMultiplierScores[i];
            // The team-wide time bonus total, identical in every profile, while BaseScore already
            // includes each player's share of it.
            playerPerformanceProfiles[i].TimeBounus = timeBonus;
            playerPerformanceProfiles[i].place = playerPlaces[i];
            playerPerformanceProfiles[i].longestStreak = longestStreaks[i];

            playerPerformanceProfiles[i].pebblesCollected = playerPebblesCollected[i];
            playerPerformanceProfiles[i].savioursAchieved = playerSavioursAchieved[i];

            switch (i)
            {
                case 0:
                    playerPerformanceProfiles[i].Deaths = StatsManager.p1Deaths;
                    if (StatsManager.p1ArrowsFired > 0)
                    {
                        // Hits divided by shots: 30 hits from 40 arrows gives 0.75. The guard
                        // avoids dividing by zero.
                        playerPerformanceProfiles[i].Accuracy = (float)StatsManager.p1ArrowsHit / (float)StatsManager.p1ArrowsFired;
                    }
                    break;
                case 1:
                    playerPerformanceProfiles[i].Deaths = StatsManager.p2Deaths;
                    if (StatsManager.p2ArrowsFired > 0)
                    {
                        playerPerformanceProfiles[i].Accuracy = (float)StatsManager.p2ArrowsHit / (float)StatsManager.p2ArrowsFired;
                    }
                    break;
                case 2:
                    playerPerformanceProfiles[i].Deaths = StatsManager.p3Deaths;
                    if (StatsManager.p3ArrowsFired > 0)
                    {
                        playerPerformanceProfiles[i].Accuracy = (float)StatsManager.p3ArrowsHit / (float)StatsManager.p3ArrowsFired;
                    }
                    break;
                case 3:
                    playerPerformanceProfiles[i].Deaths = StatsManager.p4Deaths;
                    if (StatsManager.p4ArrowsFired > 0)
                    {
                        playerPerformanceProfiles[i].Accuracy = (float)StatsManager.p4ArrowsHit / (float)StatsManager.p4ArrowsFired;
                    }
                    break;
            }

            playerPerformanceProfiles[i].bonusTickets = bonusTickets;

            // Start With Max # Lives (usually 3) - subtract deaths
            playerPerformanceProfiles[i].livesRemaining = Mathf.Clamp(PlayerRespawner.instance.maxNumberOfLives - playerPerformanceProfiles[i].Deaths, 0, PlayerRespawner.instance.maxNumberOfLives);
        }
    }

    /// <summary>
    /// A proper way to cleanup power ups a player had because dying cleans up power ups, but not the indicator particles
    /// </summary>
    public void PlayerDied(int playerNumber)
    {
        RemovePowerUp(playerNumber, PowerUpType.None);
        RemovePowerUp(playerNumber, PowerUpType.Armor);
    }

    /// <summary>
    /// Give the any player 'GET' during arcade and the bonus tickets will stack so it is bonus for this play
    /// and the 'GET' they had
    /// </summary>
    public void GiveArcadeBonus(int bonusTicketAmout)
    {
        // Replaces any earlier value rather than adding to it, then clears the pending bonus held
        // by ArcadeCurrencyRewards.
        bonusTickets = bonusTicketAmout;
        ArcadeCurrencyRewards.ClearArcadeBonus();
    }

    /// <summary>
    /// Default rate, replaced in Awake by the backend scoreConversionRate on an arcade machine; at
    /// 0.035 a score of 10000 converts to 350.
    /// </summary>
    public static float ticketConversionRate = 0.035f;

    /// <summary>
    /// Rank players based on score
    /// </summary>
    private void GetPlaces()
    {
        // Example: scores 500, 300, 500 and 0 give places 0, 2, 0 and 3, so ties share a place and
        // the next rank skips. Players not in the game still take part with their score.
        for (int i = 0; i < playerScores.Length; i++)
        {
            int scoresHigher = 0;
            for (int j = 0; j < playerPlaces.Length; j++)
            {
                if(j!=i && playerScores[j] > playerScores[i])
                {
                    scoresHigher++;
                }
            }
            playerPlaces[i] = scoresHigher;
        }
    }

    private void SetPlayerJoinMessage()
    {
        if (playerJoinPrompts.Length > 0)
        {
            // Stays a single space if the payment type matches none of the cases; PC builds use an
            // empty string.
            string displayString = " ";
            if (GameFlow.animator.GetBool("isArcadeMachine"))
            {
                switch (ArcadeBackendSettings.machineSettings.paymentType)
                {
                    case ArcadePaymentType.Bill:
                        displayString = "Insert Bill";

                        break;
                    case ArcadePaymentType.Card:
                        displayString = "Swipe Card";
                        break;
                    case ArcadePaymentType.Coin:
                        displayString = "Insert Coin";
                        break;
                    case ArcadePaymentType.Token:
                        displayString = "Insert Token";
                        break;
                }
            }
            else //pc
            {
                displayString = string.Empty;
            }

            for (int i = 0; i < playerJoinPrompts.Length; i++)
            {
                playerJoinPrompts[i].text = displayString;
            }
        }
    }

    private void EnablePlayerJoinPrompt(int index)
    {
        if (index < playerJoinPrompts.Length)
        {
            playerJoinPrompts[index].gameObject.SetActive(true);
        }
    }

    private void DisablePlayerJoinPrompt(int index)
    {
        if (index < playerJoinPrompts.Length)
        {
            playerJoinPrompts[index].gameObject.SetActive(false);
        }
    }

    private void ArcadeMachineBackendValueSet()
    {
        if (GameFlow.animator.GetBool ("isArcadeMachine")) {
            ticketConversionRate = ArcadeBackendSettings.payoutSettings.scoreConversionRate;
        } 
    }

    /// <summary>
    /// get the total score of the team
    /// </summary>
    public static float GetTeamScore()
    {
        // Sums the profile base scores, which already contain multiplied points and time bonuses;
        // before UpdatePerformanceProfiles runs it sums the entries Awake created.
        var score = 0f;

        if (ArcadeScoreKeeper.playerPerformanceProfiles != null)
        {
            //add up every player's base score
            for (int i = 0; i < playerPerformanceProfiles.Length; i++)
            {
                score += playerPerformanceProfiles[i].BaseScore;
            }
        }
        else
        {
            Debug.LogError("No Player Performance Profiles");
        }

        return score;
    }
}
