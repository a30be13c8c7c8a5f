/*
 * Holds settings and state for an attract sequence: a time range, a 213-second movie clock with
 * two highscore drop-in times, UI references and two FMOD audio instances. No methods act on them
 * here.
 */
using UnityEngine;

public class AttractModeManager : ChronosEffectedBehaviour {
    bool isFinished;
    public float minTime;
    public float maxTime;

    float movieTime = 0;
    float movieLength = 213; // length of movie in seconds ( 3:33 )
    float[] timesToTriggerHighscoreDropdown = new float[2] { 93f, 207f }; //1:33, 3:27

    public HighScoreManager highscorePanel;
    public AnimatedMovementDropIn highscoreDropIn;

    public UI_Text_ArcadeModeMapAndPlayers mapAndPlayersDisplay;

    Vector3 highscoreStartPos;
    float timeToPlay = 0;
    public string[] levelNames;

    FMOD.Studio.EventInstance attractCallout;
    FMOD.Studio.EventInstance attractVideoAudio;
}
