/*
 * Wraps Unity's PlayerPrefs in static methods that pass their arguments straight through. It adds
 * long support by storing the number as its decimal string.
 */
using UnityEngine;

public static class PlayerPrefsExt  {

	public static void SetLong(string key, long value)
	{
		PlayerPrefs.SetString(key, value.ToString());
	}
	
	/// <summary>
	/// A missing key returns defaultValue.ToString(), which parses back to the default; for
	/// example, 0 becomes "0" and then 0. A stored string that is not a whole number, such as one
	/// written by SetString, makes long.Parse throw FormatException.
	/// </summary>
	public static long GetLong(string key, long defaultValue = 0)
	{
		return long.Parse(PlayerPrefs.GetString(key, defaultValue.ToString()));
	}

    public static void SetInt(string key,int value)
    {
		PlayerPrefs.SetInt(key,value);
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
		int value = PlayerPrefs.GetInt(key,defaultValue);
        return value;
    }

    public static void SetString(string key, string value)
    {
		PlayerPrefs.SetString(key, value);
    }

    public static string GetString(string key, string defaultValue = "")
    {
		string value = PlayerPrefs.GetString(key,defaultValue);
        return value;
    }

    public static void SetFloat(string key, float value)
    {
		PlayerPrefs.SetFloat(key, value);
    }

    public static float GetFloat(string key, float defaultValue = 0f)
    {
		float value = PlayerPrefs.GetFloat(key,defaultValue);
        return value;
    }

    public static void Save()
    {
		PlayerPrefs.Save();
    }
    
    
    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }
	
	public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }
	
    /// <summary>
    /// Logs first, then removes every stored key, not only those written through this class.
    /// </summary>
    public static void DeleteAll()
    {
		Debug.Log("deleteall");
        PlayerPrefs.DeleteAll();
    }
}
