/*
 * Holds the machine, game and payout settings in static fields that other classes read directly,
 * and lets callers step each setting through a fixed cycle by name through ToggleSetting. Awake
 * builds the name-to-method table and writes defaults; Start then loads persisted values, which
 * overwrite only the keys found in stored data. SaveSettings writes every value under a lowercase
 * key and asks PersistantData to persist; LoadSettings also reloads a per-player ticket cache. The
 * ticket and bookkeeping regions move pending ticket counts out of ArcadeMachineCommunication into
 * that stored cache and render stored ticket and payment totals into a UI Text.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArcadeBackendSettings : MonoBehaviour {

    /// <summary>
    /// Static and shared across the program, so display components such as the payout readers see
    /// each toggle immediately; the toggles, AssignDefaults and UpdateSettings all write these
    /// fields in place.
    /// </summary>
    public static MachineSettings machineSettings;
    public static GameSettings gameSettings;
    public static PayoutSettings payoutSettings;
    
    /// <summary>
    /// Parameterless callback type for the toggle table; each entry advances one setting field in
    /// place.
    /// </summary>
    public delegate void ArcadeMachineToggleAction();
    /// <summary>
    /// Filled by SetUpFunctionReferences in Awake and null until then, so ToggleSetting must not be
    /// called before Awake has run.
    /// </summary>
    Dictionary<string, ArcadeMachineToggleAction> toggleActionDictionary;

    /// <summary>
    /// Four entries indexed by player, 0 to 3, holding tickets moved out of
    /// ArcadeMachineCommunication's pending counts and persisted under "ticket_cache".
    /// </summary>
    static int[] ticketCache = new int[4] { 0, 0, 0, 0 };

	/// <summary>
	/// Looks settingName up with exact, case-sensitive matching; an unknown name logs an error and
	/// changes nothing. Each call advances the setting one step and does not persist, so
	/// SaveSettings must follow for the change to survive a reload.
	/// </summary>
	public void ToggleSetting(string settingName)
    {
        if (toggleActionDictionary.ContainsKey(settingName))
        {
            toggleActionDictionary[settingName]();
        }
        else
        {
            Debug.LogError("Arcade Backend Setting " + settingName + " does not exist");
        }
    }


    /// <summary>
    /// Order matters: the table and defaults must exist before Start, whose LoadSettings then
    /// replaces only those values that stored data holds.
    /// </summary>
    private void Awake()
    {
        SetUpFunctionReferences();
        AssignDefaults();
    }

    private void Start()
    {
        LoadSettings();
    }

    #region Toggles
    /// <summary>
    /// Stores the level and pushes it to the commentator, music and sound-effect channels scaled
    /// into 0 to 1, e.g. 7 becomes 0.7. Needs AudioMasterVolumeControl.instance to be usable,
    /// including when AssignDefaults runs from Awake.
    /// </summary>
    private static void SetVolume(int value)
    {
        machineSettings.volume = value;
        AudioMasterVolumeControl.instance.SetCommentatorVolume(machineSettings.volume/10f);
        AudioMasterVolumeControl.instance.SetMusicVolume(machineSettings.volume / 10f);
        AudioMasterVolumeControl.instance.SetSoundEffectsVolume(machineSettings.volume / 10f);
    }

    //Machine Tab Toggles
    void ToggleFreePlay()
    {
        machineSettings.freePlay = !machineSettings.freePlay;
    }
    void ToggleOutOfTicketHandling()
    {
        // Flips between Discard and Save; any other stored value also moves to Discard.
        if(machineSettings.outOfTicketsHandling == OutOfTicketsHandlingMethod.Discard)
        {
            machineSettings.outOfTicketsHandling = OutOfTicketsHandlingMethod.Save;
        }
        else
        {
            machineSettings.outOfTicketsHandling = OutOfTicketsHandlingMethod.Discard;
        }
    }
    void ToggleCreditsPerGame()
    {
        // Cycles 1 to 5: from 5 it becomes 6, which resets to 1.
        machineSettings.creditsPerGame++;
        if(machineSettings.creditsPerGame > 5)
        {
            machineSettings.creditsPerGame = 1;
        }
    }
    void TogglePaymentType()
    {
        int enumIntValue;
        // Steps the integer value of paymentType through 0, 1, 2, 3 and back to 0; a value of 3 or
        // more wraps to 0.
        if((int)machineSettings.paymentType >= 3)
        {
            enumIntValue = 0;
        }
        else
        {
            enumIntValue = (int)machineSettings.paymentType + 1;
        }

        machineSettings.paymentType = (ArcadePaymentType)enumIntValue;
    }
    void ToggleTicketsOut()
    {
        machineSettings.ticketsOut = !machineSettings.ticketsOut;
    }
    void TogglePlayersCanContinueAfterTicketError()
    {
        machineSettings.allowPlayersToContinueAfterTicketError = !machineSettings.allowPlayersToContinueAfterTicketError;
    }
    void ToggleAttractModeMusic()
    {
        machineSettings.attractModeMusic = !machineSettings.attractModeMusic;
    }

    void ToggleVolume()
    {
        // Cycles 0 to 10; from 10 it becomes 11 and resets to 0.
        machineSettings.volume++;
        if(machineSettings.volume > 10)
        {
            machineSettings.volume = 0;
        }
        // Goes through SetVolume so the new level reaches the audio channels right away, not just
        // the field.
        SetVolume(machineSettings.volume);
    }

    //Game Settings Tab toggles
    void ToggleArenaLimit_2Player()
    {
        // Each arena score limit cycles 1 through 10 through ArenaLimitIterate.
        gameSettings.arenaModeScoreLimit_2Players = ArenaLimitIterate(gameSettings.arenaModeScoreLimit_2Players);
    }
    void ToggleArenaLimit_3Player()
    {
        gameSettings.arenaModeScoreLimit_3Players = ArenaLimitIterate(gameSettings.arenaModeScoreLimit_3Players);
    }
    void ToggleArenaLimit_4Player()
    {
        gameSettings.arenaModeScoreLimit_4Players = ArenaLimitIterate(gameSettings.arenaModeScoreLimit_4Players);
    }

    void ToggleDifficulty()
    {
        int enumIntValue;
        // Cycles the integer value 0, 1, 2 and wraps to 0; a value above 2 also wraps.
        if ((int)gameSettings.difficulty >= 2)
        {
            enumIntValue = 0;
        }
        else
        {
            enumIntValue = (int)gameSettings.difficulty + 1;
        }

        gameSettings.difficulty = (ArcadeDifficulty)enumIntValue;
    }
    void ToggleAimAssist()
    {
        int enumIntValue;
        // Same 0 to 2 cycle as difficulty.
        if ((int)gameSettings.aimAssist >= 2)
        {
            enumIntValue = 0;
        }
        else
        {
            enumIntValue = (int)gameSettings.aimAssist + 1;
        }

        gameSettings.aimAssist = (ArcadeMachinePlayerAssistAmount)enumIntValue;
    }

    //Payout tab toggles
    void TogglePayoutOptionsType()
    {
        // Only two values, 0 and 1. This integer is also the index
        // ArcadeBackendDisplayDependingOnOptionType uses to pick which display object is active.
        int enumIntValue = (int)payoutSettings.payoutOptionsType;
        enumIntValue++;
        if(enumIntValue > 1)
        {
            enumIntValue = 0;
        }
        payoutSettings.payoutOptionsType = (ArcadeMachinePayoutOptionsType)enumIntValue;
    }
    void ToggleFixedPayoutPercentage()
    {
        // Steps by 0.05 up to 0.5, then restarts at 0.05; from the default 0.3, one press gives
        // 0.35.
        float temp = payoutSettings.fixedPayout_Percentage;
        temp += 0.05f;
        if (temp > 0.5f)
        {
            temp = 0.05f;
        }
        payoutSettings.fixedPayout_Percentage = temp;
    }
    void ToggleFixedPayoutCreditValue()
    {
        // Steps by 0.25; past 3 it restarts at 0.5, not 0.25, so from 3.0 one press gives 0.5.
        float temp = payoutSettings.fixedPayout_ValueOfCredit;
        temp += 0.25f;
        if (temp > 3f)
        {
            temp = 0.5f;
        }
        payoutSettings.fixedPayout_ValueOfCredit = temp;
    }
    void ToggleFixedPayoutTicketValue()
    {
        // Steps by 0.01 up to 0.05, then restarts at 0.01.
        float temp = payoutSettings.fixedPayout_ValueOfTicket;
        temp += 0.01f;
        if (temp > 0.05f)
        {
            temp = 0.01f;
        }
        payoutSettings.fixedPayout_ValueOfTicket = temp;
    }

    void ToggleMercyTickets()
    {
        payoutSettings.mercyTickets = MercyTicketIterate(payoutSettings.mercyTickets);
    }
    void ToggleScoreConversionRate()
    {
        payoutSettings.scoreConversionRate = ScoreConversionRateIter(payoutSettings.scoreConversionRate);
    }

    void Toggle4PlayerJackpot()
    {
        payoutSettings.jackpot4p = IterateJackpot(payoutSettings.jackpot4p);
    }
    void TogglePowerPebbleTicketBonus()
    {
        payoutSettings.powerpebbleTicketBonus = IteratePowerPebbleTicketBonus(payoutSettings.powerpebbleTicketBonus);
    }
    void Toggle3PlayerJackpot()
    {
        payoutSettings.jackpot3p = IterateJackpot(payoutSettings.jackpot3p);
    }
    void Toggle2PlayerJackpot()
    {
        payoutSettings.jackpot2p = IterateJackpot(payoutSettings.jackpot2p);
    }

    void ToggleBombBearScore()
    {
        payoutSettings.scoreBombBear = EnemyScoreIterate(payoutSettings.scoreBombBear);
    }
    void ToggleShieldBearScore()
    {
        payoutSettings.scoreShieldBear = EnemyScoreIterate(payoutSettings.scoreShieldBear);
    }
    void ToggleLongRangeBearScore()
    {
        payoutSettings.scoreLongRange = EnemyScoreIterate(payoutSettings.scoreLongRange);
    }
    void ToggleShortRangeBearScore()
    {
        payoutSettings.scoreShortRange = EnemyScoreIterate(payoutSettings.scoreShortRange);
    }
    void ToggleGruntScore()
    {
        payoutSettings.scoreGrunt = EnemyScoreIterate(payoutSettings.scoreGrunt);
    }

    /// <summary>
    /// Maps each listed score to the next in the sequence 0, 2, 5, 10, 15, 20, 25. Both 25 and any
    /// unlisted value, such as 7, go to 0.
    /// </summary>
    int EnemyScoreIterate(int current)
    {
        switch (current)
        {
            case 0:
                return 2;
            case 2:
                return 5;
            case 5:
                return 10;
            case 10:
                return 15;
            case 15:
                return 20;
            case 20:
                return 25;
            default:
                return 0;
        }
    }
    /// <summary>
    /// Range 1 to 10; 10 goes to 1.
    /// </summary>
    int ArenaLimitIterate(int current)
    {
        current++;
        if (current > 10)
        {
            current = 1;
        }
        return current;
    }
    /// <summary>
    /// Range 0 to 9; 9 goes to 0.
    /// </summary>
    int MercyTicketIterate(int current)
    {
        current++;
        if (current > 9)
        {
            current = 0;
        }
        return current;
    }

    /// <summary>
    /// Steps by 100 within 100 to 1000; 1000 becomes 1100 and resets to 100. An off-step value such
    /// as 950 becomes 1050 and also resets to 100.
    /// </summary>
    int IteratePowerPebbleTicketBonus(int current)
    {
        current += 100;
        if (current > 1000)
        {
            current = 100;
        }
        return current;
    }

    /// <summary>
    /// Sequence 0, 10, 20, 30, 40, 50, 60, 100, 125, 150, 200. Both 200 and any unlisted value,
    /// e.g. 75, go to 0.
    /// </summary>
    int IterateJackpot(int current)
    {
        switch(current)
        {
            case 0:
                return 10;
            case 10:
                return 20;
            case 20:
                return 30;
            case 30:
                return 40;
            case 40:
                return 50;
            case 50:
                return 60;
            case 60:
                return 100;
            case 100:
                return 125;
            case 125:
                return 150;
            case 150:
                return 200;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Adds 0.01 while the current value is below 0.1, otherwise returns 0; from the default 0.05,
    /// one press gives 0.06.
    /// </summary>
    float ScoreConversionRateIter(float current)
    {
        float max = 0.1f;
        float increment = 0.01f;
        if(current < max)
        {
            return current + increment;
        }
        else
        {
            return 0;
        }
    }

    #endregion

    #region Settings

    void SetUpFunctionReferences()
    {
        // Keys are the names callers pass to ToggleSetting and are separate from the lowercase
        // persistence keys. Dictionary.Add throws on a repeated key, which would end Awake before
        // AssignDefaults runs.
        toggleActionDictionary = new Dictionary<string, ArcadeMachineToggleAction>();
        toggleActionDictionary.Add("Free Play", ToggleFreePlay);
        toggleActionDictionary.Add("Credits Per Game", ToggleCreditsPerGame);
        toggleActionDictionary.Add("Payment Type", TogglePaymentType);
        toggleActionDictionary.Add("Tickets Out", ToggleTicketsOut);
        toggleActionDictionary.Add("Out of Tickets", ToggleOutOfTicketHandling);
        toggleActionDictionary.Add("Allow Players To Continue After Ticket Error", TogglePlayersCanContinueAfterTicketError);
        toggleActionDictionary.Add("Attract Mode Music", ToggleAttractModeMusic);
        toggleActionDictionary.Add("Volume", ToggleVolume);

        toggleActionDictionary.Add("Difficulty", ToggleDifficulty);
        toggleActionDictionary.Add("Aim Assist", ToggleAimAssist);

        toggleActionDictionary.Add("Payout Options Type", TogglePayoutOptionsType);
        toggleActionDictionary.Add("Fixed Percentage", ToggleFixedPayoutPercentage);
        toggleActionDictionary.Add("Fixed Credit Value", ToggleFixedPayoutCreditValue);
        toggleActionDictionary.Add("Fixed Ticket Value", ToggleFixedPayoutTicketValue);
        toggleActionDictionary.Add("Mercy Tickets", ToggleMercyTickets);
        toggleActionDictionary.Add("Score Conversion Rate", ToggleScoreConversionRate);
        toggleActionDictionary.Add("Jackpot 4 Player", Toggle4PlayerJackpot);
        toggleActionDictionary.Add("Jackpot 3 Player", Toggle3PlayerJackpot);
        toggleActionDictionary.Add("Jackpot 2 Player", Toggle2PlayerJackpot);
        toggleActionDictionary.Add("Bomb Bear Score", ToggleBombBearScore);
        toggleActionDictionary.Add("Shield Bear Score", ToggleShieldBearScore);
        toggleActionDictionary.Add("Long Range Bear Score", ToggleLongRangeBearScore);
        toggleActionDictionary.Add("Short Range Bear Score", ToggleShortRangeBearScore);
        toggleActionDictionary.Add("Grunt Score", ToggleGruntScore);
        toggleActionDictionary.Add("Power Pebble Ticket Bonus", TogglePowerPebbleTicketBonus);
        toggleActionDictionary.Add("Arena Mode Score Limit 2 Player", ToggleArenaLimit_2Player);
        toggleActionDictionary.Add("Arena Mode Score Limit 3 Player", ToggleArenaLimit_3Player);
        toggleActionDictionary.Add("Arena Mode Score Limit 4 Player", ToggleArenaLimit_4Player);
    }

    //Is set to loaded values on 'LoadSettings' being called. Shouldn't be ever required unless for a reset or the first time a machine is setup
    public static void AssignDefaults()
    {
        // Writes every field of the three settings in place. The payout defaults make
        // TicketsPerPlayer equal 1 × 0.3 / 0.01, about 30 tickets per credit.
        gameSettings.difficulty = ArcadeDifficulty.Medium;
        gameSettings.aimAssist = ArcadeMachinePlayerAssistAmount.High;
        gameSettings.arenaModeScoreLimit_2Players = 4;
        gameSettings.arenaModeScoreLimit_3Players = 5;
        gameSettings.arenaModeScoreLimit_4Players = 5;

        machineSettings.freePlay = false;
        machineSettings.creditsPerGame = 1;
        machineSettings.paymentType = ArcadePaymentType.Coin;
        machineSettings.ticketsOut = true;
        machineSettings.outOfTicketsHandling = OutOfTicketsHandlingMethod.Save;
        machineSettings.allowPlayersToContinueAfterTicketError = true;
        machineSettings.attractModeMusic = true;
        // Goes through SetVolume rather than the field alone, so the audio channels are set to
        // full volume as well.
        SetVolume(10);

        payoutSettings.payoutOptionsType = ArcadeMachinePayoutOptionsType.FixedPayout;
        payoutSettings.fixedPayout_Percentage = 0.3f;
        payoutSettings.fixedPayout_ValueOfCredit = 1;
        payoutSettings.fixedPayout_ValueOfTicket = 0.01f;
        payoutSettings.mercyTickets = 0;
        payoutSettings.scoreConversionRate = 0.05f;
        payoutSettings.jackpot4p = 150;
        payoutSettings.jackpot3p = 100;
        payoutSettings.jackpot2p = 50;
        payoutSettings.scoreBombBear = 15;
        payoutSettings.scoreShieldBear = 10;
        payoutSettings.scoreLongRange = 5;
        payoutSettings.scoreShortRange = 5;
        payoutSettings.scoreGrunt = 2;
        payoutSettings.powerpebbleTicketBonus = 200;
    }
    /// <summary>
    /// Instance wrapper, so the static method can be reached through a reference to this component;
    /// LocalLoadSettings below does the same for LoadSettings.
    /// </summary>
    public void LocalAssignDefaults()
    {
        AssignDefaults();
    }

    public void LocalLoadSettings()
    {
        LoadSettings();
    }

    /// <summary>
    /// Hands UpdateSettings to PersistantData as the callback that applies the loaded data.
    /// LoadTicketCache is called right after LoadSettingsData returns, not from inside that
    /// callback.
    /// </summary>
    public static void LoadSettings()
    {
        PersistantData.LoadSettingsData(UpdateSettings);
        LoadTicketCache();
    }
    static void UpdateSettings()
    {
        // Shared scratch values. Each key is applied only when its getter returns true, so a
        // setting with no stored value keeps its current one, normally the default from Awake.
        int tempInt = 0;
        float tempFloat = 0;

        if (PersistantData.SettingsData_GetInt("difficulty", ref tempInt)) { gameSettings.difficulty = (ArcadeDifficulty)tempInt; }
        if (PersistantData.SettingsData_GetInt("aim assist", ref tempInt)) { gameSettings.aimAssist = (ArcadeMachinePlayerAssistAmount)tempInt; }
        if (PersistantData.SettingsData_GetInt("arena mode score limit 2", ref tempInt)) { gameSettings.arenaModeScoreLimit_2Players = tempInt; }
        if (PersistantData.SettingsData_GetInt("arena mode score limit 3", ref tempInt)) { gameSettings.arenaModeScoreLimit_3Players = tempInt; }
        if (PersistantData.SettingsData_GetInt("arena mode score limit 4", ref tempInt)) { gameSettings.arenaModeScoreLimit_4Players = tempInt; }

        // SaveSettings stores booleans as 1 or 0, so any positive stored value reads back as true.
        if (PersistantData.SettingsData_GetInt("free play", ref tempInt)) { machineSettings.freePlay = tempInt > 0; }
        if (PersistantData.SettingsData_GetInt("credits per game", ref tempInt)) { machineSettings.creditsPerGame = tempInt; }
        if (PersistantData.SettingsData_GetInt("payment type", ref tempInt)) { machineSettings.paymentType = (ArcadePaymentType)tempInt; }
        if (PersistantData.SettingsData_GetInt("tickets out", ref tempInt)) { machineSettings.ticketsOut = tempInt > 0; }
        if (PersistantData.SettingsData_GetInt("out of tickets", ref tempInt)) { machineSettings.outOfTicketsHandling = (OutOfTicketsHandlingMethod)tempInt; }
        if (PersistantData.SettingsData_GetInt("players continue after error", ref tempInt)) { machineSettings.allowPlayersToContinueAfterTicketError = tempInt > 0; }
        if (PersistantData.SettingsData_GetInt("attract mode music", ref tempInt)) { machineSettings.attractModeMusic = tempInt > 0; }
        // Volume goes through SetVolume so the audio channels follow the loaded level.
        if (PersistantData.SettingsData_GetInt("volume", ref tempInt)) { SetVolume(tempInt); }


        if (PersistantData.SettingsData_GetInt("payout options type", ref tempInt)) { payoutSettings.payoutOptionsType = (ArcadeMachinePayoutOptionsType)tempInt; }
        if (PersistantData.SettingsData_GetFloat("fixed payout percentage", ref tempFloat)) { payoutSettings.fixedPayout_Percentage = tempFloat; }
        if (PersistantData.SettingsData_GetFloat("fixed payout value of credit", ref tempFloat)) { payoutSettings.fixedPayout_ValueOfCredit = tempFloat; }
        if (PersistantData.SettingsData_GetFloat("fixed payout value of ticket", ref tempFloat)) { payoutSettings.fixedPayout_ValueOfTicket = tempFloat; }
        if (PersistantData.SettingsData_GetInt("mercy tickets", ref tempInt)) { payoutSettings.mercyTickets = tempInt; }
        if (PersistantData.SettingsData_GetFloat("score conversion rate", ref tempFloat)) { payoutSettings.scoreConversionRate = tempFloat; }
        if (PersistantData.SettingsData_GetInt("jackpot4p", ref tempInt)) { payoutSettings.jackpot4p = tempInt; }
        if (PersistantData.SettingsData_GetInt("jackpot3p", ref tempInt)) { payoutSettings.jackpot3p = tempInt; }
        if (PersistantData.SettingsData_GetInt("jackpot2p", ref tempInt)) { payoutSettings.jackpot2p = tempInt; }
        if (PersistantData.SettingsData_GetInt("score bomb bear", ref tempInt)) { payoutSettings.scoreBombBear = tempInt; }
        if (PersistantData.SettingsData_GetInt("score shield bear", ref tempInt)) { payoutSettings.scoreShieldBear = tempInt; }
        if (PersistantData.SettingsData_GetInt("score long range", ref tempInt)) { payoutSettings.scoreLongRange = tempInt; }
        if (PersistantData.SettingsData_GetInt("score short range", ref tempInt)) { payoutSettings.scoreShortRange = tempInt; }
        if (PersistantData.SettingsData_GetInt("score grunt", ref tempInt)) { payoutSettings.scoreGrunt = tempInt; }
        if (PersistantData.SettingsData_GetInt("power pebble ticket bonus", ref tempInt)) { payoutSettings.powerpebbleTicketBonus = tempInt; }
    }

    /// <summary>
    /// Writes each setting under the same key UpdateSettings reads, then asks PersistantData to
    /// persist, with SettingsSaved logging on completion. A key renamed here must be renamed in
    /// UpdateSettings too, or that value stops loading.
    /// </summary>
    public void SaveSettings()
    {
        PersistantData.SettingsData_StoreInt("difficulty", (int)gameSettings.difficulty);
        PersistantData.SettingsData_StoreInt("aim assist", (int)gameSettings.aimAssist);
        PersistantData.SettingsData_StoreInt("arena mode score limit 2", gameSettings.arenaModeScoreLimit_2Players);
        PersistantData.SettingsData_StoreInt("arena mode score limit 3", gameSettings.arenaModeScoreLimit_3Players);
        PersistantData.SettingsData_StoreInt("arena mode score limit 4", gameSettings.arenaModeScoreLimit_4Players);

        // bool.GetHashCode returns 1 for true and 0 for false, which UpdateSettings turns back
        // into a bool with its greater-than-zero test.
        PersistantData.SettingsData_StoreInt("free play", machineSettings.freePlay.GetHashCode());
        PersistantData.SettingsData_StoreInt("credits per game", machineSettings.creditsPerGame);
        PersistantData.SettingsData_StoreInt("payment type", (int)machineSettings.paymentType);
        PersistantData.SettingsData_StoreInt("tickets out", machineSettings.ticketsOut.GetHashCode());
        PersistantData.SettingsData_StoreInt("out of tickets", (int)machineSettings.outOfTicketsHandling);
        PersistantData.SettingsData_StoreInt("players continue after error", machineSettings.allowPlayersToContinueAfterTicketError.GetHashCode());
        PersistantData.SettingsData_StoreInt("attract mode music", machineSettings.attractModeMusic.GetHashCode());
        PersistantData.SettingsData_StoreInt("volume", machineSettings.volume);


        PersistantData.SettingsData_StoreInt("payout options type", (int)payoutSettings.payoutOptionsType);
        PersistantData.SettingsData_StoreFloat("fixed payout percentage", payoutSettings.fixedPayout_Percentage);
        PersistantData.SettingsData_StoreFloat("fixed payout value of credit", payoutSettings.fixedPayout_ValueOfCredit);
        PersistantData.SettingsData_StoreFloat("fixed payout value of ticket", payoutSettings.fixedPayout_ValueOfTicket);
        PersistantData.SettingsData_StoreInt("mercy tickets", payoutSettings.mercyTickets);
        PersistantData.SettingsData_StoreFloat("score conversion rate", payoutSettings.scoreConversionRate);
        PersistantData.SettingsData_StoreInt("jackpot4p", payoutSettings.jackpot4p);
        PersistantData.SettingsData_StoreInt("jackpot3p", payoutSettings.jackpot3p);
        PersistantData.SettingsData_StoreInt("jackpot2p", payoutSettings.jackpot2p);
        PersistantData.SettingsData_StoreInt("score bomb bear", payoutSettings.scoreBombBear);
        PersistantData.SettingsData_StoreInt("score shield bear", payoutSettings.scoreShieldBear);
        PersistantData.SettingsData_StoreInt("score long range", payoutSettings.scoreLongRange);
        PersistantData.SettingsData_StoreInt("score short range", payoutSettings.scoreShortRange);
        PersistantData.SettingsData_StoreInt("score grunt", payoutSettings.scoreGrunt);
        PersistantData.SettingsData_StoreInt("power pebble ticket bonus", payoutSettings.powerpebbleTicketBonus);

        PersistantData.SaveSettingsData(SettingsSaved);
    }
    static void SettingsSaved()
    {
        Debug.Log("Settings Saved");
    }
    #endregion
    #region Ticket Management
    /// <summary>
    /// playerIndex must be 0 to 3. Adds that player's pending count to the cache and zeroes the
    /// pending count, e.g. cache 5 and pending 12 give cache 17 and pending 0.
    /// </summary>
    public static void SaveTicketsToBeGivenOut(int playerIndex)
    {
        ticketCache[playerIndex] += ArcadeMachineCommunication.instance.ticketsToBePayedOut[playerIndex];
        ArcadeMachineCommunication.instance.ticketsToBePayedOut[playerIndex] = 0;
        // The whole four-entry array is stored and persisted each time, not only this player's
        // entry.
        PersistantData.SettingsData_StoreIntArray("ticket_cache",ticketCache);
        PersistantData.SaveSettingsData(SettingsSaved);
    }
    public static void ClearTicketCache()
    {
        // Replaces both arrays with new all-zero arrays rather than clearing them, then persists
        // the cleared cache.
        ArcadeMachineCommunication.instance.ticketsToBePayedOut = new int[4] { 0, 0, 0, 0 };
        ticketCache = new int[4] { 0, 0, 0, 0 };
        PersistantData.SettingsData_StoreIntArray("ticket_cache", ticketCache);
        PersistantData.SaveSettingsData(SettingsSaved);
    }
    public void ClearTicketsToBeGivenOut_local()
    {
        ClearTicketCache();
    }

    public void ClearActiveCredits()
    {
        ArcadeMachineCommunication.instance.ResetAllPlayerPayments();
    }
    /// <summary>
    /// Returns the cache array itself, so a caller that changes an element changes the cache.
    /// LoadTicketCache and ClearTicketCache replace the array, leaving earlier references on the
    /// old one.
    /// </summary>
    public static int[] GetTicketsToBeGivenOut()
    {
        return ticketCache;
    }
    static void LoadTicketCache()
    {
        // Starts from four zeros before reading "ticket_cache".
        ticketCache = new int[4];
        PersistantData.SettingsData_GetIntArray("ticket_cache", ref ticketCache);
    }
    #endregion
    #region Bookeeping
    /// <summary>
    /// Adds this session's counts to the stored totals, reloads settings data, then fills the text in
    /// the callback with the stored totals.
    /// </summary>
    public void DisplayBookeepingData(UnityEngine.UI.Text text)
    {
        ArcadeMachineCommunication.SaveBookkeeping();
        PersistantData.LoadSettingsData(() => { UpdateBookingData(text); });
    }
    /// <summary>
    /// Reads two four-element arrays, writes one line per player, and sums each array; e.g. tickets
    /// {10, 0, 5, 0} give "Total Tickets Out: 15". Both arrays start as zeros before the read.
    /// </summary>
    void UpdateBookingData(UnityEngine.UI.Text text)
    {
        string data = string.Empty;

        int[] ticketArr = new int[4];
        int[] coinArr = new int[4];
        PersistantData.SettingsData_GetIntArray("bookkeeping_tickets_array", ref ticketArr);
        PersistantData.SettingsData_GetIntArray("bookkeeping_coins_array", ref coinArr);
        data += "Tickets Given Out... \n";
        int totalTickets = 0;
        for (int i = 0; i < 4; i++)
        {
            // The label is the index cast to PlayerColour; an index with no named member prints as
            // its number.
            data += ((PlayerColour)i).ToString() + ": ";
            data += ticketArr[i];
            totalTickets += ticketArr[i];
            data += "\n";
        }
        data += "Total Tickets Out: " + totalTickets + "\n\n";

        // The payment heading and the total label both come from GetPaymentTypePrefix, so they
        // follow the current paymentType.
        data += GetPaymentTypePrefix() + "... \n";
        int totalCoins = 0;
        for (int i = 0; i < 4; i++)
        {
            data += ((PlayerColour)i).ToString() + ": ";
            data += coinArr[i];
            totalCoins += coinArr[i];
            data += "\n";
        }
        data += "Total " + GetPaymentTypePrefix() + ": " + totalCoins + "\n";




        text.text = data;
    }
    void BookeepingCleared()
    {
    }
    /// <summary>
    /// Writes zeros to the "bookkeeping_tickets_array" and "bookkeeping_coins_array" keys, then saves
    /// and shows zero totals.
    /// </summary>
    public void ClearBookeepingData(UnityEngine.UI.Text text)
    {
        // These stay 0: the text reports the cleared state without reading the stored data back.
        int ticketCount = 0;
        int coinCount = 0;

        PersistantData.SettingsData_StoreIntArray("bookkeeping_tickets_array", new int[4]);
        PersistantData.SettingsData_StoreIntArray("bookkeeping_coins_array", new int[4]);
        // BookeepingCleared is an empty completion callback, and the text below is built right
        // after this call rather than when saving completes.
        PersistantData.SaveSettingsData(BookeepingCleared);

        string data = string.Empty;
        data += "Tickets Given Out: " + ticketCount.ToString() + "\n";
        // No default case, so an unlisted paymentType adds no label and leaves only ": 0".
        switch (machineSettings.paymentType)
        {
            case ArcadePaymentType.Bill:
                data += "Bills In";
                break;
            case ArcadePaymentType.Card:
                data += "Card Swipes";
                break;
            case ArcadePaymentType.Coin:
                data += "Coins In";
                break;
            case ArcadePaymentType.Token:
                data += "Tokens In";
                break;
        }
        data += ": " + coinCount.ToString() + "\n";
        text.text = data;
    }

    /// <summary>
    /// Maps paymentType to the heading used in the bookkeeping text; an unlisted value logs an
    /// error and returns an asterisked "Coins In" label.
    /// </summary>
    string GetPaymentTypePrefix()
    {
        switch (machineSettings.paymentType)
        {
            case ArcadePaymentType.Bill:
                return "Bills In";
            case ArcadePaymentType.Card:
                return "Card Swipes";
            case ArcadePaymentType.Coin:
                return "Coins In";
            case ArcadePaymentType.Token:
                return "Tokens In";
            default:
                Debug.LogError("Unknown Payment Type");
                return "*Coins In";
        }
    }

    #endregion

    /// <summary>
    /// Forwards to PersistantData.ClearGameData and does nothing else here.
    /// </summary>
    public void ClearGameData()
    {
        PersistantData.ClearGameData();
    }
}
