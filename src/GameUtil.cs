/*
 * Static helpers shared across the game: child lookup and activation over a GameObject hierarchy,
 * conversions between world units, normalized screen space and GUI pixel rects for an orthographic
 * camera, time and unit formatting, name and e-mail validation, and a license cache kept in
 * PlayerPrefsExt. The rect builders call GetNormScreenPosition and GetScreenToWorldRatio, and fall
 * back to the UIManager camera when none is passed. E-mail checking relies on a static flag that
 * DomainMapper sets during IsValidEmail's regex replacement. The license methods share stored
 * keys: MarkGreen and MarkLocked write the response, UpdateCache writes the expiry, and
 * IsCacheExpire, IsLocked and CacheLicense read them back.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using RRPlugin;

/// <summary>
/// 
/// Game Utility
/// 
/// </summary>
public class GameUtil
{
    const string DEFAULT_UUID = "12345678900987654321";
    const string DEFAULT_OSVERSION = "";
    const string OSVERSION_KEY = "iAD_VERSION_MAJOR_MINOR";
	public const string UUID_KEY = "iAD_ID_MAJOR_MINOR";

    /// <summary>
    /// Set by DomainMapper and read by IsValidEmail within the same call; it is cleared at the
    /// start of each check.
    /// </summary>
    static bool invalidAddress = false;


    public static GameObject FindChildByName(GameObject parentGO, string childName)
    {
        // GetComponentsInChildren includes parentGO's own Transform and, by default, only active
        // objects, so the parent can match itself and inactive children are not found; the first
        // match in hierarchy order wins, and null means no match.
        Transform[] array = parentGO.GetComponentsInChildren<Transform>();
        GameObject goSearch = null;

        for (int i = 0; i < array.Length; i++)
        {
            if (array[i].gameObject.name == childName)
            {
                goSearch = array[i].gameObject;
                break;
            }
        }

        return goSearch;
    }


    public static void SetActiveRecursively(GameObject go, bool active)
    {
        // Sets this object first, then walks its direct children through the Transform enumerator
        // and recurses, so every descendant gets the same active state.
        go.SetActive(active);
        foreach (Transform child in go.transform)
        {
            SetActiveRecursively(child.gameObject, active);
        }
    }

    #region Math

    /// <summary>
    /// Finds the closest point on a line.
    /// </summary>
    /// <param name="vA">Point.</param>
    /// <param name="vB">Point.</param>
    /// <param name="vPoint">Point.</param>
    /// <param name="t">T coordinate of returned point in vAvB.</param>
    /// <param name="tNorm">T coordinate of returned point in vAvB normalised 0 - 1.</param>
    /// <returns>Closest point on Line AB to point P.</returns>
    public static Vector3 ClosestPointOnLine(Vector3 vA, Vector3 vB, Vector3 vPoint, ref float t, ref float tNorm)
    {
        // vVector2 is the unit direction from A to B, so the dot product below is the signed
        // distance along the line from A to P's projection.
        var vVector1 = vPoint - vA;
        var vVector2 = (vB - vA).normalized;
        var d = Vector3.Distance(vA, vB);

        // If line is a point, return it
        if (d < 0.0001f)
        {
            // When A and B are closer than 0.0001, both outputs are zeroed and Vector3.zero comes
            // back.
            t = 0;
            tNorm = 0;
            return Vector3.zero;
        }

        // Example: A=(0,0,0), B=(10,0,0), P=(4,3,0) gives t=4 and tNorm=0.4 and returns (4,0,0); t
        // and tNorm keep their unclamped values even when the result is clamped to A or B below.
        t = Vector3.Dot(vVector2, vVector1);
        tNorm = t / d;

        if (t <= 0)
        {
			return vA;
        }

        if (t >= d)
        {
			return vB;
        }

        var vVector3 = vVector2 * t;
        var vClosestPoint = vA + vVector3;
		
		return vClosestPoint;
    }


    // lhs function which calculates a point normalized on the 0 - 1 screen space
    public static Vector3 GetNormScreenPosition (Vector3 v3Position, Camera camera = null)
    {
		// Maps the orthographic view extents to 0-1, measured from the origin: x over
		// [-size*aspect, size*aspect] and y over [-size, size], with z untouched. Example: size 5
		// and aspect 16/9 turn x=0 into 0.5 and y=5 into 1.
		if (camera == null)
			camera = ((UIManager)UIManager.instance).GetComponent<Camera>();	
		
		//Calculate normalized screen position taking into account the normalized sizes of the screen with respect to width and height (16:9)
		v3Position.x = ((v3Position.x + (camera.orthographicSize * camera.aspect)) / ((camera.orthographicSize * camera.aspect) * 2));
		v3Position.y = (v3Position.y + camera.orthographicSize) / (camera.orthographicSize * 2);
        return v3Position;
    }

	// lhs function which creates rect around a UI element
	public static Rect CreateRectAroundUIShape (Vector3 v3CenterPosition, float width, float height, float scaleX = 1.0f, float scaleY = 1.0f, Camera camera = null)
    {
        if (camera == null)
            camera = ((UIManager)UIManager.instance).GetComponent<Camera>();	
		// Sizes arrive in world units and become pixels through GetScreenToWorldRatio; the rect is
		// then centred on the projected point. Example: screen height 768 and orthographicSize 5
		// give 76.8 px per unit, so width 2 at scaleX 1 is 153.6 px wide and starts 76.8 px left
		// of the centre.
		width = width * GetScreenToWorldRatio(camera) * scaleX;
		height = height * GetScreenToWorldRatio(camera) * scaleY;
		Rect rect = new Rect (GameUtil.GetNormScreenPosition(v3CenterPosition, camera).x * RRScreen.Width - width / 2, GameUtil.GetNormScreenPosition(v3CenterPosition, camera).y * RRScreen.Height - height / 2, width, height);
        return rect;
    }

	// function similar to the one above but it rotates width and height to point the other way
	public static Rect CreateRectAroundUIFlippedShape (Vector3 v3PositionBottomLeft, float width, float height, float scaleX = 1.0f, float scaleY = 1.0f, Camera camera = null)
	{
        if (camera == null)
            camera = ((UIManager)UIManager.instance).GetComponent<Camera>();	
        
		// calculate variables to scale rect properly
        width = width * GetScreenToWorldRatio(camera);
        // The scales are applied after width and height swap: the rect is height*scaleX wide and
        // width*scaleY tall, and the point is an anchor shifted only by half the growth the scales
        // add. Example: width 1 and height 2 at 76.8 px per unit with scaleX 1.5 give a rect 230.4
        // px wide whose x starts 38.4 px left of the point.
        height = height * GetScreenToWorldRatio(camera);
        
		// keep in mind that x and y are switched
		Rect rect = new Rect (GameUtil.GetNormScreenPosition(v3PositionBottomLeft, camera).x * RRScreen.Width - ((height * scaleX) - height) / 2, GameUtil.GetNormScreenPosition(v3PositionBottomLeft, camera).y * RRScreen.Height + ((width * scaleY) - width) / 2, height * scaleX, width * scaleY);
        return rect;
    }

	// lhs function to get the ratio to convert a point on screen (in pixels) to a point in 3D space
    public static float GetScreenToWorldRatio(Camera camera)
    {
		// Pixels per world unit for an orthographic camera: screen height divided by the view's
		// full height of 2*orthographicSize.
		return RRScreen.Height / camera.orthographicSize / 2;
    }
	
	// lhs function which converts a world point to a point on screen
	public static float GetWorldToScreenRatio ()
    {
        Camera camera = ((UIManager)UIManager.instance).GetComponent<Camera>();	
        // Inverse of GetScreenToWorldRatio, giving world units per pixel, and always read from the
        // UIManager camera; size 5 with height 768 gives about 0.013.
        return camera.orthographicSize * 2 / RRScreen.Height;
    }
	
	/// <summary>
	/// Shifts an angle by a single 360 step when it lies outside ±360, then clamps it. Example:
	/// -400 with limits -90..90 becomes -40 and stays there, while -800 only reaches -440 and then
	/// clamps to -90.
	/// </summary>
	static public float ClampAngle ( float angle, float min, float max )
{
    if (angle < -360)
        angle += 360;

    if (angle > 360)
        angle -= 360;

    return Mathf.Clamp (angle, min, max);
}

#endregion

    public static string getFormattedTime(float currentTime, bool includeMilli = false)
    {
        // The cast truncates before dividing, so fractions never reach min or sec. Example: 75.456
        // gives min 1 and sec 15, and 7545.6 truncated to 7545, then taken %100, gives 45, so the
        // output is 01:15 or 01:15:45.
        int min = (int)currentTime / 60;
        int sec = (int)currentTime % 60;
        // The third field is hundredths of the current second, not milliseconds.
        float milli = currentTime * 100; 
        milli = (int)milli % 100;
        string secString = sec.ToString();
        
        // Each field is zero-padded to two characters by a length check; a minute count of 100 or
        // more prints in full.
        if (secString.Length < 2)
            secString = "0" + secString;

        string minString = min.ToString();
        
        if (minString.Length < 2)
            minString = "0" + minString;

        string milliString = milli.ToString();
        if (milliString.Length < 2)
            milliString = "0" + milliString;
        
        string finalTime = minString + ":" + secString;

        if (includeMilli)
        finalTime += ":" + milliString;

        return finalTime;
    }
    
	public static string GetFormatedTimeForAchievement(int currentTime)
	{
		// we want to format as MM:SS
		int sec = currentTime % 60;
		
		// Whole minutes: 125 gives sec 5 and 2 minutes, printed as 2:05 with the minutes left
		// unpadded.
		currentTime = (int)Mathf.Floor(currentTime / 60);

		string secString = sec.ToString();
		if (secString.Length < 2)
			secString = "0" + secString;
		
		string minString = currentTime.ToString();
		
		string finalTime = minString + ":" + secString;
		
		return finalTime;
	}
	
    public static string GetFormatedTimeForLB(int currentTime)
    {
        // we want to format as HH:MM:SS
        int sec = currentTime % 60;
        // Seconds, minutes and hours come off by repeated division by 60. Example: 3725 gives 5 s,
        // then 62 min becomes 2 min with 1 h carried over, printed as 01:02:05.
        currentTime = (int)Mathf.Floor(currentTime / 60);
        int minute = currentTime % 60;
        currentTime = (int)Mathf.Floor(currentTime / 60);
        int hour = currentTime % 60;        
        currentTime = (int)Mathf.Floor(currentTime / 60);

        string secString = sec.ToString();
        if (secString.Length < 2)
            secString = "0" + secString;

        string minString = minute.ToString();
        if (minString.Length < 2)
            minString = "0" + minString;
        
        string hourString = hour.ToString();
        if (hourString.Length < 2)
            hourString = "0" + hourString;

        string finalTime = hourString + ":" + minString + ":" + secString;

        return finalTime;
    }

    public static void ShowAssetsLog()
    {
        // Each line runs a separate FindObjectsOfType search, so one call costs seven full
        // searches.
        Debug.Log("All " + GameObject.FindObjectsOfType(typeof(UnityEngine.Object)).Length);
        Debug.Log("Textures " + GameObject.FindObjectsOfType(typeof(Texture)).Length);
        Debug.Log("AudioClips " + GameObject.FindObjectsOfType(typeof(AudioClip)).Length);
        Debug.Log("Meshes " + GameObject.FindObjectsOfType(typeof(Mesh)).Length);
        Debug.Log("Materials " + GameObject.FindObjectsOfType(typeof(Material)).Length);
        Debug.Log("GameObjects " + GameObject.FindObjectsOfType(typeof(GameObject)).Length);
        Debug.Log("Components " + GameObject.FindObjectsOfType(typeof(Component)).Length);
    }

    public static void ShowTextureLog()
    {
        ArrayList names = new ArrayList();
        // Logs each distinct main texture used by a Renderer's shared material once, keyed by
        // name_WIDTHxHEIGHT; the ArrayList lookup is linear, so the cost grows with the square of
        // the number of distinct textures.
        UnityEngine.Object[] array = GameObject.FindObjectsOfType(typeof(Renderer));

        foreach (Renderer go in array)
        {
            if (go.sharedMaterial.mainTexture)
            {
                string textureName = go.sharedMaterial.mainTexture.name + "_" + go.sharedMaterial.mainTexture.width + "x" + go.sharedMaterial.mainTexture.height;

                if (!names.Contains(textureName))
                {
                    names.Add(textureName);
                    Debug.Log(textureName);
                }
            }
        }
    }

    public static int FtToMeter(int ft)
    {
        // Rounds to the nearest whole number: 10 gives 3.048, which rounds to 3.
        return Mathf.RoundToInt(ft * 0.3048f);
    }

    public static int MileToKm(int ft)
    {
        // Applies the miles-to-kilometres factor and rounds: 10 gives 16.09, which rounds to 16.
        return Mathf.RoundToInt(ft * 1.609344f);
    }

    /// <summary>
    /// Removes tabs and white spaces 
    /// </summary>
    public static string ValidateName(string name)
    {
        string prefix = string.Empty;
		// \W+ splits on runs of non-word characters and the pieces are joined back together, so
		// spaces, tabs and punctuation are dropped while letters, digits and underscores stay:
		// "John Doe-1" becomes "JohnDoe1". Empty pieces from leading or trailing separators are
		// skipped.
		string[] splitted = Regex.Split(name, @"\W+");
        foreach (string subName in splitted)
        {
            if (subName.Length > 0)
                prefix += subName;
        }
        name = prefix;
        return name;
    }

    /// <summary>
    /// validate string to match international characters
    /// </summary>
    public static bool IsValidEmail(string strIn)
    {
        // The flag has to be cleared before the replacement, because DomainMapper only ever sets
        // it and a value from an earlier call would otherwise carry over.
        invalidAddress = false;
        if(string.IsNullOrEmpty(strIn))
            return false;
            
        // Use IdnMapping class to convert Unicode domain names.
        strIn = Regex.Replace(strIn, @"(@)(.+)$", DomainMapper,
                              RegexOptions.None);

        // A domain that IdnMapping rejected fails here before the pattern runs. The pattern
        // accepts either a quoted local part or one that starts and ends with a letter or digit
        // and never has two dots in a row, followed by a bracketed dotted IPv4 literal or by
        // dot-separated labels that end in a top-level label of 2 to 17 characters, ignoring case.
        if (invalidAddress)
            return false;

        // Return true if strIn is in valid e-mail format.
        return Regex.IsMatch(strIn,
              @"^(?("")(""[^""]+?""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
              @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9]{2,17}))$",
              RegexOptions.IgnoreCase);
    }

    /// <summary>
    /// Match evaluator for (@)(.+)$: group 1 is the @ and group 2 is everything after it, which is
    /// converted to its ASCII (punycode) form. On ArgumentException the original text is kept and
    /// the shared flag is raised.
    /// </summary>
    private static string DomainMapper(Match match)
    {
        // IdnMapping class with default property values.
        IdnMapping idn = new IdnMapping();

        string domainName = match.Groups[2].Value;
        try {
            domainName = idn.GetAscii(domainName);
        }
        catch (ArgumentException) {
            invalidAddress = true;
        }
        return match.Groups[1].Value + domainName;
    }
    
    /// <summary>
    /// PlayerPrefsExt keys and limits shared by the license methods below; VALID_DAYS sets how far
    /// ahead UpdateCache places the expiry, and LICENSE_COUNTER is the highest count still
    /// accepted.
    /// </summary>
    static string KEY_VALID_TIME = "KEY_VALID_TIME";
    static string KEY_RESPONSE = "KEY_CACHE_RESPONSE";
    static string KEY_LICENSE_COUNTER = "KEY_LICENSE_COUNTER";
    static int VALID_DAYS = 10;
    static int LICENSE_COUNTER = 10;
    
    
    public static bool IsCounterInvalid()
    {
        int counter = PlayerPrefsExt.GetInt(KEY_LICENSE_COUNTER, 0);
        // The comparison is strict: an unset counter reads as 0 and only counts as invalid after
        // the eleventh UpdateLicenseCounter call.
        if (counter > LICENSE_COUNTER)
            return true;
        else
            return false;
    }

    public static void UpdateLicenseCounter()
    {
        int counter = PlayerPrefsExt.GetInt(KEY_LICENSE_COUNTER, 0);
        counter++;
        PlayerPrefsExt.SetInt(KEY_LICENSE_COUNTER, counter);
    }
    
    public static bool IsCacheExpire()
    {
        // With the check disabled the cache never expires. Otherwise anything other than a stored
        // GREEN counts as expired, and only a GREEN response reads the expiry, so it expects
        // UpdateCache to have written KEY_VALID_TIME; that value is a DateTime.ToBinary long,
        // restored with FromBinary and compared with local now.
        if (!CONST.ENABLE_LVL_CHECK)
            return false;
        //if the cache is not green, treat it as expired
        if (CacheLicense() != eLicenseState.GREEN)
            return true;
        var prefTime = PlayerPrefsExt.GetString(KEY_VALID_TIME, string.Empty);
        long savedTicks = long.Parse(prefTime);
        DateTime time = DateTime.FromBinary(savedTicks);
        if (System.DateTime.Now.CompareTo(time) > 0)
        {
            return true;
        }
        return false;
    }
    
    public static bool IsLocked()
    {
        // Only an explicit RED locks; a missing key yields the NULL name and does not lock.
        string state = PlayerPrefsExt.GetString(KEY_RESPONSE, eLicenseState.NULL.ToString());
        if (state == eLicenseState.RED.ToString())
            return true;
        return false;
    }
    
    static string timeString = string.Empty;
    static string licenseInfo = string.Empty;
    
    public static void SaveLicenseInfo()
    {
        // Snapshot held in static fields for RestoreLicenseInfo, which writes back whatever the
        // last call captured, so this must run first.
        timeString = PlayerPrefsExt.GetString(KEY_VALID_TIME, string.Empty);
        licenseInfo = PlayerPrefsExt.GetString(KEY_RESPONSE, eLicenseState.NULL.ToString());
    }
    
    public static void RestoreLicenseInfo()
    {
        PlayerPrefsExt.SetString(KEY_VALID_TIME, timeString);
        PlayerPrefsExt.SetString(KEY_RESPONSE, licenseInfo);
    }
    
    public static eLicenseState CacheLicense()
    {
        // Any stored text other than the GREEN or RED names, including the default, maps to NULL.
        string state = PlayerPrefsExt.GetString(KEY_RESPONSE, eLicenseState.NULL.ToString());
        if (state == eLicenseState.GREEN.ToString())
            return eLicenseState.GREEN;
        else if (state == eLicenseState.RED.ToString())
            return eLicenseState.RED;
        else
            return eLicenseState.NULL;
    }
    
    public static void UpdateCache()
    {
        // The expiry is local now plus VALID_DAYS, stored as the string form of DateTime.ToBinary
        // so IsCacheExpire can restore it exactly.
        DateTime time = DateTime.Now.AddDays(VALID_DAYS);
        long longTime = time.ToBinary();
        PlayerPrefsExt.SetString(KEY_VALID_TIME, longTime.ToString());
    }

    public static void MarkGreen()
    {
        // MarkLocked writes the same key, so whichever of the two ran last decides the state.
        PlayerPrefsExt.SetString(KEY_RESPONSE, eLicenseState.GREEN.ToString());
    }
    
    public static void MarkLocked()
    {
        PlayerPrefsExt.SetString(KEY_RESPONSE, eLicenseState.RED.ToString());
    }

    public static bool ContainsOnlyASCIICharacter(string input)
    {
        // Matches any character outside U+0000..U+0080, so the result is true only when every
        // character falls in that range; an empty string returns true.
        return !Regex.IsMatch(input, "[^\0-\u0080]+");
    }

    public static string GetSavedUDID()
    {
        // Same value as GetUUID below; both read RRSystemInfo.deviceUniqueIdentifier directly.
        return RRSystemInfo.deviceUniqueIdentifier;
    }

	public static string GetUUID()
	{
		return RRSystemInfo.deviceUniqueIdentifier;
	}
}
