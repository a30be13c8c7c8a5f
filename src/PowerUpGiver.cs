using UnityEngine;
using Chronos;
using UnityEngine.UI;//Image Get and Set

public class PowerUpGiver : ChronosEffectedBehaviour, ISpawnEffect {

    public PowerUpType powerUpType;
    public PowerUpDisplay powerUpDisplay;

    public GameObject conditionalObjectConrotoller;
    ConditionalGameObject conditionalGameObject;

    PowerUpBox powerUpDeliverySystem;

    public bool InPlayerLobby;
    public bool randomizeOnSpawn = true;
    public bool startTimer;
    public int targetID;

    public Image timerImage;
    public float totalTime = 0;
    public float timer;

    //Network Sync;
    PhotonView m_PhotonView;

    private void Awake()
    {
        m_PhotonView = GetComponent<PhotonView>();


        // Needs a scene object named "PowerUpDeliverySystem" that holds a PowerUpBox.
        powerUpDeliverySystem = GameObject.Find("PowerUpDeliverySystem").GetComponent<PowerUpBox>();


        //If this power up is in a lobby, then we should not randomize it.
        if (InPlayerLobby)
        {
            randomizeOnSpawn = false;
        }

    }

    private void OnEnable()
    {
        // Refills the countdown each time the target is enabled; Update then drains it over
        // totalTime.
        timer = 1;

        if (conditionalGameObject)
        {
            // PowerUpType values start at 1 while the conditional object list starts at 0, so type
            // 1 maps to index 0.
            conditionalGameObject.objectIndex = (int)powerUpType - 1;//Enum Type Stored and index , minus one adjusted.
            conditionalObjectConrotoller.SetActive(false);
        }
    }

    // Use this for initialization
    void Start () {

        ImageDisable();

        //Re-Parent the power up display
        if (powerUpDisplay)
        {
            powerUpDisplay.transform.SetParent(powerUpDisplay.transform, true);
        }

        //Get object collider to know which lighting effect to turn on.
        conditionalGameObject = conditionalObjectConrotoller.GetComponent<ConditionalGameObject>();
        if (conditionalGameObject)
        {
            conditionalGameObject.objectIndex = (int)powerUpType - 1;//Enum Type Stored and index , minus one adjusted.
        }
        conditionalObjectConrotoller.SetActive(false);
    }

	// Callee of PowerUp should be contained on PowerUp Gett / powerup controller.
	void OnTriggerEnter (Collider target)
	{
        if (target.tag == "Player")
        {
            CheckForPowerUpThenGive(target.gameObject);
        }
	}

    void Update()
    {
        if (timer > 0)
        {
            // Dividing by totalTime drains the fill from 1 to 0 in totalTime seconds of Chronos
            // time; totalTime 1 with delta 0.5 leaves 0.5.
            timer -= timeline.deltaTime / totalTime;
            timerImage.fillAmount = timer;
        }
    }

    //Used to see what was filled in as the enum.
    [PunRPC]
    void SetPowerUpType(int enumInt)
    {
        powerUpType = (PowerUpType)enumInt;
    }

    public void OnSpawn()
    {
        conditionalObjectConrotoller.SetActive(true);
    }

    public void CheckForPowerUpThenGive(GameObject targetPlayer)
    {
        PlayerInput whoGotPowerUp = targetPlayer.GetComponent<PlayerInput>();
        // The giver can be claimed only after OnSpawn has shown the conditional object, meaning
        // after the crate is broken.
        if (whoGotPowerUp && conditionalGameObject.isActiveAndEnabled)
        {
            //Only players without armor can grab armor.
            if (!(whoGotPowerUp.HasArmour() && powerUpType == PowerUpType.Armor))
            {
                //if it's mine
                if (whoGotPowerUp.m_PhotonView != null && whoGotPowerUp.m_PhotonView.isMine)
                {
                    //Turn Off our Power Up Giver
                    TriggerPowerUpVisuals(whoGotPowerUp);
                    //Player will get random powert up overridden with selected poertup type. i.e, buzz or hex. is taken from power up giver on tigger.
                    powerUpDeliverySystem.PowerUpTaken(targetID);

                    whoGotPowerUp.GivePowerUp(powerUpType);

                    powerUpDeliverySystem.NetworkPickUp(whoGotPowerUp.playerNumber, targetID, (int)powerUpType);
                }
            }

        }
    }

    public void TriggerPowerUpVisuals(PlayerInput playerInput)
    {
        //Set The Visuals.
        if (powerUpDisplay)
        {
            // Detached so the display stays where it was when the giver is hidden.
            if (powerUpDisplay.transform.parent == transform)
            {
                powerUpDisplay.transform.SetParent(null);
            }

            powerUpDisplay.transform.position = transform.position;
            powerUpDisplay.UpdateDisplay(powerUpType);
            PlayImageIntro();

            // Player numbers 1 to 4 map to sound slots 0 to 3; any other number plays no callout.
            if (playerInput.playerNumber == 1)
            {
                AudioCalloutManager.instance.PlayArenaPowerUpSound(powerUpType, 0);
            }
            else if (playerInput.playerNumber == 2)
            {
                AudioCalloutManager.instance.PlayArenaPowerUpSound(powerUpType, 1);
            }
            else if (playerInput.playerNumber == 3)
            {
                AudioCalloutManager.instance.PlayArenaPowerUpSound(powerUpType, 2);
            }
            else if (playerInput.playerNumber == 4)
            {
                AudioCalloutManager.instance.PlayArenaPowerUpSound(powerUpType, 3);
            }
        }

        conditionalObjectConrotoller.SetActive(false);

    }


    //Function to play icon intro
    public void PlayImageIntro()
    {
        Transform imageTransform = powerUpDisplay.powerUpImageDisplay.transform;
        Vector3 distanceAway = Vector3.up * 300f;

        powerUpDisplay.gameObject.SetActive(true);
        powerUpDisplay.powerUpImageDisplay.gameObject.SetActive(true);

        imageTransform.localPosition = Vector3.zero;

        iTween.MoveTo(imageTransform.gameObject, iTween.Hash(
            "position", imageTransform.TransformPoint(distanceAway),
            "time", 1.5f,
            "easetype", iTween.EaseType.easeOutCubic));

        // Hides the icon 2 seconds later, after its 1.5 second rise.
        Invoke("ImageDisable", 2);
    }

    public void ImageDisable()
    {
        if (powerUpDisplay)
            powerUpDisplay.powerUpImageDisplay.gameObject.SetActive(false);
    }


}
