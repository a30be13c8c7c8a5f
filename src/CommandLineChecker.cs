using UnityEngine;

public class CommandLineChecker : StateMachineBehaviour {

    private const string STEAM_INVITELAUNCHPARAMETERFORMAT = "+connect_lobby";

    bool canProceed;
    bool hasProceeded;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

        string[] arguments = System.Environment.GetCommandLineArgs();

        bool foundInviteCall = false;

        for (int i = 0; i < arguments.Length; i++) {
            Debug.Log(arguments[i]);
            // Needs an exact match. The next argument must be a decimal number that fits an
            // unsigned 64-bit value; for example "+connect_lobby 1234" joins lobby 1234.
            if (arguments[i] == STEAM_INVITELAUNCHPARAMETERFORMAT) {

                foundInviteCall = true;

                //parse the argument after the invite parameter as the Lobby ID and create a SteamID to pass to the steam lobby and PUN server join function
                NetworkingConnector.instance.StartCoroutine(NetworkingConnector.instance.JoinSteamLobbyAndPUNRoom(new Steamworks.CSteamID(System.Convert.ToUInt64(arguments[(i + 1)]))));

                break;
            }
        }

        // On an invite launch canProceed stays false, so this behaviour never sets Proceed on that
        // path.
        if (foundInviteCall == false) {
            canProceed = true;
        }
    }

    // OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Proceeding also waits for Steam. If Steam is not initialized on an update, that frame
        // does not proceed and a later frame checks again.
        bool readyToProceed;
        if(SteamManager.Initialized == true && canProceed == true)
        {
            readyToProceed = true;
        }

        else
        {
            readyToProceed = false;
        }

        //if you ready to proceed and haven't proceeded, move onto the next state
        if(readyToProceed == true && hasProceeded == false)
        {
            // hasProceeded is never reset, so Proceed fires at most once for this behaviour
            // instance.
            hasProceeded = true;
            animator.SetTrigger("Proceed");
        }
    }
}
