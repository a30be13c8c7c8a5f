/*
 * Shows a matchmaking status panel in a large or a small form through one static instance set in
 * Awake. Static calls decide whether it shows and which status text it holds. While not in Photon
 * offline mode and after ShowNotification, each Update lets any player's Interact release toggle
 * the form, then refreshes the active panel. Otherwise both panels are hidden every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchmakingNotification : MonoBehaviour {
    

    private enum DisplayState { Large, Small }
    DisplayState displayState;

    public GameObject largeDisplayObject;
    public Text largeDisplay_statusText;
    public Text largeDisplay_descriptionText;
    public GameObject smallDisplayObject;
    public Text smallDisplay_statusText;
    

    /// <summary>
    /// This is the last instance to run Awake, and the static calls do nothing while it is null.
    /// </summary>
    private static MatchmakingNotification instance;
    /// <summary>
    /// This class only ever sets it to true, so once shown the panel stays visible until offline
    /// mode hides it.
    /// </summary>
    bool show;


	// Use this for initialization
	void Awake () {
        instance = this;
        HideAll();
        LocalizationDictionary.SetFontForCurrentLanguage( largeDisplay_statusText );
        LocalizationDictionary.SetFontForCurrentLanguage( largeDisplay_descriptionText );
        LocalizationDictionary.SetFontForCurrentLanguage( smallDisplay_statusText );
	}

    public static void HideAll()
    {
        if (instance)
        {
            instance.largeDisplayObject.SetActive( false );
            instance.smallDisplayObject.SetActive( false );
        }
        
    }

    public static void ShowNotification()
    {
        if (instance)
        {
            instance.show = true;
        }
        
    }

    /// <summary>
    /// Written by UpdateConnectionStatus and copied into whichever status label is active each
    /// frame.
    /// </summary>
    string ConnectionStatus = string.Empty;
    public static void UpdateConnectionStatus( string newStatus )
    {
        if (instance)
        {
            instance.ConnectionStatus = newStatus;
        }
    }

	// Update is called once per frame
	void Update ()
    {
        if (!PhotonNetwork.offlineMode && show )     //We don't want to touch this script if we are in offline mode
        {
            CheckForSwap();
            UpdateDisplays();
        }
        else
        {
            HideAll();
        }
	}

    void UpdateDisplays ()
    {
        if ( displayState == DisplayState.Large )
        {
            largeDisplayObject.SetActive( true );
            largeDisplay_statusText.text = ConnectionStatus;
            // The player count comes from Photon and is followed by the localized text for the
            // playersOnline key.
            largeDisplay_descriptionText.text = PhotonNetwork.countOfPlayers.ToString() + " " + LocalizationDictionary.GetTextFromKey( "playersOnline" );

            smallDisplayObject.SetActive( false );
        }
        else
        {
            smallDisplayObject.SetActive( true );

            smallDisplay_statusText.text = ConnectionStatus;


            largeDisplayObject.SetActive( false );
        }
    }

    void CheckForSwap ()
    {
		for (int i = 0; i < PlayerManager.instance.PlayerSlots.Length; i++) 
        {
			// Slots with no linked player or no action set are skipped. Each qualifying release
			// flips the form, so two releases in one frame cancel out.
			if ( PlayerManager.instance.PlayerSlots[i].m_ArrowHeadsPlayerLink && PlayerManager.instance.PlayerSlots[i].m_ArrowHeadsPlayerLink.m_PlayerActions != null && PlayerManager.instance.PlayerSlots[i].m_ArrowHeadsPlayerLink.m_PlayerActions.Interact.WasReleased )
            {
                if (displayState == DisplayState.Large)
                {
                    displayState = DisplayState.Small;
                }else{
                    displayState = DisplayState.Large;
                }
            }
        }
    }


}
