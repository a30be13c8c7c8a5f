/*
 * Loads the same scene on every client of a Photon room. LoadScene chains coroutines on the static
 * instance: WaitToBeInRoom waits for a room and, on the master client only, publishes the scene
 * name as a room property. WaitForSyncedSceneName waits until that property names a scene other
 * than the active one. LoadWaitThenMove loads it, then waits until every player's m_SceneLoaded
 * flag is set or 60 s pass. latestLogMessage is overwritten at each stage, and Awake must have set
 * instance before LoadScene is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ArrowHeadsSceneManager : MonoBehaviour
{
    [HideInInspector]
    public static string latestLogMessage = "not set";
    public static ArrowHeadsSceneManager instance;

    void Awake ()
    {
        instance = this;
    }

    public static void LoadScene(string sceneName, bool animatorWaitForSceneActivated, bool loadingScreen)
    {
        // The loading screen shown here is hidden again near the end of LoadWaitThenMove.
        instance.StartCoroutine(WaitToBeInRoom(sceneName, animatorWaitForSceneActivated, loadingScreen));
        if (loadingScreen)
            Canvas_LoadingScreen.instance.gameObject.SetActive(true);
    }

    static IEnumerator WaitToBeInRoom(string sceneName, bool animatorWaitForSceneActivated, bool loadingScreen)
    {
        while (!PhotonNetwork.inRoom)
        {
            Debug.Log("Waiting to be in a room... (Time: " + Time.time + "s)");
            yield return null;
        }

        if (PhotonNetwork.isMasterClient)
        {
            // Change the level for everyone!
            ExitGames.Client.Photon.Hashtable hashtable = new ExitGames.Client.Photon.Hashtable();
            // "scne" is the key every client waits on; "curScn" holds the same name alongside it.
            hashtable.Add("scne", sceneName);
            hashtable["curScn"] = sceneName;
            PhotonNetwork.room.SetCustomProperties(hashtable, null, false);
            // Flushes the property change to the server now instead of on the next regular send.
            PhotonNetwork.networkingPeer.SendOutgoingCommands();
        }

        // Non-master clients skip straight to here and only react to the master's property.
        instance.StartCoroutine(WaitForSyncedSceneName(animatorWaitForSceneActivated, loadingScreen));
    }

    static IEnumerator WaitForSyncedSceneName(bool animatorWaitForSceneActivated, bool loadingScreen)
    {
        Debug.Log("Waiting for a new scene name to come from PUN... (Time: " + Time.time + "s)");
        latestLogMessage = "Waiting for a new scene name to come from PUN... (Time: " + Time.time + "s)";
        while (!PhotonNetwork.room.CustomProperties.ContainsKey("scne"))
            yield return null;

        // A request for the already active scene would wait here forever, so "reload" is used as a
        // value that always differs; it is mapped back to the active scene name below.
        yield return new WaitUntil(() => PhotonNetwork.room.CustomProperties["scne"].ToString() != SceneManagerHelper.ActiveSceneName);

        string sceneName = PhotonNetwork.room.CustomProperties["scne"].ToString();

        if (sceneName == "reload")
            sceneName = SceneManagerHelper.ActiveSceneName;

        Debug.Log("Recieved new scene name, " + sceneName + ", from PUN. (Time: " + Time.time + "s)");
        latestLogMessage = "Recieved new scene name, " + sceneName + ", from PUN. (Time: " + Time.time + "s)";
        instance.StartCoroutine(LoadWaitThenMove(sceneName, animatorWaitForSceneActivated, loadingScreen));
    }

    static IEnumerator LoadWaitThenMove(string sceneName, bool animatorWaitForSceneActivated, bool loadingScreen)
    {
        // Single mode unloads the current scenes, so this coroutine keeps running only if
        // instance's GameObject survives the change.
        AsyncOperation async = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);

        while (!async.isDone)
        {
            // progress runs from 0 to 1, e.g. 0.45 is shown as "45%".
            latestLogMessage = "Loading " + sceneName + " ... " + async.progress * 100f + 
                "% (Time: " + Time.time + "s)";
            yield return null;
        }

        Debug.Log(sceneName + " activated. (Time: " + Time.time + "s)");
        latestLogMessage = sceneName + " activated. (Time: " + Time.time + "s)";
        Chronos.GlobalClock players = null;
        if (GameFlow.isMap)
        {
            players = Chronos.Singleton<Chronos.Timekeeper>.instance.Clock("Players");
            // On map scenes the "Players" clock stays paused until the wait loop below ends.
            players.paused = true;
        }
        
        Debug.Log("Finished loading " + sceneName + ". (Time: " + Time.time + "s)");
        latestLogMessage = "Finished loading " + sceneName + ". (Time: " + Time.time + "s)";

        yield return new WaitForSeconds(1f);

        int playersLoaded = 0;
        float timeOutTimer = 0.0f;

        // Only local players are flagged here; the loop below counts the flag on every player
        // slot.
        foreach (var p in PlayerManager.instance.LocalPlayers)
        {
            if (p.m_ArrowHeadsPlayer != null)
                p.m_ArrowHeadsPlayer.m_SceneLoaded = true;
            else
                Debug.LogError("I don't have an ArrowHeadsPlayer to set m_SceneLoaded true for!");
        }

        while (playersLoaded != PlayerManager.numberOfPlayersPlaying)
        {
            playersLoaded = 0;
            timeOutTimer += Time.deltaTime;

            foreach (var pS in PlayerManager.instance.PlayerSlots)
            {
                if (pS.m_ArrowHeadsPlayer != null)
                {
                    // Recounted from zero each frame; bool GetHashCode gives 1 for true and 0 for
                    // false, so two loaded players out of three gives 2 and the loop continues.
                    playersLoaded += pS.m_ArrowHeadsPlayer.m_SceneLoaded.GetHashCode();
                }
            }

            if (timeOutTimer % 10.0f > 0.0f || timeOutTimer == Time.deltaTime)
            {
                Debug.Log(playersLoaded + "/" + PlayerManager.numberOfPlayersPlaying + " players have loaded " + sceneName + "... (Time: " + Time.time + "s)");
                latestLogMessage = playersLoaded + "/" + PlayerManager.numberOfPlayersPlaying + " players have loaded " + sceneName + "... (Time: " + Time.time + "s)";
            }

            // After 60 s the game goes offline and shows a message, then the loop ends.
            if (timeOutTimer >= (60.0f))
            {
                MessageDisplayer.QueueMessage(
                    new Message(LocalizationDictionary.GetTextFromKey("connectTimeOut") + System.Environment.NewLine +
                    LocalizationDictionary.GetTextFromKey("leaveGame"), 
                    Message.Location.Middle, Message.Duration.Four, true));

                // After the timeout the game goes offline and the loop breaks, but the steps after
                // the loop still run.
                NetworkingConnector.instance.StartCoroutine(NetworkingConnector.instance.PlayOffline());

                GameFlow.animator.Play("Testing Arena Mode");
                break;
            }

            yield return null;
        }

        if (animatorWaitForSceneActivated)
            GameFlow.SceneActivate();

        if (loadingScreen)
            Canvas_LoadingScreen.instance.gameObject.SetActive(false);

        if (players)
            players.paused = false;

        //Backup to ensure everybody is where they're meant to be
        PlayerManager.instance.SetPlayerPositions();

        yield return new WaitForSeconds(3f);
        // After 3 s the local flags are cleared so the next load starts from unloaded.
        foreach (var p in PlayerManager.instance.LocalPlayers)
        {
            if (p.m_ArrowHeadsPlayer != null)
                p.m_ArrowHeadsPlayer.m_SceneLoaded = false;
        }
    }
}
