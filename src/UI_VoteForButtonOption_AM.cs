using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Per-option half of the vote menu: shows each player's vote and selection marker, a fill bar for
/// the countdown, and a disabled sprite when too few players have paid.
/// </summary>
public class UI_VoteForButtonOption_AM : MonoBehaviour
{
    public UnityEvent buttonActions;
    public Button targetButton;

    public Sprite buttonImage;
    public Sprite disableImage;

    Image m_Image;
    bool buttonEnabled;


    /// <summary>
    /// The fill effect variables that should be used to indicate progress that this button has been won.
    /// </summary>
    public GameObject fillObject;
    public Image fillImage;

    /// <summary>
    /// Variables that describe the graphics used to indicate what players have voted for this button.
    /// </summary>
    public GameObject[] playerVoteIndicators;
    public GameObject[] playerSelectionIndicators;

    public int numberOfPlayersToPush = 1;

    /// <summary>
    /// An array of behaviours that must be turned off/on when this game is running on the arcade machine in order to ensure that we aren't getting any unintended triggers.
    /// </summary>
    public MonoBehaviour[] deactivateOnArcadeMachine;
    bool isArcadeMachine;
    
	/// <summary>
	/// Mouse clicks are wired only off the cabinet; on the cabinet the listed behaviours are
	/// switched off so only the vote logic can fire the actions.
	/// </summary>
	void Start () {
        isArcadeMachine = GameFlow.animator.GetBool("isArcadeMachine");
        if (!isArcadeMachine)
        {
            targetButton.onClick.AddListener(() => CallButtonActions());
        }
        else
        {
            DeactivateBehaviours();
        }

        m_Image = GetComponent<Image>();

        // Indicators start hidden; they are indexed by player, so each array needs one entry per
        // player slot that can vote or select.
        for (int i = 0; i < playerVoteIndicators.Length; i++)
        {
            playerVoteIndicators[i].SetActive(false);
        }

        for (int i = 0; i < playerSelectionIndicators.Length; i++)
        {
            playerSelectionIndicators[i].SetActive(false);
        }
    }
	
	// Update is called once per frame
	void Update () { }

    /// <summary>
    /// Call when this button has won.
    /// </summary>
    public void CallButtonActions()
    {
        if (buttonActions != null)
        {
            buttonActions.Invoke();
        }
    }

    public void PlayerVoted(int playerIndex)
    {
        // The index must be within the array; the null check only skips an unassigned slot, not an
        // out-of-range player.
        if (playerVoteIndicators[playerIndex] != null)
        {
            playerVoteIndicators[playerIndex].SetActive(true);
            iTween.PunchRotation(playerVoteIndicators[playerIndex], Vector3.forward * 15f, 0.2f);
            FMODUnity.RuntimeManager.PlayOneShot("event:/Bow and Arrow/Arrow Impact");
        }
    }

    public void UpdateSelectionStatus(int playerIndex, bool _selected)
    {
        playerSelectionIndicators[playerIndex].SetActive(_selected);
    }

    public void SelectWithAllPlayers()
    {
        for (int i = 0; i < playerSelectionIndicators.Length; i++)
        {
            playerSelectionIndicators[i].SetActive(true);
        }
    }

    /// <summary>
    /// Enabled only when at least numberOfPlayersToPush players have credit, e.g. 2 required with 1
    /// paid shows disableImage and refuses selection.
    /// </summary>
    public void CheckDisabled()
    {
        if (ArcadeMachineCommunication.instance.NumberOfPlayersWhoHavePayed() < (numberOfPlayersToPush))
        {
            buttonEnabled = false;
            m_Image.sprite = disableImage;
        }
        else
        {
            buttonEnabled = true;
            m_Image.sprite = buttonImage;
        }
    }

    public bool IsEnabled()
    {
        return buttonEnabled;
    }

    /// <summary>
    /// Updates the scale of the fill element between 0 and 1.
    /// </summary>
    public void UpdateFillPercentage(float t)
    {
        //Toggle on if we need to.
        if (t > 0f)
        {
            fillObject.SetActive(true);
        }
        else
        {
            fillObject.SetActive(false);
        }
        fillImage.fillAmount = t;
    }

    /// <summary>
    /// Used to turn off unwanted behaviours.
    /// </summary>
    void DeactivateBehaviours()
    {
        // An empty array leaves every behaviour running.
        if (deactivateOnArcadeMachine.Length > 0)
        {
            for (int i = 0; i < deactivateOnArcadeMachine.Length; i++)
            {
                deactivateOnArcadeMachine[i].enabled = false;
            }
        }
    }
}
