/*
 * Plays commentator callouts and other FMOD events for wins, multikills, deflections, power-ups
 * and waves. Most requests go through PlayCommentator, which keeps one static current dialogue and
 * drops any new request while that dialogue is still playing. PlayCommentatorAlways instead fades
 * out the commentator bus and plays regardless. Awake creates the tutorial instance and fetches
 * the bus that the stop methods use. Per-player flags, cleared by a coroutine, rate-limit
 * deflection callouts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioCalloutManager : MonoBehaviour{
	public static AudioCalloutManager instance;

	private int maxPlayerCount = 4;
	private bool[] playerDeflected = new bool[4];

	private static FMOD.Studio.EventInstance currentCommentatorDialogue;
	FMOD.Studio.EventInstance tutorialInstructions;

	private void Awake(){
		// Only the first instance becomes the shared one. Later instances still run the rest of
		// Awake and create their own tutorial instance.
		if (instance == null) {
			instance = this;
		}

		tutorialInstructions = FMODUnity.RuntimeManager.CreateInstance ("event:/Commentator/Tutorial/Tutorial 15s");
		commentatorBus = FMODUnity.RuntimeManager.GetBus ("bus:/Commentator");
	}
	FMOD.Studio.Bus commentatorBus;

	IEnumerator setTimeUntilDeflect;
	public void PlaySystemCalloutSound (CalloutType calloutType){
		switch (calloutType) {
		case CalloutType.TimeUp: break;
		case CalloutType.YouWin:
			PlayCommentator ("event:/Commentator/Post Match Results/Arcade You Win");
			break;
		case CalloutType.YouLose: 
			PlayCommentator ("event:/Commentator/Post Match Results/Arcade You Lose");
			break;
		case CalloutType.WaveCleared: 
			PlayCommentator ("event:/Commentator/Wave Management/Wave Complete");
			break;
		case CalloutType.ExtraLife: 
			PlayCommentator ("event:/Commentator/Arcade Power Ups/Arcade - Extra Life");
			break;
		case CalloutType.Tickets: 
			PlayCommentator ("event:/Commentator/Arcade Power Ups/Arcade - Ticket Bonus");
			break;
		}
	}
		
	/// <summary>
	/// Event paths ending in a slash get the player number appended, so DoubleKill for player 2
	/// creates "event:/Commentator/Multikill/Double Kill/2". LastLife appends playerNumber-1
	/// instead.
	/// </summary>
	public void PlayPlayerCalloutSound (CalloutType calloutType, int playerNumber){
		switch (calloutType) {
		case CalloutType.HasJoined:
			PlayCommentator ("event:/UI/Coin Acknowledged");
			break;
		case CalloutType.DoubleKill: 
			PlayCommentator ("event:/Commentator/Multikill/Double Kill/", playerNumber);
			break;
		case CalloutType.TripleKill: 
			PlayCommentator ("event:/Commentator/Multikill/Triple Kill/", playerNumber);
			break;
		case CalloutType.Deflection:
			// The deflect sound effect plays whenever the flag is clear, even if CanPlay then
			// drops the commentator line. The flag and coroutine block a repeat for the next 0.5
			// seconds.
			if(!HasPlayerDeflectedRecently(playerNumber)){
				FMODUnity.RuntimeManager.PlayOneShot("event:/Player/Deflect_Arrow");
				PlayCommentator ("event:/Commentator/Deflection/", playerNumber); 
				playerDeflected[playerNumber] = true;
				setTimeUntilDeflect = SetTimeUntilPlayerDeflect(playerNumber, 0.5f);
				StartCoroutine(setTimeUntilDeflect); }
			break;
		case CalloutType.LastLife:
			PlayCommentator ("event:/Commentator/Arcade Last Life/", playerNumber-1);
			break;
		}
	}
	/// <summary>
	/// Matches on the enum's name as a string; a value whose name is none of these six plays
	/// nothing.
	/// </summary>
	public void PlayArenaPowerUpSound(PowerUpType powerUp, int playerNumber) {
		if(powerUp.ToString() == "Rocket") {
			PlayCommentator ("event:/Commentator/Arena Power Ups/Rockets/", playerNumber);
		}
		if(powerUp.ToString() == "Scatter") {
			PlayCommentator ("event:/Commentator/Arena Power Ups/Scatter Shot/", playerNumber);
		}
		if(powerUp.ToString() == "Tesla") {
			PlayCommentator ("event:/Commentator/Arena Power Ups/Tesla/", playerNumber);
		}
		if(powerUp.ToString() == "Fire") {
			PlayCommentator ("event:/Commentator/Arena Power Ups/Fire Arrow/", playerNumber);
		}
		if(powerUp.ToString() == "Armor") {
			PlayCommentator ("event:/Commentator/Arena Power Ups/Armour/", playerNumber);
		}
		if(powerUp.ToString() == "BearTrap") {
			PlayCommentator ("event:/Commentator/Arena Power Ups/Bear Trap/", playerNumber);
		}
	}

	/// <summary>
	/// Only 0, 2, 3 and 4 have callouts; any other number, including 1, plays nothing.
	/// </summary>
	public void PlayArcadePowerUpSound(int number) {
		switch (number) {
		case 0:
			PlayCommentator ("event:/Commentator/Arcade Power Ups/Arcade - Bear Traps");
			break;
		case 2:
			PlayCommentator ("event:/Commentator/Arcade Power Ups/Arcade - Rockets");
			break;
		case 3:
			PlayCommentator ("event:/Commentator/Arcade Power Ups/Arcade - Scatter Shot");
			break;
		case 4:
			PlayCommentator ("event:/Commentator/Arcade Power Ups/Arcade - Tesla Coils");
			break;
		}
	}

	public void PlayTutorialInstructions() {
		tutorialInstructions.start ();
	}
		
	/// <summary>
	/// Bypasses CanPlay. The one-shot is not stored as the current dialogue.
	/// </summary>
	public void PlayCommentatorAlways (string soundEvent){
		commentatorBus.stopAllEvents (FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
		FMODUnity.RuntimeManager.PlayOneShot(soundEvent);
	}
	public void PlayCommentatorAlways (string soundEvent, int playerNumber){
		commentatorBus.stopAllEvents (FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
		FMODUnity.RuntimeManager.PlayOneShot(soundEvent + playerNumber);
	}
	
	/// <summary>
	/// The previous instance is released before its reference is replaced, and then the new event
	/// is created and started. Nothing happens while the current dialogue is still playing.
	/// </summary>
	public void PlayCommentator (string soundEvent, int playerNumber){
		if (CanPlay ()) { 
			if (currentCommentatorDialogue != null) {
				currentCommentatorDialogue.release ();
			}
			currentCommentatorDialogue = FMODUnity.RuntimeManager.CreateInstance (soundEvent + playerNumber);
			currentCommentatorDialogue.start (); }
	}
	public void PlayCommentator (string soundEvent){
		if (CanPlay()) {
			if (currentCommentatorDialogue != null) {
				currentCommentatorDialogue.release ();
			}
			currentCommentatorDialogue = FMODUnity.RuntimeManager.CreateInstance (soundEvent);
			currentCommentatorDialogue.start (); }
	}

	/// <summary>
	/// True when no dialogue exists yet or the current one is in any state other than PLAYING, such
	/// as stopped or starting.
	/// </summary>
	private static bool CanPlay (){
		FMOD.Studio.PLAYBACK_STATE state = new FMOD.Studio.PLAYBACK_STATE();
		if (currentCommentatorDialogue != null) {
			currentCommentatorDialogue.getPlaybackState (out state);
			if (state == FMOD.Studio.PLAYBACK_STATE.PLAYING) {
				return false;
			}
		}
		return true;
	}

	public void PlayArenaImpatientSound(){
		PlayCommentator ("event:/Commentator/Excitement/Arena Impatient");
	}

	/// <summary>
	/// With totalWaves 5, wave 1 gives Start of Game, waves 2 to 4 give Wave Incoming and wave 5
	/// gives Final Wave. Wave 1 takes the first branch even when it is also the last wave.
	/// </summary>
	public void PlayWaveIncoming(int waveNumber) {
		if (waveNumber == 1) {
			PlayCommentator ("event:/Commentator/Wave Management/Start of Game"); }
		else if (waveNumber != ArcadeScoreKeeper.totalWaves) {
			PlayCommentator ("event:/Commentator/Wave Management/Wave Incoming"); }
		else if (waveNumber == ArcadeScoreKeeper.totalWaves) {
			PlayCommentator ("event:/Commentator/Wave Management/Final Wave"); }
	}

	private bool HasPlayerDeflectedRecently(int playerNum) {
		if (playerDeflected[playerNum] == true) {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Waits once for waitTime, then clears the flag, which ends the loop, so the cooldown lasts
	/// that one wait.
	/// </summary>
	IEnumerator SetTimeUntilPlayerDeflect(int playerNumber, float waitTime){
		while (playerDeflected[playerNumber] == true) {
			yield return new WaitForSeconds(waitTime);
			playerDeflected[playerNumber] = false;
		}
	}

	public void TurnOffTutorialInstructions() {
		commentatorBus.stopAllEvents (FMOD.Studio.STOP_MODE.IMMEDIATE);
		tutorialInstructions.stop (FMOD.Studio.STOP_MODE.IMMEDIATE);
	}

	/// <summary>
	/// Stops the commentator bus and the tutorial at once, without fade. The tutorial instance
	/// itself is released only in OnDestroy.
	/// </summary>
	private void OnDisable(){
		if (tutorialInstructions != null) {
			commentatorBus.stopAllEvents (FMOD.Studio.STOP_MODE.IMMEDIATE);
			tutorialInstructions.stop (FMOD.Studio.STOP_MODE.IMMEDIATE);
		}
	}

	private void OnDestroy(){
		if (tutorialInstructions != null) {
			tutorialInstructions.release ();
		}
	}
}
