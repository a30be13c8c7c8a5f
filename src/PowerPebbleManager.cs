/*
 * Fills a shared gauge from collected pebbles and, once it is full, runs a slot-machine selection
 * that gives a power-up to every player. PebbleObtained recomputes the gauge maximum, adds points,
 * shows the ready state and starts a repeating commentator reminder. PebblePowerUpCheck starts the
 * spin, and the spinner's callback SelectionComplete starts a coroutine that grants the power-up.
 * Weapon power-ups drain the gauge over powerUpHoldTime and are removed when it empties, while
 * instant ones empty it straight away. powerUpActive blocks a new spin until the coroutine resets
 * the gauge and the reminder flags.
 */
using Chronos;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PowerPebbleManager : ChronosEffectedBehaviour
{
    public static PowerPebbleManager instance;

    public GameObject powerPebblePrefab;
    public GameObject pickUpParticlePrefab;
    ParticleSystem pickUpParticleInstance;

    public Image powerPebbleGaugeImage;
    public GameObject powerPebbleGaugeObject;
    /// <summary>
    /// Captured in Start and reapplied before each punch, so overlapping punches do not leave the
    /// gauge stretched.
    /// </summary>
    Vector3 powerPebbleGaugeObjectScale;
    private float gaugeCurrentAmount;
    public float gaugeMaxAmount = 100;
    public float pointsPerPebble = 10;
    public float powerUpHoldTime = 10;

    public Text notificationText;
    public PowerUpDisplay notificationImage;
    public GameObject powerPebbleGlowEdge;
    public SlotSpinner powerUpSelectionDisplay;
    public GameObject spinFadeImage;
    /// <summary>
    /// Set by the first spin. Until then the maximum is gaugeMaxOnFirstFill, and afterwards it
    /// follows enemy difficulty.
    /// </summary>
    private bool pebbleBonusHasBeenActivated = false;
    public MaximumsForPlayerDifficultyDefinition gaugeMaxAmountOnEasy;
    public MaximumsForPlayerDifficultyDefinition gaugeMaxAmountOnHard;
    public float gaugeMaxOnFirstFill = 50;
    public Animator[] hitSparkEffects;
    public Animator[] PickUpEffects;
    public Animator[] powerUpSelectedEffects;


    public GameObject gaugeReadyObject;

    /// <summary>
    /// True from the start of the spin until the drain ends. It blocks new spins and the ready
    /// state.
    /// </summary>
    bool powerUpActive = false;
    bool wheelSpun = false;
    /// <summary>
    /// Makes the first callout play once per fill; after that the reminder repeats on its own.
    /// </summary>
    bool hasNotifiedPlayerFullyCharged = false;
    public float timeInbetweenWheelChargedCalloutsConsole = 5f;
    public float timeInbetweenWheelChargedCalloutsAM = 5f;
    Occurrence wheelChargedReminder;

    //Power Pebble Events
    public UnityEvent OnPebbleMeterActivated, OnPowerUpChosen;


    void Awake()
    {
        DisableText();
        DisableImage();
        if(powerPebbleGlowEdge != null)
        {
            powerPebbleGlowEdge.SetActive(false);
        }
        // Assigned without a uniqueness check, so a later instance replaces an earlier one.
        instance = this;
        LocalizationDictionary.SetFontForCurrentLanguage(notificationText);
    }

    void Start ()
    {
        UpdateGaugeImage();
        powerUpSelectionDisplay.gameObject.SetActive(false);
        powerPebbleGaugeObjectScale = powerPebbleGaugeObject.transform.localScale;
        if (pickUpParticlePrefab)
        {
            pickUpParticleInstance = Instantiate(pickUpParticlePrefab).GetComponent<ParticleSystem>();
        }
    }

    void UpdateGaugeImage ()
    {
        if (powerPebbleGaugeImage)
        {
            powerPebbleGaugeImage.fillAmount = currentGaugePercentage ();
        }
    }

    public void PebbleObtained (Vector3 position, int playerNumber)
    {
        // The maximum is recomputed on every pebble, so a difficulty change takes effect at the
        // next pickup. Example: a first-fill maximum of 50 at 10 points per pebble takes five
        // pebbles.
        UpdateMaxGaugeAmount();
        gaugeCurrentAmount += pointsPerPebble;
        // Pebbles collected during an active power-up also add here, which tops up the draining
        // gauge and lengthens the power-up.
        gaugeCurrentAmount = Mathf.Clamp(gaugeCurrentAmount, 0, gaugeMaxAmount);
        //check power пpebblemeter if gauge bar is ready with complete/not
        if (gaugeCurrentAmount >= gaugeMaxAmount && gaugeReadyObject && !powerUpActive)
        {
            gaugeReadyObject.SetActive(true);
            if (!hasNotifiedPlayerFullyCharged)
            {
                AudioCalloutManager.instance.PlayCommentator("event:/Commentator/Arcade Power Ups/Wheel Charged");
                wheelChargedReminder = timeline.Plan(timeInbetweenWheelChargedCalloutsConsole, () => { WheelChargedReminder(); });
                hasNotifiedPlayerFullyCharged = true;
                
            }
        }
        else if (gaugeReadyObject)
        {
            // Reached when the gauge is not full or a power-up is active.
            gaugeReadyObject.SetActive(false);
        }


        if (pickUpParticleInstance)
        {
            pickUpParticleInstance.transform.position = position;
            pickUpParticleInstance.Play ();
        }
        if (PickUpEffects.Length > 0)
        {
            TriggerAnimations(PickUpEffects, "Triggered");
        }
        // Stopping any running tween and restoring the scale first lets each pickup in a quick run
        // start a fresh punch from the normal size.
        iTween.Stop(powerPebbleGaugeObject);
        powerPebbleGaugeObject.transform.localScale = powerPebbleGaugeObjectScale;
        iTween.PunchScale(powerPebbleGaugeObject, Vector3.one * 0.7f, 0.4f);

        UpdateGaugeImage();
        if (ArcadeScoreKeeper.instance)
        {
            ArcadeScoreKeeper.instance.PebbleCollected(playerNumber);
        }
    }

    void WheelChargedReminder()
    {
        // Exact equality works because the clamp sets the amount to exactly gaugeMaxAmount. Once
        // the gauge is no longer full, the chain stops and wheelSpun stays set until the drain
        // coroutine clears it.
        if (gaugeCurrentAmount == gaugeMaxAmount && !wheelSpun)
        {
            AudioCalloutManager.instance.PlayCommentator("event:/Commentator/Arcade Power Ups/Wheel Charged");
            wheelChargedReminder = timeline.Plan(timeInbetweenWheelChargedCalloutsConsole, () => { WheelChargedReminder(); });
        }
        else
        {
            wheelSpun = true;
        };
    }

    float currentGaugePercentage()
    {
        float result = 0;
        // Guards against a zero maximum, which would divide by zero; the bar then shows empty.
        if (gaugeMaxAmount>0)
        {
            result = gaugeCurrentAmount / gaugeMaxAmount;
        }
        return result;
    }

    public void PebblePowerUpCheck()
    {
        PlayerInput[] players = StatsManager.instance.GetPlayers ();
        // Needs a full gauge, no active power-up and at least one player.
        if (!powerUpActive && gaugeCurrentAmount >= gaugeMaxAmount && players.Length > 0)
        {
            if (gaugeReadyObject)
            {
                gaugeReadyObject.SetActive(false);
            }
            StartSelection();
        }
    }

    void TriggerAnimations (Animator[] targetAnimators, string keyword)
    {
        for (int i = 0; i < targetAnimators.Length; i++)
        {
            // Restarts the named state on layer 0 from its beginning, so repeated triggers replay
            // it.
            targetAnimators [i].Play (keyword, 0, 0);
        }
    }

    void CurrencyRewardTextPunch (int rewardAmount, float time)
    {
        notificationText.gameObject.SetActive (true);
        notificationText.text = "+" + rewardAmount + " " + LocalizationDictionary.GetTextFromKey ("moneySuffix");
        iTween.PunchScale(notificationText.gameObject, Vector3.one, 0.2f);
        // Hides the text after time seconds on the timeline.
        timeline.Plan (time, DisableText);
    }

    void PowerUpNotification (PowerPebblePowerUp selectedPowerUp, float time)
    {
        // Weapon power-ups show an icon, the currency bonus and extra life use callouts instead,
        // and any other value shows nothing.
        switch (selectedPowerUp)
        {
            case PowerPebblePowerUp.BearTrap:
                PunchNotificationImage(PowerUpType.BearTrap, time);
                break;
            case PowerPebblePowerUp.CurrencyBonus:
                //SET CALLOUT
                CalloutManager.ActivateCallout(CalloutType.Money);
                break;
            case PowerPebblePowerUp.ExtraLife:
                //SET CALLOUT
                CalloutManager.ActivateCallout(CalloutType.ExtraLife);
                break;
            case PowerPebblePowerUp.Rocket:
                PunchNotificationImage(PowerUpType.Rocket, time);
                break;
            case PowerPebblePowerUp.Scatter:
                PunchNotificationImage(PowerUpType.Scatter, time);
                break;
            case PowerPebblePowerUp.Tesla:
                PunchNotificationImage(PowerUpType.Tesla, time);
                break;
            
            default:
                
                break;
        }
    }

    void DisableText ()
    {
        if (notificationText)
        {
            notificationText.gameObject.SetActive (false);
        }
    }

    void PunchNotificationImage (PowerUpType type, float time)
    {
        notificationImage.gameObject.SetActive(true);
        notificationImage.UpdateDisplay(type);
        iTween.PunchScale(notificationImage.gameObject, Vector3.one, 0.2f);
        timeline.Plan(time, DisableImage);
    }

    void DisableImage()
    {
        if (notificationImage)
        {
            notificationImage.gameObject.SetActive(false);
        }
    }

    void StartSelection()
    {
        // Marks the first fill as used, so UpdateMaxGaugeAmount switches to the difficulty-based
        // maximum from the next pebble.
        pebbleBonusHasBeenActivated = true;
        powerPebbleGaugeObject.SetActive(false);
        powerUpSelectionDisplay.gameObject.SetActive(true);
        powerUpSelectionDisplay.Spin();
        if (spinFadeImage)
        {
            spinFadeImage.SetActive(true);
        }
        if (JuiceEffects.instance)
        {
            // Slows time to 0.1 for the length of the spin.
            JuiceEffects.instance.SlowMo(0.1f, powerUpSelectionDisplay.timeToSpinFor);
        }
        // The spinner calls SelectionComplete with the chosen power-up when it stops.
        powerUpSelectionDisplay.finishedSpinCallback = SelectionComplete;
        if (hitSparkEffects.Length > 0)
        {
            TriggerAnimations(hitSparkEffects, "Triggered");
        }
        // Set at the start of the spin, so pebbles picked up while the wheel turns cannot show the
        // ready state again.
        powerUpActive = true;
        iTween.PunchScale(powerUpSelectionDisplay.gameObject, Vector3.one * 0.2f, 0.3f);

        //Power Pebble Event
        if(OnPebbleMeterActivated != null)
        {
            OnPebbleMeterActivated.Invoke();
        }
    }

    void SelectionComplete (PowerPebblePowerUp selectedPowerUp)
    {
        Debug.Log ("Power Pebble Selection Complete! " + selectedPowerUp);
        // The player array is read once here, and the same array is used to grant the power-ups
        // and later remove them.
        StartCoroutine(PowerPebbleDrainUpdate (StatsManager.instance.GetPlayers (), selectedPowerUp));
        if (spinFadeImage)
        {
            spinFadeImage.SetActive(false);
        }
        if (powerUpSelectedEffects.Length > 0)
        {
            TriggerAnimations(powerUpSelectedEffects, "Triggered");
        }
        iTween.PunchScale(powerUpSelectionDisplay.gameObject, Vector3.one * 0.2f, 0.3f);

        //Power Pebble Event

        if (OnPowerUpChosen != null)
        {
            OnPowerUpChosen.Invoke();
        }
    }

    IEnumerator PowerPebbleDrainUpdate (PlayerInput[] players, PowerPebblePowerUp selectedPowerUp)
    {
        // Only the four weapon power-ups run the drain loop. ExtraLife and CurrencyBonus act at
        // once and go straight to the reset.
        bool looping = false;
        if(selectedPowerUp == PowerPebblePowerUp.BearTrap || 
            selectedPowerUp == PowerPebblePowerUp.Rocket || 
            selectedPowerUp == PowerPebblePowerUp.Scatter || 
            selectedPowerUp == PowerPebblePowerUp.Tesla)
        {
            looping = true;
        }

        powerPebbleGaugeObject.transform.localScale = powerPebbleGaugeObjectScale;
        GivePlayersPowerUps (players, selectedPowerUp);
        PowerUpNotification (selectedPowerUp, 2f);
        if (powerPebbleGlowEdge != null)
        {
            powerPebbleGlowEdge.SetActive(true);
        }
        // This pause before the gauge reappears is timed by Unity's WaitForSeconds, not by the
        // timeline.
        yield return new WaitForSeconds (1f);
        powerPebbleGaugeObject.SetActive(true);
        powerUpSelectionDisplay.gameObject.SetActive(false);


        while (looping)
        {
            // Hidden again on every frame of the drain.
            if (gaugeReadyObject)
            {
                gaugeReadyObject.SetActive(false);
            }
            // Runs once per frame until the gauge reaches zero.
            looping = PowerUpCoundownUpdate (players);
            yield return null;
        }

        if (powerPebbleGlowEdge != null)
        {
            powerPebbleGlowEdge.SetActive(false);
        }
        if (gaugeReadyObject)
        {
            gaugeReadyObject.SetActive(false);
        }
        // Both paths reset here. Clearing the notification and spin flags lets the next fill play
        // its callout again.
        gaugeCurrentAmount = 0;
        UpdateGaugeImage();
        powerUpActive = false;
        hasNotifiedPlayerFullyCharged = false;
        wheelSpun = false;
    }

    void UpdateMaxGaugeAmount()
    {
        float f;
        if (!pebbleBonusHasBeenActivated)
        {
            f = gaugeMaxOnFirstFill;
        }
        
        else if(EnemyDifficultyManager.instance != null)
        {
            // Blends the easy and hard maxima for the current player count, using
            // currentEnemyDifficulty as the factor, which Mathf.Lerp clamps to 0..1. Example: easy
            // 80, hard 120 and difficulty 0.5 give 100.
            f = Mathf.Lerp((float)(gaugeMaxAmountOnEasy.ReturnMaxForPlayers(PlayerManager.numberOfPlayersPlaying)), (float)(gaugeMaxAmountOnHard.ReturnMaxForPlayers(PlayerManager.numberOfPlayersPlaying)), EnemyDifficultyManager.instance.currentEnemyDifficulty);
        }
        else
        {
            // Without a difficulty manager, the easy maximum is used.
            f = gaugeMaxAmountOnEasy.ReturnMaxForPlayers(PlayerManager.numberOfPlayersPlaying);
        }
        gaugeMaxAmount = f;
    }

    void GivePlayersPowerUps (PlayerInput[] players, PowerPebblePowerUp chosenPowerUp)
    {
        AnalyticsCall.PowerUpSpinnerUsed(chosenPowerUp.ToString());
        for (int i = 0; i < players.Length; i++)
        {
            if (players[i] != null)
            {
                switch (chosenPowerUp)
                {
                    case PowerPebblePowerUp.BearTrap:
                        players[i].shootArrow.unlimitedAmmo = true;
                        players[i].GivePowerUp(PowerUpType.BearTrap);
                        break;
                    case PowerPebblePowerUp.ExtraLife:
                        players[i].deathManager.GivePlayerExtraLife();
                        players[i].PlayPowerUpEffect();
                        break;
                    case PowerPebblePowerUp.Rocket:
                        players[i].shootArrow.unlimitedAmmo = true;
                        players[i].GivePowerUp(PowerUpType.Rocket);
                        break;
                    case PowerPebblePowerUp.Scatter:
                        players[i].shootArrow.unlimitedAmmo = true;
                        players[i].GivePowerUp(PowerUpType.Scatter);
                        break;
                    case PowerPebblePowerUp.Tesla:
                        players[i].shootArrow.unlimitedAmmo = true;
                        players[i].GivePowerUp(PowerUpType.Tesla);
                        break;
                }
            }
        }
        // ExtraLife first raises each player's lives through their DeathManager, then revives
        // slots that are already out of lives.
        if (chosenPowerUp == PowerPebblePowerUp.ExtraLife)
        {
            PlayerRespawner.instance.ReviveFallenPlayers();
        }
        // The currency bonus is given once for the whole team, not per player, and its text shows
        // for one second.
        if (chosenPowerUp == PowerPebblePowerUp.CurrencyBonus)
        {
            int currencyBonus = ArcadeCurrencyRewards.ArcadeBonus();
            ArcadeScoreKeeper.instance.GiveArcadeBonus(currencyBonus);
            CurrencyRewardTextPunch(currencyBonus, 1);
        }
    }

    void TakeAwayPlayerPowerUps (PlayerInput[] players)
    {
        for (int i = 0; i < players.Length; i++)
        {
            if (players[i] != null)
            {
                // Undoes the unlimited ammo set in GivePlayersPowerUps and removes the weapon.
                players[i].shootArrow.unlimitedAmmo = false;
                players[i].shootArrow.TakeAwayPowerUp ();
            }
        }
    }

    bool PowerUpCoundownUpdate (PlayerInput[] players)
	{
        // Removes gaugeMaxAmount / powerUpHoldTime per second of timeline time, so a full gauge
        // lasts powerUpHoldTime seconds. Example: max 100, hold 10 and delta 0.02 remove 0.2 per
        // frame.
        float f = gaugeMaxAmount * (1/powerUpHoldTime * timeline.deltaTime);
        gaugeCurrentAmount = Mathf.Clamp(gaugeCurrentAmount - f, 0, gaugeMaxAmount);
        UpdateGaugeImage();
        if (gaugeCurrentAmount <= 0)
        {
            TakeAwayPlayerPowerUps (players);
            // Cleared here as well as in the coroutine's reset that follows.
            powerUpActive = false;
            return false;
        }
        return true;
	}
}
