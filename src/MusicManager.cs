/*
 * Switches the background music when the active scene changes. Awake subscribes MusicUpdate to
 * SceneManager.activeSceneChanged, and Start creates one FMOD instance per track and starts the
 * attract and title music. On each change, MusicUpdate matches the new scene's name, uses the
 * CheckIf helpers to fade out tracks that belong to other contexts, and starts the new scene's
 * track, for many scenes only if that track isn't already playing. Every helper writes the shared
 * state field, which holds only the result of the latest getPlaybackState call.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using FMOD.Studio;

public class MusicManager : MonoBehaviour
{
    private const string titleScene = "TitleScreen";
    private const string playerLobbyArenaScene = "PlayerLobby-Console";
    /// <summary>
    /// Same value as playerLobbyArenaScene; only that constant appears in the switch, since two
    /// case labels with one value would not compile.
    /// </summary>
    private const string playerLobbyArcadeScene = "PlayerLobby-Console";
    private const string playerLobbyTutorialScene = "PlayerLobby-Tutorial";
    private const string postMatchLobbyArcade = "PostMatchLobbyArcade";
    private const string postMatchLobbyInDevArena = "PostMatchLobby-inDev-Arena";
    private const string postMatchLobbyInDevArcade = "PostMatchLobby-inDev-Arcade";
    private const string postMatchLobbyInDevArenaAM = "PostMatchLobby-inDev-Arena-AM";
    private const string postMatchLobbyInDevArcadeAM = "PostMatchLobby-inDev-Arcade-AM";
    private const string attractModeAM = "ArcadeMachineAttract";
    private const string mapLobbyScene = "MapLobby";
    private const string gameModeSelectScene = "MainMenu";
    private const string bearHouseScene = "BearHouse";
    private const string pirateShipScene = "PirateShip";
    private const string skyFallScene = "SkyMap";
    private const string ruinScene = "RuinMap";
    private const string arrowForgeScene = "ArrowForge";



    //Instances of the Music
    EventInstance PlayTitleScreen;
    EventInstance PlayPlayerLobby;
    EventInstance PlayPostLobby;
    EventInstance PlayAttractMode;
    EventInstance PlayBearHouse;
    EventInstance PlayPirateShip;
    EventInstance PlaySkyFall;
    EventInstance PlayRuin;
    EventInstance PlayArrowForge;


    //File Path for Music
    string titleScreen = "event:/Music/AH - Title Screen A";
    string playerLobbyScreen = "event:/Music/AH - Title Screen - Player Lobby";
    string postLobbyScreen = "event:/Music/AH - Post-Match Lobby";
    string gameModeSelectScreen = "event:/Music/AH - Title Screen - Player Lobby";
    string attractModeScreen = "event:/Music/AH - Post-Match Lobby";

    string bearHouseLevel = "event:/Music/AH - Bear Cave";
    string pirateShipLevel = "event:/Music/Sam Rowe - AH - Pirate Ship";
    string skyFallLevel = "event:/Music/AH - Sky Fall 1";
    string ruinLevel = "event:/Music/AH - Ruins";
    string arrowForgeLevel = "event:/Music/AH - Arrow Forge 2";


    //State of the Music
    PLAYBACK_STATE state;



    private void Awake()
    {
        SceneManager.activeSceneChanged += MusicUpdate;
    }


    // Start is called before the first frame update
    void Start()
    {
        //Music Start
        PlayTitleScreen = FMODUnity.RuntimeManager.CreateInstance(titleScreen);
        PlayPlayerLobby = FMODUnity.RuntimeManager.CreateInstance(playerLobbyScreen);

        PlayBearHouse = FMODUnity.RuntimeManager.CreateInstance(bearHouseLevel);
        PlayPirateShip = FMODUnity.RuntimeManager.CreateInstance(pirateShipLevel);
        PlayPostLobby = FMODUnity.RuntimeManager.CreateInstance(postLobbyScreen);
        PlaySkyFall = FMODUnity.RuntimeManager.CreateInstance(skyFallLevel);
        PlayRuin = FMODUnity.RuntimeManager.CreateInstance(ruinLevel);
        PlayArrowForge = FMODUnity.RuntimeManager.CreateInstance(arrowForgeLevel);
        PlayAttractMode = FMODUnity.RuntimeManager.CreateInstance(attractModeScreen);


        //Start it once inside of the TitleScreen Sfx
        PlayAttractMode.start();
        PlayTitleScreen.start();
    }



    //Determines which music is called when the scene change occurs
    void MusicUpdate(Scene junk, Scene switchedScene)
    {
        // Set to true when the target track already reports PLAYING; start is then skipped, so the
        // track carries on instead of being started again.
        bool hitOrMiss = false;

        switch (switchedScene.name)
        {
            // The title scene clears level, post-lobby and player-lobby music, keeps or starts the
            // title track, and then fades the attract track.
            case titleScene:
                

                CheckIfComingFromLevel();
                CheckIfComingFromPostLobby();

                CheckIfComingFromPlayerLobby();

                hitOrMiss = CheckIfComingFromOwnScene(PlayTitleScreen);
                
                if (!hitOrMiss)
                {
                    PlayTitleScreen.start();
                }
                // Runs after the title start, so the attract music stops only if the title
                // instance already reports PLAYING at this point.
                CheckInComingFromAttractMode();

                break;



            case playerLobbyArenaScene:
            case playerLobbyTutorialScene:


                CheckIfComingFromLevel();
                CheckIfComingFromPostLobby();

                // There is no own-scene check here: the player lobby track is started on every
                // entry into either lobby scene, and the title music fades out.
                PlayTitleScreen.stop(STOP_MODE.ALLOWFADEOUT);
                PlayPlayerLobby.start();

                break;


            // Unlike the title case, this leaves level music and the attract track alone.
            case gameModeSelectScene:

                CheckIfComingFromPostLobby();
                CheckIfComingFromPlayerLobby();

                hitOrMiss = CheckIfComingFromOwnScene(PlayTitleScreen);

                if (!hitOrMiss)
                {
                    PlayTitleScreen.start();
                }

                break;

            case postMatchLobbyInDevArena:

            case postMatchLobbyArcade:

            case postMatchLobbyInDevArcade:

            case postMatchLobbyInDevArenaAM:

            case postMatchLobbyInDevArcadeAM:

                // Only level music is stopped on the way into a post-match lobby; player-lobby
                // music is not.
                CheckIfComingFromLevel();

                PlayPostLobby.start();

                break;


            // Pirate Ship and Bear House start their track without the own-scene check that Ruin,
            // Sky Fall and Arrow Forge use.
            case pirateShipScene:


                CheckIfComingFromPostLobby();
                CheckIfComingFromPlayerLobby();

                PlayPirateShip.start();

                break;

            case bearHouseScene:

                CheckIfComingFromPostLobby();
                CheckIfComingFromPlayerLobby();

                PlayBearHouse.start();

                break;

            case ruinScene:

                CheckIfComingFromPostLobby();
                CheckIfComingFromPlayerLobby();
                hitOrMiss = CheckIfComingFromOwnScene(PlayRuin);

                //Checks the whole CheckIf... statement
                if (!hitOrMiss)
                {
                    PlayRuin.start();
                }

                break;


            case skyFallScene:

                CheckIfComingFromPostLobby();
                CheckIfComingFromPlayerLobby();

                hitOrMiss = CheckIfComingFromOwnScene(PlaySkyFall);

                if (!hitOrMiss)
                {
                    PlaySkyFall.start();
                }

                break;

            case arrowForgeScene:

                CheckIfComingFromPostLobby();
                CheckIfComingFromPlayerLobby();

                hitOrMiss = CheckIfComingFromOwnScene(PlayArrowForge);

                //Checks the whole CheckIf... statement
                if (!hitOrMiss)
                {
                    PlayArrowForge.start();
                }

                break;



            case attractModeAM:

                CheckIfComingFromPostLobby();
                CheckIfComingFromPlayerLobby();
                CheckIfComingFromLevel();

                hitOrMiss = CheckIfComingFromOwnScene(PlayAttractMode);

                if (!hitOrMiss)
                {
                    PlayAttractMode.start();
                }

                break;

            // The map lobby only fades level music and starts nothing, so a lobby track that is
            // still playing carries on.
            case mapLobbyScene:


                CheckIfComingFromLevel();


                break;

            // Scenes not listed here leave all music as it is.
            default:

                break;
        }
    }


    //Used to stop all of the level music
    void CheckIfComingFromLevel()
    {
        
        // Stops at most one level track per call: the first one found PLAYING in the order Sky
        // Fall, Ruin, Arrow Forge, Bear House, Pirate Ship. If Ruin and Bear House were both
        // playing, only Ruin fades and Bear House keeps going.
        bool hitOrMiss = false;

        PlaySkyFall.getPlaybackState(out state);

        if(state == PLAYBACK_STATE.PLAYING && hitOrMiss == false)
        {
            // ALLOWFADEOUT lets the event fade out instead of cutting off; the event reports
            // STOPPING until the fade is done.
            PlaySkyFall.stop(STOP_MODE.ALLOWFADEOUT);
            hitOrMiss = true;
        }


        PlayRuin.getPlaybackState(out state);

        if(state == PLAYBACK_STATE.PLAYING && hitOrMiss == false)
        {
            PlayRuin.stop(STOP_MODE.ALLOWFADEOUT);
            hitOrMiss = true;
        }   


        PlayArrowForge.getPlaybackState(out state);
        
        if(state == PLAYBACK_STATE.PLAYING && hitOrMiss == false)
        {
            PlayArrowForge.stop(STOP_MODE.ALLOWFADEOUT);
            hitOrMiss = true;
        }

        PlayBearHouse.getPlaybackState(out state);

        if(state == PLAYBACK_STATE.PLAYING && hitOrMiss == false)
        {
            PlayBearHouse.stop(STOP_MODE.ALLOWFADEOUT);
            hitOrMiss = true;
        }

        PlayPirateShip.getPlaybackState(out state);

        if(state == PLAYBACK_STATE.PLAYING && hitOrMiss == false)
        {
            PlayPirateShip.stop(STOP_MODE.ALLOWFADEOUT);
            hitOrMiss = true;
        }
    }


    //Used to stop the PostLobby Music
    void CheckIfComingFromPostLobby()
    {
        PlayPostLobby.getPlaybackState(out state);

        if(state == PLAYBACK_STATE.PLAYING)
        {
            PlayPostLobby.stop(STOP_MODE.ALLOWFADEOUT);
        }
    }


    //Used to stop the PlayerLobby Music
    void CheckIfComingFromPlayerLobby()
    {
        PlayPlayerLobby.getPlaybackState(out state);

        if(state == PLAYBACK_STATE.PLAYING)
        {
            PlayPlayerLobby.stop(STOP_MODE.ALLOWFADEOUT);
        }
    }



    //Checks if the Incoming Music is the same as the Last One -> Players don't want to hear the music start over
    bool CheckIfComingFromOwnScene(EventInstance sceneCheck)
    {
        // Only PLAYING counts. A track still fading after an ALLOWFADEOUT stop reports STOPPING,
        // so this returns false and the caller starts the track again.
        bool hitOrMiss;

        sceneCheck.getPlaybackState(out state);

        if(state == PLAYBACK_STATE.PLAYING)
        {
            hitOrMiss = true;
            return hitOrMiss;
        }

        else
        {
            return false;
        }
    }



    //Used to stop the AttactMode Music
    void CheckInComingFromAttractMode()
    {
        // Checks the title instance, not the attract one: the attract music fades only once the
        // title music reports PLAYING.
        PlayTitleScreen.getPlaybackState(out state);

        if(state == PLAYBACK_STATE.PLAYING)
        {
            PlayAttractMode.stop(STOP_MODE.ALLOWFADEOUT);
        }
    }
}
