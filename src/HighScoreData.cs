/*
 * Holds one high score with the local time it was recorded, orders scores best-first, and converts
 * to and from a Hashtable for JSON storage. The Hashtable constructor reads back the form that
 * AsHashTable writes, and it expects the score as a double and the date as an invariant-culture
 * string.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

/// <summary>
/// A single high score data
/// </summary>
class HighScoreData : System.IComparable
{
    int score;
    System.DateTime date;

    public HighScoreData(int score)
    {
        this.score = score;
        this.date = System.DateTime.Now;
    }

    public HighScoreData(Hashtable hashtable)
    {
        // The score must be stored as a boxed double. Any other boxed type, or a missing entry,
        // throws on this cast.
        score = (int)(double)hashtable["score"];
        string dateString = (string)hashtable["date"];
        if (!System.DateTime.TryParse(dateString, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
        {
            Debug.LogWarning("Could not parse date string " + dateString);
            date = System.DateTime.Now;
        }
    }

    public string ScoreString
    {
        get { return Localization.Number(score); }
    }

    public string DateString
    {
        get { return date.ToString("f"); }
    }

    public int CompareTo(object otherObject)
    {
        HighScoreData other = otherObject as HighScoreData;
        if (other == null)
        {
            throw new System.ArgumentException("other is not a HighScoreData");
        }

        // Negating the comparison puts higher scores first. Equal scores fall back to the date, so
        // of two 500s the older one sorts ahead.
        int returnValue = -score.CompareTo(other.score);
        if (returnValue == 0)
        {
            returnValue = date.CompareTo(other.date);
        }

        return returnValue;
    }

    public Hashtable AsHashTable()
    {
        Hashtable returnTable = new Hashtable();
        returnTable.Add("score", score);
        returnTable.Add("date", date.ToString(CultureInfo.InvariantCulture));
        return returnTable;
    }
}
