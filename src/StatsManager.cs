using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds per-player match statistics in static fields indexed by player number 1 to 4, so the
/// totals survive scene loads; per-round counters and flags are instance fields reset on every
/// scene load.
/// </summary>
public class StatsManager : MonoBehaviour, IPunObservable
{
    /// <summary>
    /// Read against the deathmatch score, not raw kills; on the arcade machine it is overwritten on
    /// each scene change from the backend settings for the current player count.
    /// </summary>
    public static int deathMatchScoreLimit = 10; //The amount of kills a player has to score to win a "Deathmatch" match (Also known as Domination)
    public static int porcupineScoreLimit = 10; //The amount of kills a player has to score while being a porcupine to win a "Porcupine Match"

    public static StatsManager instance;
    public GameObject canvasPostRoundPrefab; //prefab for the canvas that shows up ONLY after the match ends
    private GameObject canvasPostRound; //if there is a post match canvas currently alive
    private bool ended = false;
    private bool hasPlayedWinnerSound = false;

    public static int numberOfRounds = 0; //Number of Arena rounds that have been played this match
    public static float matchStartTime = 0f; //The time that a match began, on average should be very close to the clients' time when they started the match

    #region kill trackers
    public static int p1Kills = 0; //Player 1's total amount of kills this game
    public static int p2Kills = 0; //Player 2's total amount of kills this game
    public static int p3Kills = 0; //Player 3's total amount of kills this game
    public static int p4Kills = 0; //Player 4's total amount of kills this game
    #endregion

    #region death trackers
    public static int p1Deaths = 0; //Player 1's total amount of deaths this game
    public static int p2Deaths = 0; //Player 2's total amount of deaths this game
    public static int p3Deaths = 0; //Player 3's total amount of deaths this game
    public static int p4Deaths = 0; //Player 4's total amount of deaths this game
    #endregion

    #region deflect trackers
    public static int p1Deflects = 0; //Player 1's total amount of deflects this game
    public static int p2Deflects = 0; //Player 2's total amount of deflects this game
    public static int p3Deflects = 0; //Player 3's total amount of deflects this game
    public static int p4Deflects = 0; //Player 4's total amount of deflects this game
    #endregion

    #region ace trackers
    private int p1RoundKills = 0; //Amount of kills player 1 has this round
    private int p2RoundKills = 0; //Amount of kills player 2 has this round
    private int p3RoundKills = 0; //Amount of kills player 3 has this round
    private int p4RoundKills = 0; //Amount of kills player 4 has this round
    /// <summary>
    /// With fewer than this many players playing, CheckForAce never awards an ace.
    /// </summary>
    private const int numberOfPlayersPlayingToQualifyAce = 4; //This variable is the number of players that need to be playing for the game to trigger "Ace in the Hole"
    private int p1RoundDeflects = 0; //Amount of deflects player 1 had this round
    private int p2RoundDeflects = 0; //Amount of deflects player 2 had this round
    private int p3RoundDeflects = 0; //Amount of deflects player 3 had this round
    private int p4RoundDeflects = 0; //Amount of deflects player 4 had this round

    public static int p1Aces = 0; //Player 1's total amount of aces this game
    public static int p2Aces = 0; //Player 2's total amount of aces this game
    public static int p3Aces = 0; //Player 3's total amount of aces this game
    public static int p4Aces = 0; //Player 4's total amount of aces this game
    /// <summary>
    /// Set once exactly two players remain in the round and cleared only by ClearRoundVariables, so
    /// it stays true after the count drops to one.
    /// </summary>
    private bool lastTwoStanding = false; //when there are only two players left the game activates a flag and will activate another flag if the 3rd player to the 4th kills someone. This will check to see if the game is at that state
    private int killsGottenWhileLastTwo = 0; //For "Did The Pressure Get To you?" Achievement, player will get credit for unlocking if this value >= 1 when done
    private bool aceGivenOutThisRound = false; //if there already has been an ace given out this round; to make sure you can't get two aces in the same round
    private bool lastBirdStandingBonusGiven = false; //for if the game has already given the player credit for winning by being the last bird standing
    /// <summary>
    /// Also blocks the non-final round-end branch in Update from running more than once per round.
    /// </summary>
    private bool roundEnded = false; //So that the last bird standing achievements don't get counted twice
    #endregion


    #region double triple trackers
    public static int p1Doubles = 0; //Player 1's total amount of doubles this game
    public static int p2Doubles = 0; //Player 2's total amount of doubles this game
    public static int p3Doubles = 0; //Player 3's total amount of doubles this game
    public static int p4Doubles = 0; //Player 4's total amount of doubles this game

    public static int p1Triples = 0; //Player 1's total amount of triples this game
    public static int p2Triples = 0; //Player 2's total amount of triples this game
    public static int p3Triples = 0; //Player 3's total amount of triples this game
    public static int p4Triples = 0; //Player 4's total amount of triples this game
    #endregion

    #region player arrow fired trackers
    public static int p1ArrowsFired = 0; //Player 1's total amount of arrows fired this game
    public static int p1ArrowsHit = 0; //Player 1's total amount of arrows hit this game

    public static int p2ArrowsFired = 0; //Player 2's total amount of arrows fired this game
    public static int p2ArrowsHit = 0; //Player 2's total amount of arrows hit this game

    public static int p3ArrowsFired = 0;
    public static int p3ArrowsHit = 0;

    public static int p4ArrowsFired = 0;
    public static int p4ArrowsHit = 0;
    #endregion

    #region player score trackers

    public static int p1DeathmatchScore = 0; //Player 1's total score in Deathmatch/Domination game mode
    public static int p2DeathmatchScore = 0; //Player 2's total score in Deathmatch/Domination game mode
    public static int p3DeathmatchScore = 0; //Player 3's total score in Deathmatch/Domination game mode
    public static int p4DeathmatchScore = 0; //Player 4's total score in Deathmatch/Domination game mode

    public static int p1PorcupineScore = 0; //Player 1's total score while a porcupine
    public static int p2PorcupineScore = 0; //Player 2's total score while a porcupine
    public static int p3PorcupineScore = 0; //Player 3's total score while a porcupine
    public static int p4PorcupineScore = 0; //Player 4's total score while a porcupine
    #endregion

    private float round_start_time; //To track the amount of time each arena round takes for analytics purposes

    public delegate void PlayerRemovedAction();
    public event PlayerRemovedAction OnPlayerRemoved;

    public System.Collections.Generic.List<DeathManager> players;

	[HideInInspector]public PhotonView m_PhotonView;

	bool isMap, isArenaMode, isArcadeMode;
	[HideInInspector]public bool matchEnded = false;

	private void Awake() {
		m_PhotonView = GetComponent<PhotonView> ();
	}

    void OnEnable()
    {
        // The first enabled instance becomes the singleton; a later one still subscribes to scene
        // events but is not reachable through instance.
        if(instance == null) {
            instance = this;
        }
        hasPlayedWinnerSound = false;
        // Removing before adding keeps repeated enables from subscribing the handler twice.
        SceneManager.activeSceneChanged -= OnSceneChanged;
        SceneManager.activeSceneChanged += OnSceneChanged;

        // Not removed before adding, so each extra OnEnable adds another subscription and
        // ClearRoundVariables runs more than once per load, bumping numberOfRounds each time.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDisable()
    {
        SceneManager.activeSceneChanged -= OnSceneChanged;
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    void OnSceneChanged(Scene scene1, Scene scene2)
    {
        // Mode flags are cached here on every scene change and drive Update and PlayersDead until
        // the next change.
        isMap = GameFlow.animator.GetBool("isMap");
        isArenaMode = GameFlow.animator.GetBool("isArenaMode");
        isArcadeMode = GameFlow.animator.GetBool("isArcadeMode");
        if (SceneManagerHelper.ActiveSceneName != "Blank Scene")
        {
            // The blank scene is skipped so the post-round canvas lookup and armour handicap do
            // not run there.
            ManualStart();
        }

        //If we are in Arcade mode, and on the arcade machine, we want to update the score limit based on the amount of players in the game
		if (GameFlow.animator.GetBool ("isArcadeMachine")) 
		{
			// Counts above 3 use the 4-player limit, 3 uses the 3-player limit, and anything
			// lower, including 1, uses the 2-player limit.
			if (PlayerManager.numberOfPlayersPlaying > 3) {
                deathMatchScoreLimit = ArcadeBackendSettings.gameSettings.arenaModeScoreLimit_4Players;
			}
			else if (PlayerManager.numberOfPlayersPlaying > 2) {
                deathMatchScoreLimit = ArcadeBackendSettings.gameSettings.arenaModeScoreLimit_3Players;
			}
			else 
			{
                deathMatchScoreLimit = ArcadeBackendSettings.gameSettings.arenaModeScoreLimit_2Players;
			}
		}
    }
    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // A new round is counted on every scene load, including the first load of a match, so
        // numberOfRounds counts loads since ResetPlayerStats.
        ClearRoundVariables();
    }

    private void ManualStart()
    {
        // Hidden on start; ActivatePostRoundUI shows it again or instantiates the prefab when none
        // was found.
        canvasPostRound = GameObject.Find("Canvas - PostRound");
        if (canvasPostRound) { canvasPostRound.SetActive(false); }

        if (isMap)
        {
            round_start_time = Time.realtimeSinceStartup;
            // Scores of players not playing stay in the list; they are 0 after ResetPlayerScores,
            // so they cannot raise the top score.
            System.Collections.Generic.List<int> sortingList = new System.Collections.Generic.List<int>()
                {
                    p1DeathmatchScore,
                    p2DeathmatchScore,
                    p3DeathmatchScore,
                    p4DeathmatchScore
                };

            sortingList.Sort();

            // After an ascending sort the last element is the highest score.
            int highestScore = sortingList[3];

            // Catch-up handicap: a player 3 or more points behind the leader starts the round with
            // one armour layer. Example: leader on 7, a player on 4 qualifies and a player on 5
            // does not.
            if (PlayerManager.player1IsPlaying && p1DeathmatchScore <= highestScore - 3)
            {
                PlayerManager.player1.GetComponent<DeathManager>().startingArmourLayer = 1;
            }

            if (PlayerManager.player2IsPlaying && p2DeathmatchScore <= highestScore - 3)
            {
                PlayerManager.player2.GetComponent<DeathManager>().startingArmourLayer = 1;
            }

            if (PlayerManager.player3IsPlaying && p3DeathmatchScore <= highestScore - 3)
            {
                PlayerManager.player3.GetComponent<DeathManager>().startingArmourLayer = 1;
            }

            if (PlayerManager.player4IsPlaying && p4DeathmatchScore <= highestScore - 3)
            {
                PlayerManager.player4.GetComponent<DeathManager>().startingArmourLayer = 1;
            }
        }
    }

    private void Update()
    {

        // The round and match checks run only on the master client; other clients get scores and
        // matchEnded through OnPhotonSerializeView.
        if (isMap)
        {
            //only master client's will check for this
            if (PhotonNetwork.isMasterClient)
            {
                //If ROUND is over
                if (PlayersDead())
                {
                    //If MATCH is over
                    if (p1DeathmatchScore >= deathMatchScoreLimit 
                        || p2DeathmatchScore >= deathMatchScoreLimit 
                        || p3DeathmatchScore >= deathMatchScoreLimit 
                        || p4DeathmatchScore >= deathMatchScoreLimit)
                    {
                        // Keeps the match-end work to one pass while the round stays over;
                        // matchEnded is cleared only by ResetPlayerStats or a sync from the
                        // master.
                        if (!matchEnded)
                        {
                            MatchFinishAchievement();

                            if (!hasPlayedWinnerSound)
                            {
                                hasPlayedWinnerSound = true;
                                // Returns 0 on a tie for first, in which case no winner callout
                                // plays.
                                int winningPlayerNumber = HighestScoringPlayer_Arena();
                                if (winningPlayerNumber != 0)
                                {
                                    AudioCalloutManager.instance.PlayCommentatorAlways("event:/Commentator/Post Match Results/Player Won/", winningPlayerNumber - 1);
                                }
                            }

                            // Ace and deflect data for the last round are submitted before the
                            // analytics and match-end calls so they still count on the final
                            // round.
                            CheckForAce();
                            SubmitRoundDeflectData();
                            GameFlow.animator.SetBool("PlayerHasWon", true);
                            // PlayersDead is evaluated again here and may repeat its side effects,
                            // such as the last-bird bonus check.
                            GameFlow.animator.SetBool("PlayersDead", PlayersDead());
                            // Round duration is measured from the time ManualStart recorded on the
                            // map scene load.
                            AnalyticsCall.EndRoundCall(Time.realtimeSinceStartup - round_start_time);
                            DeclareMatchEnd();

                            matchEnded = true;
                            roundEnded = true;
                        }
                    }
                    //if MATCH is NOT over and this is the First Time for this ROUND
                    else if (!roundEnded)
                    {
                        CheckForAce();
                        SubmitRoundDeflectData();
                        GameFlow.animator.SetBool("PlayerHasWon", false);
                        GameFlow.animator.SetBool("PlayersDead", PlayersDead());
                        AnalyticsCall.EndRoundCall(Time.realtimeSinceStartup - round_start_time);

                        //Play Fmod cutoff sound for arena music here
                        if(isArenaMode)
                        {
                             AudioConsoleMusic.instance.UpdateFmodScoreValueArena(deathMatchScoreLimit);
                        }

                        roundEnded = true;
                    }
                }
                else //if round is still ongoing
                {
                    GameFlow.animator.SetBool("PlayersDead", PlayersDead());
                }
            }

            // Runs on every client in a map scene, not only on the master.
            if (ArcadeScoreKeeper.instance != null)
            {
                ArcadeScoreKeeper.instance.UpdateArcadeScore();
            }
        }
    }

    /// <summary>
    /// Returns the player number with the single highest deathmatch score, or 0 if every score is 0
    /// or the top score is shared. Example: scores 5, 5, 2, 0 give 0; scores 6, 5, 2, 0 give 1.
    /// </summary>
    public int HighestScoringPlayer_Arena()
    {
        int winningPlayerNumber = 0;
        int highestScore = 0;

        // Strict greater-than keeps the earlier player on equal scores; the tie checks below then
        // turn that into 0.
        if (p1DeathmatchScore > highestScore)
        {
            highestScore = p1DeathmatchScore;
            winningPlayerNumber = 1;
        }

        if (p2DeathmatchScore > highestScore)
        {
            highestScore = p2DeathmatchScore;
            winningPlayerNumber = 2;
        }

        if (p3DeathmatchScore > highestScore)
        {
            highestScore = p3DeathmatchScore;
            winningPlayerNumber = 3;
        }

        if (p4DeathmatchScore > highestScore)
        {
            highestScore = p4DeathmatchScore;
            winningPlayerNumber = 4;
        }

        if (winningPlayerNumber == 1)
        {
            if (p1DeathmatchScore == p2DeathmatchScore || p1DeathmatchScore == p3DeathmatchScore || p1DeathmatchScore == p4DeathmatchScore)
            {
                return 0;
            }
        }
        else if (winningPlayerNumber == 2)
        {
            if (p2DeathmatchScore == p1DeathmatchScore || p2DeathmatchScore == p3DeathmatchScore || p2DeathmatchScore == p4DeathmatchScore)
            {
                return 0;
            }
        }
        else if (winningPlayerNumber == 3)
        {
            if (p3DeathmatchScore == p1DeathmatchScore || p3DeathmatchScore == p2DeathmatchScore || p3DeathmatchScore == p4DeathmatchScore)
            {
                return 0;
            }
        }
        else if (winningPlayerNumber == 4)
        {
            if (p4DeathmatchScore == p1DeathmatchScore || p4DeathmatchScore == p2DeathmatchScore || p4DeathmatchScore == p3DeathmatchScore)
            {
                return 0;
            }
        }

        Debug.Log("Player " + winningPlayerNumber + " is the winner!");
        return winningPlayerNumber;
    }

    /// <summary>
    /// Resets the per-round counters and flags and counts one more round.
    /// </summary>
    private void ClearRoundVariables() //This is only called when logic in this script/game has decided it is time for a new round to be formally instantiated (check for "solids" trigger on destructible objects)
    {
        numberOfRounds++;
        p1RoundKills = 0;
        p2RoundKills = 0;
        p3RoundKills = 0;
        p4RoundKills = 0;
        p1RoundDeflects = 0;
        p2RoundDeflects = 0;
        p3RoundDeflects = 0;
        p4RoundDeflects = 0;
        lastTwoStanding = false;
        killsGottenWhileLastTwo = 0;
        aceGivenOutThisRound = false;
        lastBirdStandingBonusGiven = false;
        hasPlayedWinnerSound = false;
        roundEnded = false;
    }

	/// <summary>
	/// Only kills, deathmatch scores and matchEnded are sent; deaths, deflects, aces and accuracy
	/// stay local to each client.
	/// </summary>
	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
            // The write order must match the read order below item for item.
            stream.SendNext(p1Kills);
            stream.SendNext(p2Kills);
            stream.SendNext(p3Kills);
            stream.SendNext(p4Kills);

            stream.SendNext(p1DeathmatchScore);
            stream.SendNext(p2DeathmatchScore);
            stream.SendNext(p3DeathmatchScore);
            stream.SendNext(p4DeathmatchScore);

            stream.SendNext(matchEnded);
		}
		else
		{
            // Each read is guarded by the item count so a shorter stream leaves the remaining
            // values unchanged instead of reading past the end.
            if (stream.currentItem < stream.Count) p1Kills = (int)stream.ReceiveNext();
            if (stream.currentItem < stream.Count) p2Kills = (int)stream.ReceiveNext();
            if (stream.currentItem < stream.Count) p3Kills = (int)stream.ReceiveNext();
            if (stream.currentItem < stream.Count) p4Kills = (int)stream.ReceiveNext();

            if (stream.currentItem < stream.Count) p1DeathmatchScore = (int)stream.ReceiveNext();
            if (stream.currentItem < stream.Count) p2DeathmatchScore = (int)stream.ReceiveNext();
            if (stream.currentItem < stream.Count) p3DeathmatchScore = (int)stream.ReceiveNext();
            if (stream.currentItem < stream.Count) p4DeathmatchScore = (int)stream.ReceiveNext();

            if (stream.currentItem < stream.Count) matchEnded = (bool)stream.ReceiveNext();
        }
	}

    /// <summary>
    /// Called every frame by Update and also during round end; it has side effects, and in arena
    /// mode it runs the last-bird check each time.
    /// </summary>
    public bool PlayersDead() //This function is called constantly to check if the game is in a state where the round should be over
    {
        if (isArenaMode)
        {
            CheckForLastManStanding();

            // Zero or one players left in the list both end the round.
            if (players.Count <= 1) //the game is ready for the next round
            {
                return true;
            } else {
                return false;
            }
        }
        else if (isArcadeMode)
        {
            // In arcade mode the round ends only when no player has lives left; profiles, enemy
            // achievements and the wave-one achievement are then sent on every call while that
            // holds.
            if (!PlayerRespawner.instance.AreThereLivesRemaining()) //if ALL players have NO lives remaining
            {
                //Update Performance Profiles
                ArcadeScoreKeeper.instance.UpdatePerformanceProfiles();

                if (EnemyManager.instance)
                {
                    EnemyManager.instance.SubmitAchievementData();
                }

                // Dying on the first wave awards this achievement to every playing player.
                if(ArcadeScoreKeeper.currentWave == 1)
                {
                    Debug.Log("Too Cute to Kill Check");
                    if(PlayerManager.player1IsPlaying) AchievementDataTracker.ActivateAchievement(1, "They're too Cute to Kill");
                    if (PlayerManager.player2IsPlaying) AchievementDataTracker.ActivateAchievement(2, "They're too Cute to Kill");
                    if (PlayerManager.player3IsPlaying) AchievementDataTracker.ActivateAchievement(3, "They're too Cute to Kill");
                    if (PlayerManager.player4IsPlaying) AchievementDataTracker.ActivateAchievement(4, "They're too Cute to Kill");
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        // Reached when neither arena nor arcade mode is set, so the round never ends.
        Debug.Log("PlayersDead() is not finding a game mode.", this);
        return false;
    }

    /// <summary>
    /// Awards the last bird standing a kill and a point, once per round, when it was left alone
    /// without anyone scoring while two remained.
    /// </summary>
    void CheckForLastManStanding()
    {
        if (players.Count == 2) //Only the last two birds are left
        {
            lastTwoStanding = true;
        }

        if (!lastBirdStandingBonusGiven)
        {
            // The round must have gone through a two-player state; a jump straight from three to
            // one alive gives no bonus.
            if (players.Count == 1 && lastTwoStanding && !roundEnded) //There should only be one bird on the screen
            {
                if (BombDropper.IsDropping())
                {
                    AchievementDataTracker.ActivateAchievement(players[0].playerNumber, "Slow and Steady");
                }

                // The bonus is only given if no point was scored while two were left, meaning the
                // second-to-last died without being killed by the survivor.
                if (killsGottenWhileLastTwo < 1)
                {
                    // Needs no kills in the whole round and more than two players, so the survivor
                    // won without killing anyone.
                    if (RoundKills() == 0 && PlayerManager.numberOfPlayersPlaying > 2) //if for some reason the player has somehow NOT gotten a kill (and at least 3 people are playing)
                    {
                        AchievementDataTracker.ActivateAchievement(players[0].playerNumber, "Can You Feel It? My Animosity?");
                    }

                    // The bonus goes through GivePlayerDeathmatchScore, which also plays the kill
                    // callout and reports analytics like a real kill.
                    GivePlayerKill(players[0].playerNumber);
                    GivePlayerDeathmatchScore(players[0].playerNumber);
                    players[0].DisplayKillIcon(players[0].transform);
                    lastBirdStandingBonusGiven = true;
                }
            }
        }
    }

    int RoundKills()
    {
        return p1RoundKills + p2RoundKills + p3RoundKills + p4RoundKills;
    }

    /// <summary>
    /// Clears match totals and the analytics match clock; deathmatch and porcupine scores are
    /// cleared separately by ResetPlayerScores.
    /// </summary>
    public void ResetPlayerStats()
    {
        //Kill Trackers to start
        p1Kills = 0;
        p2Kills = 0;
        p3Kills = 0;
        p4Kills = 0;

        p1Deaths = 0;
        p2Deaths = 0;
        p3Deaths = 0;
        p4Deaths = 0;

        //deflect trackers
        p1Deflects = 0;
        p2Deflects = 0;
        p3Deflects = 0;
        p4Deflects = 0;

        //ace trackers
        p1Aces = 0;
        p2Aces = 0;
        p3Aces = 0;
        p4Aces = 0;

        //doubles and triples
        p1Doubles = 0;
        p2Doubles = 0;
        p3Doubles = 0;
        p4Doubles = 0;

        p1Triples = 0;
        p2Triples = 0;
        p3Triples = 0;
        p4Triples = 0;

        //shots fired
        p1ArrowsFired = 0;//keeps track of arrows fired by player, score out of 1
        p1ArrowsHit = 0;

        p2ArrowsFired = 0;
        p2ArrowsHit = 0;

        p3ArrowsFired = 0;
        p3ArrowsHit = 0;

        p4ArrowsFired = 0;
        p4ArrowsHit = 0;

        matchEnded = false;
        UI_PlayerLobbyMenu.displayedPreviousMatchResults = false;

        //track match statistics for Analytics
        matchStartTime = Time.realtimeSinceStartup;
        numberOfRounds = 0;
    }

    public void DeclareMatchStart()
    {
       // The third argument is the online player count, taken as total players minus local ones.
       AnalyticsCall.BeginMatchCall(PlayerManager.numberOfPlayersPlaying, PlayerManager.numberOfLocalArrowHeadsPlayers, PlayerManager.numberOfPlayersPlaying - PlayerManager.numberOfLocalArrowHeadsPlayers);
    }

    void DeclareMatchEnd()
    {
        int arrowsFired = p1ArrowsFired + p2ArrowsFired + p3ArrowsFired + p4ArrowsFired;
        float matchElapseTime = Time.realtimeSinceStartup - matchStartTime;
        // numberOfRounds counts scene loads since ResetPlayerStats, as incremented in
        // ClearRoundVariables.
        AnalyticsCall.EndMatchCall(PlayerManager.numberOfPlayersPlaying, PlayerManager.numberOfLocalArrowHeadsPlayers, PlayerManager.numberOfPlayersPlaying - PlayerManager.numberOfLocalArrowHeadsPlayers, arrowsFired, matchElapseTime, numberOfRounds);
    }

    public void ResetPlayerScores()
    {
        p1DeathmatchScore = 0;
        p2DeathmatchScore = 0;
        p3DeathmatchScore = 0;
        p4DeathmatchScore = 0;

        p1PorcupineScore = 0;
        p2PorcupineScore = 0;
        p3PorcupineScore = 0;
        p4PorcupineScore = 0;
    }

    /// <summary>
    /// Numbers outside 1 to 4 change nothing.
    /// </summary>
    public void GivePlayerKill(int num)
    {
        switch (num)
        {
            case 1:
                p1Kills += 1;
                p1RoundKills += 1;
                break;
            case 2:
                p2Kills += 1;
                p2RoundKills += 1;
                break;
            case 3:
                p3Kills += 1;
                p3RoundKills += 1;
                break;
            case 4:
                p4Kills += 1;
                p4RoundKills += 1;
                break;
        }
    }

    public void GivePlayerDeflect(int num)
    {
        switch (num)
        {
            case 1:
                p1Deflects += 1;
                p1RoundDeflects += 1;
                break;
            case 2:
                p2Deflects += 1;
                p2RoundDeflects += 1;
                break;
            case 3:
                p3Deflects += 1;
                p3RoundDeflects += 1;
                break;
            case 4:
                p4Deflects += 1;
                p4RoundDeflects += 1;
                break;
        }

        // The callout fires even when the number is outside 1 to 4 and no counter changed.
        CalloutManager.PlayerEarnedDeflect(num);
    }

    private int[] playerPlaces;

    /// <summary>
    /// Returns places indexed by player number minus 1, where 0 is first; the arcade array is
    /// returned as is, without a copy.
    /// </summary>
    public int[] GetPlayerPlaces()
    {
        if (GameFlow.animator.GetBool("isArcadeMode"))
        {
            return GetArcadePlayerPlaces();
        }
        return GetDeathmatchPlayerPlaces();
    }

    private int[] GetArcadePlayerPlaces()
    {
        return ArcadeScoreKeeper.playerPlaces;
    }

    private int[] GetDeathmatchPlayerPlaces()
    {
        // Players who are not playing rank below every playing player, so they share no place with one.
        float[] scores = new float[] { -1, -1, -1, -1 };
        if (PlayerManager.player1IsPlaying)
        {
            scores[0] = p1DeathmatchScore;
        }

        if (PlayerManager.player2IsPlaying)
        {
            scores[1] = p2DeathmatchScore;
        }

        if (PlayerManager.player3IsPlaying)
        {
            scores[2] = p3DeathmatchScore;
        }

        if (PlayerManager.player4IsPlaying)
        {
            scores[3] = p4DeathmatchScore;
        }

        playerPlaces = new int[4];
        // A player's place is the number of players with a strictly higher score, so ties share a
        // place. Example: scores 3, 5, 3, 0 give places 1, 0, 1, 3.
        for (int x = 0; x < scores.Length; x++)
        {
            int place = 0;
            for (int i = 0; i < playerPlaces.Length; i++)
            {
                if (i != x)
                {
                    if (scores[i] > scores[x])
                    {
                        place++;
                    }
                }
            }
            playerPlaces[x] = place;
        }
        return playerPlaces;
    }

    public float GetTicketsEarned(int playerNumber)
    {
        int numberOfPlayersInMatch = PlayerManager.numberOfPlayersPlaying;
        // Stores the places for the current mode in the playerPlaces field that the reward calls
        // below read.
        playerPlaces = GetPlayerPlaces();
        if (PlayerManager.player1IsPlaying && playerNumber == 1)
        {
            return ArenaCurrencyRewards.GetTicketsEarned(0, playerPlaces, numberOfPlayersInMatch);
        }
        if (PlayerManager.player2IsPlaying && playerNumber == 2)
        {
            return ArenaCurrencyRewards.GetTicketsEarned(1, playerPlaces, numberOfPlayersInMatch);
        }
        if (PlayerManager.player3IsPlaying && playerNumber == 3)
        {
            return ArenaCurrencyRewards.GetTicketsEarned(2, playerPlaces, numberOfPlayersInMatch);
        }
        if (PlayerManager.player4IsPlaying && playerNumber == 4)
        {
            return ArenaCurrencyRewards.GetTicketsEarned(3, playerPlaces, numberOfPlayersInMatch);
        }
        // Reached for a number outside 1 to 4 or for a player who is not playing.
        Debug.LogError("Invalid player number for Tickets Earned");
        return 0;
    }

    public void GivePlayerDeath(int num)
    {
        switch (num)
        {
            case 1:
                p1Deaths += 1;
                break;
            case 2:
                p2Deaths += 1;
                break;
            case 3:
                p3Deaths += 1;
                break;
            case 4:
                p4Deaths += 1;
                break;
        }

        // Fires for any death while two remain and no point has been scored since, unless bombs
        // are dropping.
        if (lastTwoStanding && killsGottenWhileLastTwo == 0 && !BombDropper.IsDropping())
        {
            Debug.Log("Pressure Get yo you Check");
            AchievementDataTracker.ActivateAchievement(num, "Did the Pressure Get to You?");
        }
    }

    /// <summary>
    /// Awards at most one ace per round in arena mode with at least four players: one player alone
    /// must have all the round's kills, at least players minus 1.
    /// </summary>
    public void CheckForAce()
    {
        if (!aceGivenOutThisRound) //if an ace hasn't been given out this round yet
        {
            if (GameFlow.animator.GetBool("isArenaMode")) //can only check for an ace if the game is in deathmatch
            {
                if (PlayerManager.numberOfPlayersPlaying >= numberOfPlayersPlayingToQualifyAce)
                {
                    int playersWithKills = 0;
                    int playerWhoAced = 0;
                    //check to see if only ONE player got ALL OF THE kills this round
                    if (p1RoundKills > 0)
                    {
                        // Example with 4 players: 3 or more round kills qualify, as long as no one
                        // else scored a kill.
                        if (p1RoundKills >= PlayerManager.numberOfPlayersPlaying - 1)
                        {
                            playerWhoAced = 1;
                        }
                        playersWithKills += 1;
                    }
                    if (p2RoundKills > 0)
                    {
                        if (p2RoundKills >= PlayerManager.numberOfPlayersPlaying - 1)
                        {
                            playerWhoAced = 2;
                        }
                        playersWithKills += 1;
                    }
                    if (p3RoundKills > 0)
                    {
                        if (p3RoundKills >= PlayerManager.numberOfPlayersPlaying - 1)
                        {
                            playerWhoAced = 3;
                        }
                        playersWithKills += 1;
                    }
                    if (p4RoundKills > 0)
                    {
                        if (p4RoundKills >= PlayerManager.numberOfPlayersPlaying - 1)
                        {
                            playerWhoAced = 4;
                        }
                        playersWithKills += 1;
                    }

                    // The ace is handed to CalloutManager; the per-player ace count changes only
                    // through GivePlayerAceEarned.
                    if (playersWithKills < 2 && playerWhoAced > 0)
                    {
                        aceGivenOutThisRound = true;

                        CalloutManager.PlayerEarnedAce(playerWhoAced);
                    }
                }
            }
        }
    }

    public void SubmitRoundDeflectData()
    {
        // Sends each player's deflects for the round as a candidate for their maximum, including
        // zeros for players not playing.
        AchievementDataTracker.SubmitStatMax(1, "Most Deflects In One Round", p1RoundDeflects);
        AchievementDataTracker.SubmitStatMax(2, "Most Deflects In One Round", p2RoundDeflects);
        AchievementDataTracker.SubmitStatMax(3, "Most Deflects In One Round", p3RoundDeflects);
        AchievementDataTracker.SubmitStatMax(4, "Most Deflects In One Round", p4RoundDeflects);
    }

    public void GivePlayerArrowFired(int num)
    {
        switch (num)
        {
            case 1:
                p1ArrowsFired += 1;
                break;
            case 2:
                p2ArrowsFired += 1;
                break;
            case 3:
                p3ArrowsFired += 1;
                break;
            case 4:
                p4ArrowsFired += 1;
                break;
        }
    }

    public void MatchFinishAchievement()
    {
        Debug.Log("Match Finish");
        if (PlayerManager.player1IsPlaying) AchievementDataTracker.ActivateAchievement(1, "A Battle Finished, a War Begun");
        if (PlayerManager.player2IsPlaying) AchievementDataTracker.ActivateAchievement(2, "A Battle Finished, a War Begun");
        if (PlayerManager.player3IsPlaying) AchievementDataTracker.ActivateAchievement(3, "A Battle Finished, a War Begun");
        if (PlayerManager.player4IsPlaying) AchievementDataTracker.ActivateAchievement(4, "A Battle Finished, a War Begun");

        if (GameFlow.animator.GetBool("isOnline"))
        {
            if (PlayerManager.player1IsPlaying) AchievementDataTracker.ActivateAchievement(1, "New Fangled Internet Sorcery");
            if (PlayerManager.player2IsPlaying) AchievementDataTracker.ActivateAchievement(2, "New Fangled Internet Sorcery");
            if (PlayerManager.player3IsPlaying) AchievementDataTracker.ActivateAchievement(3, "New Fangled Internet Sorcery");
            if (PlayerManager.player4IsPlaying) AchievementDataTracker.ActivateAchievement(4, "New Fangled Internet Sorcery");
        }

        if(SweatyPalmsQualify())
        {
            if (PlayerManager.player1IsPlaying) AchievementDataTracker.ActivateAchievement(1, "Sweaty Palms");
            if (PlayerManager.player2IsPlaying) AchievementDataTracker.ActivateAchievement(2, "Sweaty Palms");
            if (PlayerManager.player3IsPlaying) AchievementDataTracker.ActivateAchievement(3, "Sweaty Palms");
            if (PlayerManager.player4IsPlaying) AchievementDataTracker.ActivateAchievement(4, "Sweaty Palms");
        }
    }

    /// <summary>
    /// True only when every playing player ends within one point of the limit. Example: limit 10
    /// needs every playing score at 9 or more.
    /// </summary>
    private bool SweatyPalmsQualify()
    {
        for (int playerNumber = 0; playerNumber < 4; playerNumber++)
        {
            if(PlayerManager.PlayerIsPlaying(playerNumber+1))
            {
                if (GetPlayerScore(playerNumber + 1) < deathMatchScoreLimit - 1)
                {
                    return false;
                }
            }
        }

        return true;
    }

    public void GivePlayerDoubleEarned(int num)
    {
        switch (num)
        {
            case 1:
                p1Doubles += 1;
                break;
            case 2:
                p2Doubles += 1;
                break;
            case 3:
                p3Doubles += 1;
                break;
            case 4:
                p4Doubles += 1;
                break;
        }
    }

    public void GivePlayerTripleEarned(int num)
    {
        switch (num)
        {
            case 1:
                p1Triples += 1;
                break;
            case 2:
                p2Triples += 1;
                break;
            case 3:
                p3Triples += 1;
                break;
            case 4:
                p4Triples += 1;
                break;
        }
    }

    public void GivePlayerAceEarned(int num)
    {
        switch (num)
        {
            case 1:
                p1Aces += 1;
                break;
            case 2:
                p2Aces += 1;
                break;
            case 3:
                p3Aces += 1;
                break;
            case 4:
                p4Aces += 1;
                break;
        }
    }

    public void GivePlayerArrowHit(int num)
    {
        switch (num)
        {
            case 1:
                p1ArrowsHit += 1;
                break;
            case 2:
                p2ArrowsHit += 1;
                break;
            case 3:
                p3ArrowsHit += 1;
                break;
            case 4:
                p4ArrowsHit += 1;
                break;
        }
    }

    //Increments the score and reports the kill

    public void GivePlayerDeathmatchScore(int num)
    {
        switch (num)
        {
            case 1:
                p1DeathmatchScore += 1;
                break;
            case 2:
                p2DeathmatchScore += 1;
                break;
            case 3:
                p3DeathmatchScore += 1;
                break;
            case 4:
                p4DeathmatchScore += 1;
                break;
        }

        // Any point scored while two remain, including the last-bird bonus, counts here and blocks
        // the pressure achievement and the bonus.
        if (lastTwoStanding)
        {
            killsGottenWhileLastTwo++;
        }

        CalloutManager.PlayerEarnedArenaKill(num);

        DeathManager target = GetPlayerByNumber(num);

        // Kill position is reported only by the client that owns the scorer's view, so one report
        // per kill across clients.
        if (target && target.playerInput.m_PhotonView && target.playerInput.m_PhotonView.isMine)
        {
            AnalyticsCall.PlayerKill(target.transform.position);
        }
    }

    public void GivePlayerPorcupineScore(int num)
    {
        switch (num)
        {
            case 1:
                p1PorcupineScore += 1;
                break;
            case 2:
                p2PorcupineScore += 1;
                break;
            case 3:
                p3PorcupineScore += 1;
                break;
            case 4:
                p4PorcupineScore += 1;
                break;
        }
    }

    /// <summary>
    /// Listeners run after the removal, so they see the reduced players count.
    /// </summary>
    public void RemoveDeathManager(DeathManager target)
    {
        players.Remove(target);

        if (OnPlayerRemoved != null)
        {
            OnPlayerRemoved();
        }
    }

    public DeathManager GetPlayerByNumber(int num)
    {
        // Numbers outside 1 to 4 return null without a search; a player already removed from the
        // list also returns null.
        if (num < 1 || num > 4)
        {
            return null;
        }
        for (int x = 0; x < players.Count; x++)
        {
            if (players[x].playerNumber == num)
            {
                return players[x];
            }
        }
        return null;
    }

    public void ActivatePostRoundUI()
    {
        if (canvasPostRound)
        {
            if (!canvasPostRound.activeSelf)
            {
                canvasPostRound.SetActive(true);
            }
        }
        else
        {
            canvasPostRound = Instantiate(canvasPostRoundPrefab);
        }

        // Freezes every player still in the list so nobody moves or aims behind the results
        // screen.
        foreach (DeathManager player in players)
        {
            player.GetComponent<PlayerInput>().canMove = false;
            player.GetComponent<PlayerInput>().canAim = false;
            player.GetComponent<CharMovement>().movementSpeed = 0;
        }
    }

    public PlayerInput[] GetPlayers()
    {
        // Entries whose DeathManager has no PlayerInput are left null, so callers must handle
        // nulls in the array.
        PlayerInput[] results = new PlayerInput[players.Count];

        for (int x = 0; x < results.Length; x++)
        {
            if (players[x].playerInput != null)
            {
                results[x] = players[x].playerInput;
            }
        }

        return results;
    }

    /// <summary>
    /// Returns the highest deathmatch score across all four slots, playing or not; 0 when all are
    /// 0.
    /// </summary>
    public static int GetBestScore()
    {
        int result = 0;
        for (int x = 0; x < 4; x++)
        {
            if (GetPlayerScore(x + 1) > result)
            {
                result = GetPlayerScore(x + 1);
            }
        }

        return result;
    }

    public static int GetPlayerScore(int playerNumber)
    {
        switch (playerNumber)
        {
            case 1: return p1DeathmatchScore;
            case 2: return p2DeathmatchScore;
            case 3: return p3DeathmatchScore;
            case 4: return p4DeathmatchScore;
        }
        // Numbers outside 1 to 4 log an error and count as a score of 0.
        Debug.LogError("No " + playerNumber + " Player");
        return 0;
    }
}
