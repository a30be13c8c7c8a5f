/*
 * Keeps a nine-entry high score table for each level and player count. HighScoreData orders
 * entries from first place at index 0 down to last place at index 8, fills in defaults when no
 * saved data exists, and inserts a new score by shifting lower entries down. HighScoreManager
 * loads the table from PersistantData under a level-and-player-count key and answers whether a
 * score qualifies. It also inserts and saves qualifying scores and pushes the table to the
 * HighScoreDisplay text fields. LoadPreviousScores or LoadScoresAndUpdateText must run before its
 * score methods are used.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[System.Serializable]
public class HighScoreData
{
    /// <summary>
    /// Insertion expects descending order from index 0 (first place) to index 8. Loaded arrays are
    /// taken as given.
    /// </summary>
    ScoreEntry[] scores;

    float lastPlaceDefaultScore = 100;
    float firstPlaceDefaultScore = 350;
    const int NUMBER_OF_SCORES_TO_SAVE = 9;

    public HighScoreData()
    {
        scores = new ScoreEntry[NUMBER_OF_SCORES_TO_SAVE];
        GenerateDefaultScores(lastPlaceDefaultScore, firstPlaceDefaultScore);
    }

    /// <summary>
    /// Mismatched lengths fall back to defaults. Otherwise up to nine pairs are copied in order;
    /// with fewer, the remaining entries keep a null name and a score of 0.
    /// </summary>
    public HighScoreData(float[] _scores, string[] _names)
    {
        if (_scores.Length != _names.Length)
        {
            scores = new ScoreEntry[NUMBER_OF_SCORES_TO_SAVE];
            GenerateDefaultScores(lastPlaceDefaultScore, firstPlaceDefaultScore);
            Debug.LogError("scores and names need to correspond");
        }
        else
        {
            scores = new ScoreEntry[NUMBER_OF_SCORES_TO_SAVE];
            for (int i = 0; i < _scores.Length; i++)
            {
                if (i < scores.Length)
                {
                    scores[i].score = _scores[i];
                    scores[i].name = _names[i];
                }
                else
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// place is 1-based, so place 1 reads index 0.
    /// </summary>
    public ScoreEntry GetScore(int place)
    {
        return scores[PlaceToIndex(place)];
    }

    public float[] GetScoreArray()
    {
        float[] returnval = new float[NUMBER_OF_SCORES_TO_SAVE];

        for (int i = 0; i < NUMBER_OF_SCORES_TO_SAVE; i++)
        {
            returnval[i] = scores[i].score;
        }

        return returnval;
    }

    public string[] GetNameArray()
    {
        string[] returnval = new string[NUMBER_OF_SCORES_TO_SAVE];

        for (int i = 0; i < NUMBER_OF_SCORES_TO_SAVE; i++)
        {
            returnval[i] = scores[i].name;
        }
        return returnval;
    }

    /// <summary>
    /// Compares against the last entry, so a score equal to last place still qualifies.
    /// </summary>
    public bool HasHighScore(float score)
    {
        if(GetScore(NUMBER_OF_SCORES_TO_SAVE).score > score)
        {
            return false;
        }
        return true;
    }

    public bool LoadScoreIntoHighscores(ScoreEntry scoreEntry)
    {
        return LoadScoreIntoHighscores(scoreEntry.name, scoreEntry.score);
    }

    /// <summary>
    /// Walks up from last place. Each slot the new score reaches or beats takes the new entry and
    /// pushes its old occupant one slot down, and the first higher slot stops the walk. With
    /// defaults 155.6, 127.8 and 100 in the bottom three slots, inserting 130 replaces III at 100,
    /// takes the 127.8 slot while moving HHH down, then stops at 155.6. In a tie, the new score is
    /// placed above the older equal one.
    /// </summary>
    public bool LoadScoreIntoHighscores(string name, float score)
    {
        if (HasHighScore(score))
        {
            for (int i = scores.Length - 1; i >= 0; i--)
            {
                ScoreEntry demotedScore = scores[i];
                if (score >= scores[i].score)
                {
                    scores[i].score = score;
                    scores[i].name = name;
                    // The bottom slot's old entry has nowhere to go and drops off the table.
                    if (i < scores.Length - 1)
                    {
                        scores[i + 1] = demotedScore;
                    }
                }
                else
                {
                    break;
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the internal array itself, so changes made through it alter the table.
    /// </summary>
    public ScoreEntry[] ToArray()
    {
        return scores;
    }

    int PlaceToIndex(int place)
    {
        place = Mathf.Clamp(place, 1, 10);
        place--;
        return place;
    }

    /// <summary>
    /// Spreads scores evenly upward from lastPlace. With 100 and 350, index 8 gets 100 and each
    /// slot above adds 250/9 ≈ 27.8, so index 0 gets about 322.2, not 350. Names follow the index,
    /// from AAA at index 0 to III at index 8.
    /// </summary>
    public void GenerateDefaultScores(float lastPlace, float firstPlace)
    {
        for (int i = 0; i < scores.Length; i++)
        {
            scores[scores.Length-(i+1)].score = lastPlace + i * ((firstPlace - lastPlace) / scores.Length);
            scores[scores.Length - (i + 1)].name = ((DefaultNames)(scores.Length - (i + 1))).ToString();
        }
    }

    public void CombineScoreData(HighScoreData newData)
    {
        for (int i = 0; i < scores.Length; i++)
        {
            // Each of newData's entries goes through the normal insertion, so only those that
            // qualify against the current table get in.
            LoadScoreIntoHighscores(newData.GetScore(i + 1).name, newData.GetScore(i + 1).score);
        }
    }

    enum DefaultNames
    {
        AAA,
        BBB,
        CCC,
        DDD,
        EEE,
        FFF,
        GGG,
        HHH,
        III,
        JJJ,
    }
}

[System.Serializable]
public struct HighScoreDisplay
{
    public DisplayElement[] displayElements;

    [System.Serializable]
    public struct DisplayElement
    {
        public Text name;
        public Text score;
    }

    /// <summary>
    /// Display elements beyond the table are ignored, and table entries beyond the elements are not
    /// shown. Scores are cast to int, so 322.2 shows as 322.
    /// </summary>
    public void UpdateDisplayElements(HighScoreData dataToDisplay)
    {
        ScoreEntry[] displayData = dataToDisplay.ToArray();
        for (int i = 0; i < displayData.Length; i++)
        {
            if(displayElements.Length > i)
            {
                if(displayElements[i].name != null && displayElements[i].score != null)
                {
                    displayElements[i].name.text = displayData[i].name;
                    displayElements[i].score.text = ((int)(displayData[i].score)).ToString();

                }
                else
                {
                    Debug.LogError("Display Element Text Reference Missing on Highscore Display");
                }
            }

        }
    }
}

[System.Serializable]
public struct ScoreEntry
{
    public string name;
    public float score;

    ScoreEntry(string _name, float _score)
    {
        name = _name;
        score = _score;
    }
}

public class HighScoreManager : MonoBehaviour {

    HighScoreData scores;

    public HighScoreDisplay displayText;

    private string levelName;
    private int numberOfPlayersPlaying;

    private void Save(ScoreEntry[] newScores)
    {
        float[] scoreArray = scores.GetScoreArray();
        string[] nameArray = scores.GetNameArray();
        // A save needs a known level and a player count of 1 to 4. Scores and names are stored
        // under the same key.
        if (levelName != null && numberOfPlayersPlaying > 0 && numberOfPlayersPlaying < 5 && scoreArray != null && nameArray != null)
        {
            PersistantData.GameData_StoreFloatArray(GetSaveDataIdentifier(levelName, numberOfPlayersPlaying), scoreArray);
            PersistantData.GameData_StoreStringArray(GetSaveDataIdentifier(levelName, numberOfPlayersPlaying), nameArray);
            PersistantData.SaveGameData(GameDataSaved);
        }
        else
        {
            Debug.LogError("Save Failed " + (levelName != null) + (numberOfPlayersPlaying) + (numberOfPlayersPlaying < 5) + (scoreArray != null) + (nameArray != null));
        }
    }

    private void GameDataSaved()
    {
    }

    /// <summary>
    /// When either array is missing, the defaults are used. The level and player count are recorded
    /// in both cases, so later saves use this key.
    /// </summary>
    public void LoadPreviousScores(string _levelName, int _numberOfPlayers)
    {
        float[] scores = null;
        string[] names = null;

        if (PersistantData.GameData_GetFloatArray(GetSaveDataIdentifier(_levelName, _numberOfPlayers), ref scores) && PersistantData.GameData_GetStringArray(GetSaveDataIdentifier(_levelName, _numberOfPlayers), ref names))
        {
            levelName = _levelName;
            numberOfPlayersPlaying = _numberOfPlayers;
            this.scores = new HighScoreData(scores, names);
        }
        else
        {
            levelName = _levelName;
            numberOfPlayersPlaying = _numberOfPlayers;
            this.scores = new HighScoreData();
        }
    }

    string GetSaveDataIdentifier(string _levelName, int _numberOfPlayers)
    {
        // For example, level "Arena" with 3 players gives "Arena_3".
        return _levelName + "_" + _numberOfPlayers;
    }

    public void LoadScoresAndUpdateText(String _levelName, int _numberOfPlayers)
    {
        if (_levelName != null && _numberOfPlayers > 0 && _numberOfPlayers < 5)
        {
            LoadPreviousScores(_levelName, _numberOfPlayers);
        }
        else
        {
            Debug.LogError("Load Failed " + (_levelName != null) + (_numberOfPlayers > 0) + (_numberOfPlayers < 5));
        }

        // Runs even when the arguments were rejected, and then shows whichever table was loaded
        // before.
        displayText.UpdateDisplayElements(scores);
    }

    public bool ScoreQualifiesAsHighscore(float purposedScore)
    {
        if(scores != null)
        {
            return scores.HasHighScore(purposedScore);
        }
        else
        {
            Debug.LogError("Need to Load Previous Score Before Performing Highscore Operations");
            return false;
        }
    }

    /// <summary>
    /// Only a qualifying score changes the table, refreshes the display and triggers a save.
    /// </summary>
    public bool UploadNewHighscore(string newName, float newScore)
    {
        if(scores != null)
        {
            bool high = scores.LoadScoreIntoHighscores(newName, newScore);
            if (high)
            {
                displayText.UpdateDisplayElements(scores);
                Save(scores.ToArray());
            }
            return high;
        }
        else
        {
            Debug.LogError("Need to Load Previous Score Before Performing Highscore Operations");
            return false;
        }
    }
}
