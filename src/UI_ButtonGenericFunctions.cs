using UnityEngine;


/// <summary>
/// Misc button functionality that is shared across multiple menu screens and doesn't make sense to be part of a bigger function.
/// </summary>
public class UI_ButtonGenericFunctions : MonoBehaviour
{
    #region News Screen
    public void QuitApplication()
    {
        Application.Quit();
    }

    #endregion
    public void StartGame()
    {
        if(PhotonNetwork.isMasterClient)
        {
            // Arcade mode may start with a single player; other modes need at least two.
            if(GameFlow.isArcadeMode || PlayerManager.numberOfPlayersPlaying >= 2)
            {
                GameFlow.SetStartMatch(true);
            }
        }
    }

    public void FindPlayers()
    {
        // if the player count is less than four, begin our matchmaking process
        if (PlayerManager.numberOfPlayersPlaying < 4)
        {
            // check if I have a local player that is not currently entered into the playing session. If so, I want to try and invite them, so pick the "fill my room" option
            // otherwise, dive immediately into the finding workflow.
            if (PlayerManager.numberOfPlayersPlaying > PlayerManager.numberOfLocalArrowHeadsPlayers)
            {
                NetworkingConnector.instance.StartCoroutine(NetworkingConnector.instance.FillMyRoom());
            }
            else
            {
                NetworkingConnector.instance.StartCoroutine(NetworkingConnector.instance.FindMeARoom());
            }

        }
    }

    public void InviteFriends()
    {
        NetworkingConnector.instance.StartCoroutine(NetworkingConnector.instance.InviteFriends());
    }

    public void GoOffline()
    {
        // Asks for confirmation first; any message already showing is dismissed so this one is
        // seen.
        Message myMessage = new Message(LocalizationDictionary.GetTextFromKey("askSure"), Message.Location.Middle, Message.InteractFunction.Choice, false, LocalizationDictionary.GetTextFromKey("no"), LocalizationDictionary.GetTextFromKey("yes"));
        myMessage.OnInteract += Msg_OnInteract;
        if (MessageDisplayer.CurrentMessage != null)
        {
            MessageDisplayer.CurrentMessage.result = "dismiss";
        }
        MessageDisplayer.QueueMessage(myMessage);
    }

    private void Msg_OnInteract(string result)
    {
        // Only the "submit" result goes offline; other coroutines are stopped so matchmaking does
        // not race the offline switch.
        if (result == "submit")
        {
            MessageDisplayer.ClearMessages();
            NetworkingConnector.instance.StopAllCoroutines();
            NetworkingConnector.instance.StartCoroutine(NetworkingConnector.instance.PlayOffline());
        }
    }

    public void DropOutPlayer()
    {
        // find the current local player that matches this input module device and destroy them. Then if that was the last player, reset to offline single player. 
        InControl.InControlInputModule currentInputModule = UnityEngine.EventSystems.EventSystem.current.currentInputModule as InControl.InControlInputModule;
        // Removes only the first local player whose device matches the one driving the UI.
        bool droppedDevicePlayer = false;
        foreach (ArrowHeadsPlayerLink link in PlayerManager.instance.LocalPlayers)
        {
            if (link.m_PlayerActions != null && link.m_PlayerActions.Device != null)
            {
                if (link.m_PlayerActions.Device == currentInputModule.Device)
                {
                    link.DestroyPlayer();
                    droppedDevicePlayer = true;
                    break;
                }
            }

        }
        // if this is a keyboard input, kill that player, too
        foreach (ArrowHeadsPlayerLink link in PlayerManager.instance.LocalPlayers)
        {

            if (!droppedDevicePlayer && link.m_PlayerActions != null && link.m_PlayerActions.IsKeyboard())
            {
                link.DestroyPlayer();
                break;
            }

        }

        // Losing the last local player while online drops back to offline play.
        if (PlayerManager.instance.LocalPlayers.Count == 0 && !PhotonNetwork.offlineMode)
        {
            MessageDisplayer.ClearMessages();
            NetworkingConnector.instance.StartCoroutine(NetworkingConnector.instance.PlayOffline());
        }
    }

    public void PlatformInviteFriends()
    {
    }
}
