/*
 * Keeps score, combo and career tables in PlayerPrefs and reads them back as ArrayLists of
 * RecordTemplate sorted by descending score. Each table has a counter key holding its record
 * count, and each record's fields are stored under the counter key plus "_", the record index and
 * a suffix such as NAME or SCORE. Saves write at index count and then raise the count, so nothing
 * here overwrites or removes a record; loads read indices 0 to count-1. Scores go through SetLong
 * and GetLong as strings because PlayerPrefs has no long type.
 */
using System;
using System.Collections;
using UnityEngine;
using RR_INIReader;

public static class SkateboardLocalLeaderboard
{
	private static bool SESSION_HAS_NEW_SCORE;
	/// <summary>
	/// Shared part of every counter key; the score table appends the level ID, giving each level
	/// its own list, while the combo and career lists are global.
	/// </summary>
	private static string KEY_LOCAL_SCORE_COUNTER = "KEY_LOCAL_SCORE_COUNTER";
	
	private static void SetLong (string key, long value)
	{
		PlayerPrefs.SetString (key, value.ToString ());
	}
	
	/// <summary>
	/// A missing key yields defaultValue, but a stored string that is not a valid long makes
	/// long.Parse throw FormatException.
	/// </summary>
	private static long GetLong (string key, long defaultValue = 0)
	{
		return long.Parse (PlayerPrefs.GetString (key, defaultValue.ToString ()));
	}
    
    public static void SaveLocalScore (string name, string levelID, long totalScore, string charName)
    {
		string SCORE_KEY = "SCORE_" + KEY_LOCAL_SCORE_COUNTER + "_" + levelID;
        // The current count is also the index the new record takes: with 3 records saved, the
        // fields go under index 3 and the counter becomes 4.
        int place = PlayerPrefs.GetInt (SCORE_KEY, 0);
        System.DateTime curTime = System.DateTime.Now;
		
		PlayerPrefs.SetString (SCORE_KEY + "_" + place + "NAME", name);
		SetLong (SCORE_KEY + "_" + place + "SCORE", totalScore);
        // Uses the current culture's short date format, unlike the fixed month/day/year text of
        // the combo and career tables.
        PlayerPrefs.SetString (SCORE_KEY + "_" + place + "DATE", curTime.ToShortDateString ());
        PlayerPrefs.SetString (SCORE_KEY + "_" + place + "CHARNAME", charName);
		
		Debug.Log ("Index: " + place + " name: " + name + " level: " + levelID + " score: " + totalScore);
		
		// Raising the counter last is what makes the new index visible, since GetLocalScore reads
		// only indices below it.
		PlayerPrefs.SetInt (SCORE_KEY, place + 1);

    }

    public static ArrayList GetLocalScore (string levelID)
    {
		string SCORE_KEY = "SCORE_" + KEY_LOCAL_SCORE_COUNTER + "_" + levelID;
        int place = PlayerPrefs.GetInt (SCORE_KEY, 0);

        ArrayList localScores = new ArrayList ();
		
        for (int i = 0; i < place; i++) 
		{
            RecordTemplate temp = new RecordTemplate ();
			temp.name = PlayerPrefs.GetString (SCORE_KEY + "_" + i + "NAME", "EMPTY");
			temp.score = GetLong (SCORE_KEY + "_" + i + "SCORE");
			temp.date = PlayerPrefs.GetString (SCORE_KEY + "_" + i + "DATE", "0/0/0");
			temp.char_name = PlayerPrefs.GetString (SCORE_KEY + "_" + i + "CHARNAME", "MAVERICK");
			localScores.Add (temp);
			
			Debug.Log (SCORE_KEY + "_" + i + "SCORE->" + temp.score);
        }
		
        // Higher scores come first; equal scores have no guaranteed relative order because
        // ArrayList.Sort is not stable.
        localScores.Sort (new RecordListSorter ());
        return localScores;
    }

    /// <summary>
    /// Builds 15 identical records without reading PlayerPrefs, each named with
    /// CONST.MAX_PLAYER_NAME_LENGTH copies of W and scored CONST.MAX_CAREER_POINTS.
    /// </summary>
    public static ArrayList GetFakeScore (string levelID)
    {
		string SCORE_KEY = "SCORE_" + KEY_LOCAL_SCORE_COUNTER + "_" + levelID;
        int place = 15;
		
        ArrayList localScores = new ArrayList();
		
        for (int i = 0; i < place; i++) 
		{
            RecordTemplate temp = new RecordTemplate ();
            temp.name = string.Empty;
            for (int j = 0; j < CONST.MAX_PLAYER_NAME_LENGTH; ++j) 
			{
                temp.name += "W";
            }
			
            temp.score = CONST.MAX_CAREER_POINTS;
            temp.date = "12/12/12";
            temp.char_name = "Jim";
			
            localScores.Add (temp);
        }
		
        localScores.Sort (new RecordListSorter ());
        return localScores;
    }
    
    public static void SaveLocalCombo(string name, long totalScore, string charName)
    {
		string COMBO_KEY = "COMBO_" + KEY_LOCAL_SCORE_COUNTER;
        int place = PlayerPrefs.GetInt (COMBO_KEY, 0);
        System.DateTime curTime = DateTime.Now;
		
		PlayerPrefs.SetString (COMBO_KEY + "_" + place + "NAME", name);
		SetLong (COMBO_KEY + "_" + place + "SCORE", totalScore);
        // Joins month, day and year without zero padding, so the seventh day of the third month
        // starts "3/7/", whatever the culture.
        PlayerPrefs.SetString (COMBO_KEY + "_" + place + "DATE", string.Format ("{0}/{1}/{2}", curTime.Month, curTime.Day, curTime.Year));     
        PlayerPrefs.SetString (COMBO_KEY + "_" + place + "CHARNAME", charName);

		PlayerPrefs.SetInt (COMBO_KEY, place + 1);    
    }

    public static ArrayList GetLocalCombo()
    {
		string COMBO_KEY = "COMBO_" + KEY_LOCAL_SCORE_COUNTER;
        int place = PlayerPrefs.GetInt (COMBO_KEY, 0);

        ArrayList localScores = new ArrayList ();
        for (int i = 0; i < place; i++) 
		{
            RecordTemplate temp = new RecordTemplate ();
            temp.name = PlayerPrefs.GetString (COMBO_KEY + "_" + i + "NAME", "EMPTY");
			temp.score = GetLong (COMBO_KEY + "_" + i + "SCORE");
			temp.date = PlayerPrefs.GetString (COMBO_KEY + "_" + i + "DATE", "0/0/0");
            temp.char_name = PlayerPrefs.GetString (COMBO_KEY + "_" + i + "CHARNAME", "MAVERICK");
            localScores.Add (temp);
        }
		
        localScores.Sort (new RecordListSorter ());
        return localScores;
    }
    
    public static void SaveLocalCareerScore(string name, long totalScore)
    {
		// Career records have their own CAREER_ counter and store only NAME, SCORE and DATE.
		string COMBO_KEY = "CAREER_" + KEY_LOCAL_SCORE_COUNTER;
		
        int place = PlayerPrefs.GetInt (COMBO_KEY, 0);
        System.DateTime curTime = DateTime.Now;
		
		PlayerPrefs.SetString (COMBO_KEY + "_" + place + "NAME", name);
		SetLong (COMBO_KEY + "_" + place + "SCORE", totalScore);
        PlayerPrefs.SetString (COMBO_KEY + "_" + place + "DATE", string.Format ("{0}/{1}/{2}", curTime.Month, curTime.Day, curTime.Year));     

		PlayerPrefs.SetInt (COMBO_KEY, place + 1);    
    }

    public static ArrayList GetLocalCareer()
    {
		string COMBO_KEY = "CAREER_" + KEY_LOCAL_SCORE_COUNTER;
		
        int place = PlayerPrefs.GetInt (COMBO_KEY, 0);

        ArrayList localScores = new ArrayList ();
        for (int i = 0; i < place; i++) 
		{
            RecordTemplate temp = new RecordTemplate ();
            temp.name = PlayerPrefs.GetString (COMBO_KEY + "_" + i + "NAME", "EMPTY");
			temp.score = GetLong (COMBO_KEY + "_" + i + "SCORE");
			temp.date = PlayerPrefs.GetString (COMBO_KEY + "_" + i + "DATE", "0/0/0");
            // No CHARNAME is read, so char_name keeps whatever a new RecordTemplate holds.
            localScores.Add (temp);
        }
		
        localScores.Sort (new RecordListSorter ());
        return localScores;
    }
}
