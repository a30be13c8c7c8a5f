/*
 * Plays one music event per scene, switches songs when the active scene changes, and raises the
 * current song's Score or Wave parameter for adaptive music. Awake hooks MusicUpdate onto
 * SceneManager.activeSceneChanged. Start creates one FMOD event instance per song and starts the
 * title music. MusicUpdate then stops whatever must not carry over and starts the new scene's
 * song, recording it in currentPlayingSong. The two Update methods look up a parameter on that
 * song and start a coroutine that steps it upward each frame, and OnDestroy releases the lobby and
 * level instances.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using FMOD.Studio;
using FMODUnity;

//===================================================
// Control all of the levels and their adaptive music
//===================================================
public class AudioConsoleMusic : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance's Awake; later instances leave it unchanged but still subscribe to
	/// scene changes.
	/// </summary>
	public static AudioConsoleMusic instance;

	#region Vars and Consts

	//FMOD Parameter Cache
	FMOD.Studio.ParameterInstance score, wave;

	//FMOD Event Parameter
	EventInstance currentPlayingSong;

	//Const Scene Names
	const string titleScene = "TitleScreen";
	const string mainMenuScene = "MainMenu";
	const string playerLobbyDefault = "PlayerLobby";
	const string playerLobbyConsole = "PlayerLobby-Console";
	const string playerLobbyArcadeScene = "PlayerLobbyArcade";
	const string playerLobbyTutorialScene = "PlayerLobby-Tutorial";
	const string postMatchLobbyArcade = "PostMatchLobbyArcade";
	const string postMatchLobbyInDevArena = "PostMatchLobby-inDev-Arena";
	const string postMatchLobbyInDevArcade = "PostMatchLobby-inDev-Arcade";
	const string postMatchLobbyInDevArenaAM = "PostMatchLobby-inDev-Arena-AM";
	const string postMatchLobbyInDevArcadeAM = "PostMatchLobby-inDev-Arcade-AM";
	const string mapLobbyScene = "MapLobby";
	const string gameModeSelectScene = "GameModeSelect";
	const string bearHouseScene = "BearHouse";
	const string pirateShipScene = "PirateShip";
	const string forgeArcadeScene = "FactoryMap";
	const string rooftopsScene = "SkyMap";
	const string ruinScene = "RuinMap";
	const string arrowForgeScene = "ArrowForge";
	const string restaurantScene = "Restaurant";
	const string cliffsideScene = "CliffsideMap";
	const string summitScene = "Summit";
	const string beachScene = "Beach";

	// Stop or start the current audio sting
	private EventInstance PlayTitleScreen;
	private EventInstance PlayMainMenuScreen;
	private EventInstance PlayPlayerLobby;
	private EventInstance PlayPostLobby;

	private EventInstance PlayBearHouse;
	private EventInstance PlayPirateShip;
	private EventInstance PlaySkyFall;
	private EventInstance PlayRuin;
	private EventInstance PlayArrowForge;
	private EventInstance PlayRestaurant;
	private EventInstance PlayCliffside;
	private EventInstance PlaySummit;
	private EventInstance PlayBeach;
	private EventInstance PlayFactory;
	/// <summary>
	/// Shared scratch for getPlaybackState in every check method; it holds only the state of the
	/// last event queried.
	/// </summary>
	private PLAYBACK_STATE state;

	// For transitioning some parameters like score and wave
	private IEnumerator fadeCoroutine;
	private float fadeValue;
	public float timeToFade;

	// Level Music Getters

	private string titleScreen = "event:/Music/AH - Title Screen A";
	private string mainScreen = "event:/Music/AH - Title Screen A";
	private string playerLobbyScreen = "event:/Music/AH - Title Screen - Player Lobby";
	private string postLobbyScreen = "event:/Music/AH - Post-Match Lobby";
	private string gameModeSelectScreen = "event:/Music/AH - Title Screen - Player Lobby";
	private string skyFallLevel = "event:/Music/Arena Layers/Rooftops";
	private string ruinLevel = "event:/Music/Arena Layers/Ruins";
	private string bearHouseLevel = "event:/Music/Arcade Layers/Bear House";
	private string arrowForgeLevel = "event:/Music/Arena Layers/Arrow Forge";
	private string restaurantLevel = "event:/Music/Arena Layers/Big Pollo";
	private string beachLevel = "event:/Music/Arena Layers/Beach";
	private string pirateShipLevel = "event:/Music/Arcade Layers/Pirate Ship";
	private string cliffsideLevel = "event:/Music/Arena Layers/Cliffside";
	private string summitLevel = "event:/Music/Arena Layers/Summit";
	private string factoryLevel = "event:/Music/Arcade Layers/Factory";
	#endregion

	#region Start Screens Playing Music
	// Initialization and Main Menu Screens
	private void Awake()
	{
		#region Listeners
		
		if (instance == null)
		{
			instance = this;
		}

		// activeSceneChanged passes the previous and the new scene; MusicUpdate uses only the new
		// one.
		SceneManager.activeSceneChanged += MusicUpdate;

		#endregion
	}

	/// <summary>
	/// The title song starts here without being stored in currentPlayingSong, so the parameter
	/// lookups have no song to read until a scene change.
	/// </summary>
	void Start()
	{
		#region Main Menus

		PlayTitleScreen = RuntimeManager.CreateInstance(titleScreen);
		PlayPlayerLobby = RuntimeManager.CreateInstance(playerLobbyScreen);

		#endregion


		#region Arcade

		PlayBearHouse = RuntimeManager.CreateInstance(bearHouseLevel);
		PlayPirateShip = RuntimeManager.CreateInstance(pirateShipLevel);
		// Post Lobby
		PlayPostLobby = RuntimeManager.CreateInstance(postLobbyScreen);

		#endregion Arcade

		#region Arena

		PlaySkyFall = RuntimeManager.CreateInstance(skyFallLevel);
		PlayRuin = RuntimeManager.CreateInstance(ruinLevel);
		PlayArrowForge = RuntimeManager.CreateInstance(arrowForgeLevel);
		PlayRestaurant = RuntimeManager.CreateInstance(restaurantLevel);
		PlayCliffside = RuntimeManager.CreateInstance(cliffsideLevel);
		PlaySummit = RuntimeManager.CreateInstance(summitLevel);
		PlayBeach = RuntimeManager.CreateInstance(beachLevel);

		PlayFactory = RuntimeManager.CreateInstance(factoryLevel);
		#endregion Arena

		// Starting Music
		PlayTitleScreen.start();
	}
	/// <summary>
	/// Menu and arena cases first ask CheckIfComingFromOwnScene, so a song already playing keeps
	/// going instead of restarting, e.g. going from title to main menu, or reloading the same
	/// arena. Lobby, post-match and arcade cases start their song without that check.
	/// </summary>
	void MusicUpdate(Scene junk, Scene switchedScene)
	{ 

		// False means the scene's song was not already playing and must be started.
		var levelPlaying = false;

		// Matches Scene.name exactly against the constants; a scene whose name matches no case
		// leaves the music unchanged.
		switch (switchedScene.name)
		{		

			// Main Menus
			case titleScene:
			case mainMenuScene:
				// Stops level, post-match and player-lobby music, then keeps the title song if it
				// is still running.
				CheckIfComingFromLevel();
				CheckIfComingFromPostLobby();
				CheckIfComingFromPlayerLobby();
				levelPlaying = CheckIfComingFromOwnScene(PlayTitleScreen);
				if (!levelPlaying)
                {
					PlayTitleScreen.start();
					currentPlayingSong = PlayTitleScreen;
				}
				break;


			#region Lobby Scenes

			// Player Lobby Scene
			case playerLobbyArcadeScene:
			case playerLobbyConsole:
			case playerLobbyTutorialScene:
			case playerLobbyDefault:
				CheckIfComingFromLevel();
				CheckIfComingFromPostLobby();

				// The title song is stopped outright here, so moving from a menu to a lobby always
				// swaps songs.
				PlayTitleScreen.stop(0);
				PlayPlayerLobby.start();
				currentPlayingSong = PlayPlayerLobby;

				break;

			// Game Mode Selection Scene
			case gameModeSelectScene:
				// Plays the title song, continuing it if already running; level music is not
				// stopped in this case.
				CheckIfComingFromPostLobby();
				CheckIfComingFromPlayerLobby();

				levelPlaying = CheckIfComingFromOwnScene(PlayTitleScreen);
				if (!levelPlaying)
				{
					PlayTitleScreen.start();
					currentPlayingSong = PlayTitleScreen;
				}
				break;


			// Post Match Screen
			case postMatchLobbyInDevArena:
			case postMatchLobbyArcade:
			case postMatchLobbyInDevArcade:
			case postMatchLobbyInDevArenaAM:
			case postMatchLobbyInDevArcadeAM:
				// Only level music is stopped before the post-match song starts.
				CheckIfComingFromLevel();
                PlayPostLobby.start();
				currentPlayingSong = PlayPostLobby;
				break;
			#endregion Lobby Scenes

			#region Arcade

			case pirateShipScene:
				// Arcade levels stop only the two lobby songs before starting their own.
				CheckIfComingFromPostLobby();
				CheckIfComingFromPlayerLobby();

				PlayPirateShip.start();
				currentPlayingSong = PlayPirateShip;
				break;

			case bearHouseScene:
				CheckIfComingFromPostLobby();
				CheckIfComingFromPlayerLobby();

				PlayBearHouse.start();
				currentPlayingSong = PlayBearHouse;
				break;

			case forgeArcadeScene:
				CheckIfComingFromPostLobby();
				CheckIfComingFromPlayerLobby();

				PlayFactory.start();
				currentPlayingSong = PlayFactory;
				break;
			#endregion Arcade

			#region Arena
			case ruinScene:
				// Every arena case follows one pattern: stop both lobby songs, then start the
				// level song unless it is already playing.
				CheckIfComingFromPostLobby();
			CheckIfComingFromPlayerLobby();
			levelPlaying = CheckIfComingFromOwnScene(PlayRuin);
				if (!levelPlaying)
				{
					PlayRuin.start();
					currentPlayingSong = PlayRuin;
				}

				break;

			case rooftopsScene:
				CheckIfComingFromPostLobby();
				CheckIfComingFromPlayerLobby();
				levelPlaying = CheckIfComingFromOwnScene(PlaySkyFall);
				if (!levelPlaying)
				{ 
					PlaySkyFall.start();
					currentPlayingSong = PlaySkyFall;
				}

				break;

			case arrowForgeScene:
				CheckIfComingFromPostLobby();
				CheckIfComingFromPlayerLobby();
				levelPlaying = CheckIfComingFromOwnScene(PlayArrowForge);
				if (!levelPlaying)
				{
					PlayArrowForge.start();
					currentPlayingSong = PlayArrowForge;
				}

				break;

			case restaurantScene:
				CheckIfComingFromPostLobby();
				CheckIfComingFromPlayerLobby();
				levelPlaying = CheckIfComingFromOwnScene(PlayRestaurant);
				if (!levelPlaying)
				{
					PlayRestaurant.start();
					currentPlayingSong = PlayRestaurant;
				}

				break;

			case cliffsideScene:
				CheckIfComingFromPostLobby();
				CheckIfComingFromPlayerLobby();
				levelPlaying = CheckIfComingFromOwnScene(PlayCliffside);
				if (!levelPlaying)
				{
					PlayCliffside.start();
					currentPlayingSong = PlayCliffside;
				}

				break;

			case summitScene:
				CheckIfComingFromPostLobby();
				CheckIfComingFromPlayerLobby();
				levelPlaying = CheckIfComingFromOwnScene(PlaySummit);
				if (!levelPlaying)
				{
					PlaySummit.start();
					currentPlayingSong = PlaySummit;
				}

				break;

			case beachScene:
				CheckIfComingFromPostLobby();
				CheckIfComingFromPlayerLobby();
				levelPlaying = CheckIfComingFromOwnScene(PlayBeach);
				if (!levelPlaying)
				{
					PlayBeach.start();
					currentPlayingSong = PlayBeach;
				}

				break;

			#endregion Arena


			// Stops level music and starts nothing, so any lobby or title song still running
			// carries on.
			case mapLobbyScene:
				CheckIfComingFromLevel();
				break;
		}
	}

	#endregion Start Screens Playing Music

	#region Stopping Music

	/// <summary>
	/// Checks the level songs in a fixed order and stops at most one: the first found PLAYING. Once
	/// traversedLevel is true the later checks are skipped. The title song is not in this list.
	/// </summary>
	private void CheckIfComingFromLevel()
	{
		var traversedLevel = false;
		PlaySkyFall.getPlaybackState(out state);
        if (state == PLAYBACK_STATE.PLAYING && traversedLevel == false)
        {
			// Passing 0 selects STOP_MODE.ALLOWFADEOUT, so the event plays its authored fade-out
			// rather than cutting off.
			PlaySkyFall.stop(0);
			traversedLevel = true;
        }

		PlayRuin.getPlaybackState(out state);
		if (state == PLAYBACK_STATE.PLAYING && traversedLevel == false)
		{
			PlayRuin.stop(0);
			traversedLevel = true;
		}

		PlayArrowForge.getPlaybackState(out state);
		if (state == PLAYBACK_STATE.PLAYING && traversedLevel == false)
		{
			PlayArrowForge.stop(0);
			traversedLevel = true;
		}

		PlayBearHouse.getPlaybackState(out state);
		if (state == PLAYBACK_STATE.PLAYING && traversedLevel == false)
		{
			PlayBearHouse.stop(0);
			traversedLevel = true;
		}

		PlayPirateShip.getPlaybackState(out state);
		if (state == PLAYBACK_STATE.PLAYING && traversedLevel == false)
		{
			PlayPirateShip.stop(0);
			traversedLevel = true;
		}

		PlayRestaurant.getPlaybackState(out state);
		if (state == PLAYBACK_STATE.PLAYING && traversedLevel == false)
		{
			PlayRestaurant.stop(0);
			traversedLevel = true;
		}

		PlayCliffside.getPlaybackState(out state);
		if (state == PLAYBACK_STATE.PLAYING && traversedLevel == false)
		{
			PlayCliffside.stop(0);
			traversedLevel = true;
		}

		PlaySummit.getPlaybackState(out state);
		if (state == PLAYBACK_STATE.PLAYING && traversedLevel == false)
		{
			PlaySummit.stop(0);
			traversedLevel = true;
		}

		PlayBeach.getPlaybackState(out state);
		if (state == PLAYBACK_STATE.PLAYING && traversedLevel == false)
		{
			PlayBeach.stop(0);
			traversedLevel = true;
		}

		PlayFactory.getPlaybackState(out state);
		if (state == PLAYBACK_STATE.PLAYING && traversedLevel == false)
		{
			PlayFactory.stop(0);
			traversedLevel = true;
		}


	}

	private void CheckIfComingFromPostLobby()
	{
		// Stops the post-match song only when it is PLAYING; otherwise it does nothing.
		PlayPostLobby.getPlaybackState(out state);
		if (state == PLAYBACK_STATE.PLAYING)
		{
			PlayPostLobby.stop(0);
		}
	}

	private void CheckIfComingFromPlayerLobby()
    {
		PlayPlayerLobby.getPlaybackState(out state);
		if (state == PLAYBACK_STATE.PLAYING)
        {
			PlayPlayerLobby.stop(0);
        }
    }

	/// <summary>
	/// Returns true only for PLAYING. STARTING, STOPPING and other states count as not playing, so
	/// a song in the middle of its fade-out gets started again.
	/// </summary>
	private bool CheckIfComingFromOwnScene(EventInstance sceneCheck)
    {
		sceneCheck.getPlaybackState(out state);
		if (state == PLAYBACK_STATE.PLAYING)
        {
			return true;
		}
		return false;
	}


	#endregion Stopping Music

	/// <summary>
	/// Target is the best score over the points needed to win; e.g. a best score of 3 with 10
	/// required gives 0.3. If the current song has no Score parameter, it logs and returns without
	/// fading.
	/// </summary>
	public void UpdateFmodScoreValueArena(float totalPointsRequiredToWin)
    {

		int bestScore = StatsManager.GetBestScore();

		// An int divided by a float gives a float, so the fraction is kept; a total of 0 yields
		// infinity, or NaN when the score is also 0.
		float fadeValue = bestScore / totalPointsRequiredToWin;

        if (currentPlayingSong.getParameter("Score", out score) != FMOD.RESULT.OK)
        {
			Scene currentScene = SceneManager.GetActiveScene();

			Debug.LogError("Rowan: 'score' parameter not found on " + currentScene.name + " FMOD event instance. You need to add the score attribute for adaptive music to work.");
			return;
        }
		fadeCoroutine = FadeAudioToScoreLevel(fadeValue, timeToFade);
		StartCoroutine(fadeCoroutine);
    }


	/// <summary>
	/// Target is the wave fraction; e.g. wave 2 of 5 gives 0.4. It returns early, with a log, when
	/// the current song has no Wave parameter.
	/// </summary>
	public void UpdateFmodWaveValueArcade(float currentWave, float totalWaves)
    {
		float fadeValue = currentWave / totalWaves;

		if (currentPlayingSong.getParameter("Wave", out wave) != FMOD.RESULT.OK)
		{
			Scene currentScene = SceneManager.GetActiveScene();

			Debug.LogError("Rowan: 'wave' parameter not found on " + currentScene.name + " FMOD event instance. You need to add the wave attribute for adaptive music to work.");
			return;
		}
		fadeCoroutine = FadeAudioToWaveLevel(fadeValue, timeToFade);
		StartCoroutine(fadeCoroutine);
	}


	/// <summary>
	/// Starts from the parameter's current value and adds fixedDeltaTime/200 once per rendered
	/// frame until it reaches the target. With a 0.02 s fixed step that is 0.0001 per frame, so 0
	/// to 0.4 takes 4000 frames. It only raises the value; a target at or below the current value
	/// ends at once. The last step can overshoot by up to one increment.
	/// </summary>
	IEnumerator FadeAudioToWaveLevel(float fadeValue, float time)
    {
		float tempVal;
		wave.getValue(out tempVal);

        while (fadeValue > tempVal)
        {
			tempVal += Time.fixedDeltaTime / 200;
			wave.setValue(tempVal);
			yield return null;
		}
		yield break;
	}


	/// <summary>
	/// Same as the wave fade but steps fixedDeltaTime/100; at 0.02 s that is 0.0002 per frame, so 0
	/// to 0.3 takes 1500 frames.
	/// </summary>
	IEnumerator FadeAudioToScoreLevel(float fadeValue, float time)
	{
		float tempVal;
		score.getValue(out tempVal);

		while (fadeValue > tempVal)
		{
			tempVal += Time.fixedDeltaTime / 100;
			score.setValue(tempVal);
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// release lets FMOD destroy each instance once it has stopped.
	/// </summary>
	void OnDestroy()
	{
		PlayPlayerLobby.release();
		PlayPostLobby.release();
		PlayBearHouse.release();
		PlayPirateShip.release();
		PlayFactory.release();
		PlaySkyFall.release();
		PlayRuin.release();
		PlayArrowForge.release();
		PlayRestaurant.release();
		PlayCliffside.release();
		PlaySummit.release();
		PlayBeach.release();
	}
}
