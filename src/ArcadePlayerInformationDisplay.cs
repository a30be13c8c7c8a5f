/*
 * Shows one arcade player's in-match HUD: score text, multiplier digits and fill bar, life icons
 * driven by the Animator integer "LifeState", a prompt when lives reach zero, and a floating
 * "+score" notifier. Start creates the notifier and then tints everything with playerColor, so
 * SetColor needs CreateScoreNotifications to have run first. The notifier steps are scheduled on
 * the Chronos timeline. PositionScoreNotifier shows the notifier at a world point. After
 * notifierMoveDelay, MoveToScore tweens it onto this HUD. After a further notifierMoveTime, it is
 * hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArcadePlayerInformationDisplay : ChronosEffectedBehaviour
{
    [HideInInspector]
    public float playerScore;

    [HideInInspector]
    public float multiplier;

    public Color playerColor;

    public NumberToImageDisplay playerPortrait;

    public NumberToImageDisplay[] multiplierImages;

    public Image multiplierFillBar;
    
    public Text scoreDisplay;

    public Animator[] lives;

    public GameObject scoreNotifier;

    /// <summary>
    /// Last life count passed to UpdateLives.
    /// </summary>
    int numberOfLives;

    float notifierMoveDelay = 0.5f;

    float notifierMoveTime = 0.5f;

    Text playerScoreNotifier;

    /// <summary>
    /// Pending hide of the notifier, kept so that a new score can cancel it.
    /// </summary>
    Chronos.Occurrence playerScoreNotifierDisableOccurance;

    public GameObject waitForSaviourPrompt;


    void Start()
    {
        CreateScoreNotifications();
        SetColor();
    }

    public void UpdateMultiplier(float newMultiplier, float multiplierTimePercentage)
    {
      
        // The digits are rebuilt only when the multiplier changes; the fill bar below updates on
        // every call.
        if (newMultiplier != multiplier)
        { 
            multiplier = newMultiplier;
            for (int i = 0; i < multiplierImages.Length; i++)
            {
                // A multiplier of 1 or less hides the digits. Larger values are truncated, so 2.7
                // shows as 2.
                if(multiplier > 1)
                {
                    multiplierImages[i].numberToDisplay = (int)(multiplier);;
                    multiplierImages[i].gameObject.SetActive(true);
                }else
                {
                    multiplierImages[i].gameObject.SetActive(false);
                }
                
            }
            
        }
       
        multiplierFillBar.fillAmount = multiplierTimePercentage;
    }

    public void UpdatePlayerPlace(int place)
    {
        if(playerPortrait)playerPortrait.numberToDisplay = place;
    }

    public void GivePowerUp(PowerUpType powerUpType)
    {
        switch (powerUpType)
        {
            case PowerUpType.Armor:
                for (int i = 0; i < lives.Length; i++)
                {
                    // Only icons above 0 are changed, so lost lives stay lost; armor moves live
                    // icons to state 2 and TakeAwayPowerUp returns them to 1.
                    if (lives[i].GetInteger("LifeState") > 0)
                    {
                        lives[i].SetInteger("LifeState", 2);
                    }
                }
                break;
        }
    }
    public void TakeAwayPowerUp(PowerUpType powerUpType)
    {
        switch (powerUpType)
        {
            case PowerUpType.Armor:
                for (int i = 0; i < lives.Length; i++)
                {
                    if (lives[i].GetInteger("LifeState") > 0)
                    {
                        lives[i].SetInteger("LifeState", 1);
                    }
                }
                break;

        }
    }

    public void UpdateScore(float newPlayerScore)
    {
        playerScore = newPlayerScore;
        scoreDisplay.text = playerScore.ToString();
    }

    public void UpdateLives(int _numberOfLives)
    {
        if (lives != null && lives.Length > 0)
        {
            for (int i = 0; i < lives.Length; i++)
            {
                // Icons at an index at or past the life count go to state 0. With 2 lives and 4
                // icons, icons 0 and 1 get 1 and icons 2 and 3 get 0. This also sets any armored
                // icon back to 1. Animators not yet initialized are skipped.
                if (_numberOfLives <= i && lives[i].isInitialized)
                {
                    lives[i].SetInteger("LifeState", 0);
                }
                else
                {
                    if (lives[i].isInitialized)
                    {
                        lives[i].SetInteger("LifeState", 1);
                    }
                }
            }
        } 
        numberOfLives = _numberOfLives;

        // Zero lives shows the wait prompt, and any other count hides it.
        if (numberOfLives == 0)
        {
            PromptWaitForSaviour();
        }else
        {
            UnPromptWaitForSaviour();
        }
    }

    public void PromptWaitForSaviour()
    {
        if(waitForSaviourPrompt != null)
        {
            waitForSaviourPrompt.SetActive(true);
        }
    }
    public void UnPromptWaitForSaviour()
    {
        if (waitForSaviourPrompt != null)
        {
            waitForSaviourPrompt.SetActive(false);
        }
    }

    public void PositionScoreNotifier(int playerNumber, Vector3 position, int scoreNumber)
    {
        if (playerScoreNotifier)
        {
            // Stops any tween still moving the notifier, so the new score restarts from the hit
            // position.
            iTween.Stop(playerScoreNotifier.gameObject);
            playerScoreNotifier.text = "+" + scoreNumber.ToString();
            // The world-space hit position is converted to screen coordinates with the main
            // camera.
            playerScoreNotifier.transform.position = Camera.main.WorldToScreenPoint(position);
            playerScoreNotifier.gameObject.SetActive(true);

            // Cancels the earlier notification's hide so that it cannot switch off this one
            // partway through.
            if(playerScoreNotifierDisableOccurance != null)
            {
                timeline.TryCancel(playerScoreNotifierDisableOccurance);
            }
            timeline.Plan(notifierMoveDelay, () => MoveToScore(playerNumber));
        }
    }

    void MoveToScore(int playerNumber)
    {
        // Tweens the notifier onto this HUD object's position with an ease-in curve.
        iTween.MoveTo(playerScoreNotifier.gameObject, iTween.Hash("position", transform.position, "time", notifierMoveTime, "easetype", iTween.EaseType.easeInExpo));
        playerScoreNotifierDisableOccurance = timeline.Plan(notifierMoveTime, () => DeactivateScoreNotifier(playerNumber));

    }

    void DeactivateScoreNotifier(int playerNumber)
    {
        playerScoreNotifier.gameObject.SetActive(false);
    }

 

    void CreateScoreNotifications()
    {
        GameObject newNotifcation;
        newNotifcation = Instantiate(scoreNotifier);
        // Parented under the root of this hierarchy.
        newNotifcation.transform.SetParent(transform.root);
        playerScoreNotifier = newNotifcation.GetComponent<Text>();
        newNotifcation.SetActive(false);
    }

    void SetColor()
    {
        playerScoreNotifier.color = playerColor;
        scoreDisplay.color = playerColor;
        Outline scoreOutline = scoreDisplay.GetComponent<Outline>();
        if (scoreOutline)
        {
            // Multiplies the outline's existing color by the player color instead of replacing it.
            scoreOutline.effectColor *= playerColor;
        }
        multiplierFillBar.color = playerColor;
        for (int i = 0; i < lives.Length; i++)
        {
            lives[i].GetComponent<Image>().color = playerColor;
        }

        for (int i = 0; i < multiplierImages.Length; i++)
        {
            multiplierImages[i].targetUI.color = playerColor;
        }
    }
}
