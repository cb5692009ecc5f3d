/*
 * Keeps the best five scores in a sorted list and stores them as a JSON array in PlayerPrefs. The
 * list is loaded in Awake. Each tested score is inserted, sorted, trimmed and saved, and the same
 * list fills the high score screen. The first use of Instance adds this component to a new
 * GameObject, so Awake runs and fills the list before the caller uses it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Handles saving/loading/comparing of highscores
/// </summary>
public class HighScoreManager : MonoBehaviour
{
    const int NUM_ENTRIES = 5;
    const string PREFS_KEY = "HighScores";

    static HighScoreManager instance;

    List<HighScoreData> highScores;

    #region Properties and Accessors

    public static HighScoreManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject gameObject = new GameObject("High Score Manager");
                instance = gameObject.AddComponent(typeof(HighScoreManager)) as HighScoreManager;
            }
            return instance;
        }	
    }

    #endregion

    #region Load, Save, Create and Cache

    // Called by Unity
    void Awake()
    {
        LoadHighScores();
    }

    public bool TestNewHighScore(int score)
    {
        // Zero and negative scores are never recorded or saved.
        if (score <= 0)
        {
            return false;
        }

        bool newHighScore = false;
        HighScoreData highScoreData = new HighScoreData(score);
        // When the table is full, the new score qualifies only if it sorts ahead of the last
        // entry. A tie with that entry loses, because the newer date sorts later.
        if (highScores.Count >= NUM_ENTRIES)
        {
            if (highScoreData.CompareTo(highScores[highScores.Count - 1]) < 0)
            {
                newHighScore = true;
            }
        }
        else
        {
            newHighScore = true;
        }

        // The score is added and saved even when it does not qualify. Sorting and trimming then
        // drop it again.
        highScores.Add(highScoreData);
        highScores.Sort();
        TrimHighScoresList();
        SaveHighScores();

        return newHighScore;
    }

    public void InitHighScoreScreen(HighScoreScreen screen)
    {
        StringBuilder scoreText = new StringBuilder();
        StringBuilder dateText = new StringBuilder();

        // When there are no scores, the message goes in the score column and the date column stays
        // empty.
        if (highScores.Count == 0)
        {
            scoreText.Append(Localization.String("NO_HIGH_SCORES"));
        }
        else
        {
            foreach (HighScoreData data in highScores)
            {
                scoreText.Append(data.ScoreString);
                scoreText.Append("\n");
                dateText.Append(data.DateString);
                dateText.Append("\n");
            }
        }

        screen.highScoreValueTextMesh.Text = scoreText.ToString();
        screen.highScoreDateTextMesh.Text = dateText.ToString();
    }

    void TrimHighScoresList()
    {
        if (highScores.Count > NUM_ENTRIES)
        {
            // After sorting, the first NUM_ENTRIES items are the best scores.
            highScores = highScores.GetRange(0, NUM_ENTRIES);
        }
    }

    void SaveHighScores()
    {
        ArrayList saveList = new ArrayList();

        for (int i = 0; i < NUM_ENTRIES && i < highScores.Count; ++i)
        {
            saveList.Add(highScores[i].AsHashTable());
        }

        string encodedString = MiniJson.Encode(saveList);
        PlayerPrefs.SetString(PREFS_KEY, encodedString);
    }

    void LoadHighScores()
    {
        highScores = new List<HighScoreData>();
        string encodedString = PlayerPrefs.GetString(PREFS_KEY);
        // Anything that does not decode to an array, such as an absent key, leaves the list empty.
        ArrayList loadedList = MiniJson.Decode(encodedString) as ArrayList;
        if (loadedList == null)
        {
            // no data, will happen on first load
            return;
        }

        foreach (System.Object highScoreObject in loadedList)
        {
            Hashtable highScoreHashtable = highScoreObject as Hashtable;
            
            if (highScoreHashtable == null)
            {
                Debug.LogWarning("highScoreHashtable is null, base type is " + highScoreObject, this);
                continue;
            }

            // An entry with bad fields is logged and skipped, and the rest of the load continues.
            try
            {
                HighScoreData highScoreData = new HighScoreData(highScoreHashtable);
                highScores.Add(highScoreData);
            }
            catch (System.Exception exception)
            {
                Debug.LogWarning("Error parsing high score data object: " + exception);
            }
        }

        // Entries are kept in stored order, which SaveHighScores wrote sorted. The list is trimmed
        // here but not sorted.
        TrimHighScoresList();
    }

    #endregion
}
