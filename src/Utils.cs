/*
 * Groups static helpers: child lookup by name or path and setting of found children's SpriteText,
 * UIButton and active state, time and geometry arithmetic, player-name checks and cleanup,
 * resource loading, and analytics logging guarded by plugin availability. Name lookups go through
 * FindChildByName, which TrySetChildActive and QuickButtonSetup reuse, while the path-based TrySet
 * methods use Transform.FindChild and log an error when the path or component is missing.
 * IsValidPlayerName only judges a name; ValidateName only strips and truncates it.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Utils
{
    /// <summary>
    /// GetComponentsInChildren includes the parent's own Transform, so the parent itself can match;
    /// the first exact name match is returned, or null, and inactive objects are skipped unless
    /// includeInactive is true.
    /// </summary>
    public static GameObject FindChildByName(this GameObject parentGO, string childName, bool includeInactive = false)
    {
        GameObject result = null;
        foreach (Component component in parentGO.GetComponentsInChildren(typeof(Transform), includeInactive))
            if (component.gameObject.name == childName)
            {
                result = component.gameObject;
                break;
            }

        return result;
    }

    /// <summary>
    /// Frame 30 of 60 in a 2-second clip gives 30*2/60 = 1 second; totalFrame 0 gives infinity or
    /// NaN rather than an exception.
    /// </summary>
    public static float TimeLengthFromFrame(int frameNum,int totalFrame,float timeLength){
        return (float)frameNum*timeLength/(float)totalFrame;
    }


    /// <summary>
    /// Seconds are truncated before splitting, so 125.5 gives "02:05", and with includeMilli
    /// (int)(12550) % 100 = 50 gives "02:05:50"; minutes are not capped at 59.
    /// </summary>
    public static string getFormattedTime(float currentTime, bool includeMilli = false)
    {
        int num = (int)currentTime / 60;
        int num2 = (int)currentTime % 60;
        if (includeMilli)
            return string.Format("{0:00}:{1:00}:{2:00}", num, num2, (int)(currentTime * 100f) % 100);
        else
            return string.Format("{0:00}:{1:00}", num, num2);
    }

    public static Texture LoadTexture(string path)
    {
        Debug.Log("Loading texture/Image path: " + path);
        // Resources.Load returns null when no Texture exists at the path, so the caller gets null
        // rather than an exception.
        return (Texture)Resources.Load(path, typeof(Texture));
    }

    private static bool IsWordProfanity(string word)
    {
        // The word is uppercased and stripped of spaces, then each comma-separated entry of
        // Text/profanity is tested as a substring, so an entry inside a longer name also matches;
        // the resource is loaded on every call.
        string text = word.ToUpper().Replace(" ", string.Empty);
        TextAsset textAsset = Resources.Load<TextAsset>("Text/profanity");
        string[] array = textAsset.text.Split(new char[]
        {
            ','
        });
        string[] array2 = array;
        foreach (string text2 in array2)
            if (text.Contains(text2.ToUpper()))
            {
                return true;
            }
        return false;
    }

    /// <summary>
    /// Rejects null or empty names, the listed default names in any letter case, characters above
    /// U+0080, and whatever IsWordProfanity flags.
    /// </summary>
    public static bool IsValidPlayerName(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return false;
        }
        string[] array = new string[]
        {
            "PLAYER",
            "JOUEUR",
            "SPIELER",
            "JUGADOR",
            "GIOCATORE",
            "JOGADOR"
        };
        foreach (string value in array)
            if (value.Equals(name.ToUpper()))
                return false;
        // The class spans U+0000 through U+0080, so a character such as é makes the name invalid.
        if (Regex.IsMatch(name, "[^\0-\u0080]+"))
            return false;
        if (IsWordProfanity(name))
            return false;
        return true;
    }

    public static bool ContainsOnlyASCIICharacter(string input)
    {
        return !Regex.IsMatch(input, "[^\0-\u0080]+");
    }

    /// <summary>
    /// Removes spaces, splits on runs of non-word characters and rejoins the pieces, then keeps at
    /// most CONST.MAX_PLAYER_NAME_LENGTH characters: "Jo-hn D!" becomes "JohnD", while letters,
    /// digits and underscores stay.
    /// </summary>
    public static string ValidateName(string name)
    {
        string text = string.Empty;
        name = name.Replace(" ", string.Empty);
        string[] array = Regex.Split(name, "\\W+");
        foreach (string text2 in array)
            if (text2.Length > 0)
                text += text2;
        name = text.Substring(0, Mathf.Min(CONST.MAX_PLAYER_NAME_LENGTH, text.Length));
        return name;
    }

    public static string GetUUID()
    {
        return RRPlugin.RRSystemInfo.deviceUniqueIdentifier;
    }

    /// <summary>
    /// Point (4,3,0) against segment (0,0,0)-(10,0,0) gives Dot 40 over sqrMagnitude 100, so tNorm
    /// is 0.4 and the result is (4,0,0).
    /// </summary>
    public static Vector3 ClosestPointOnLine(Vector3 vA, Vector3 vB, Vector3 vPoint, ref float tNorm)
    {
        Vector3 vector = vB - vA;
        float sqrMagnitude = vector.sqrMagnitude;
        Vector3 lhs = vPoint - vA;
        float num = Vector3.Dot(lhs, vector);
        // tNorm keeps the unclamped value, so a point past vB reports more than 1 while vB is
        // returned; when vA equals vB it is 0/0 = NaN and the returned vector is NaN as well.
        tNorm = num / sqrMagnitude;
        if (tNorm <= 0f)
            return vA;
        if (tNorm >= 1f)
            return vB;
        return vA + tNorm * (vB - vA);
    }

    public static void TrySetChildActive(GameObject parentGO, string childName, bool isActive, bool includeInactive = false)
    {
        GameObject gameObject = FindChildByName(parentGO, childName, includeInactive);
        if (gameObject != null)
            gameObject.SetActive(isActive);
    }

    /// <summary>
    /// aChildPath is a path relative to aParent; the text goes to every SpriteText below the found
    /// transform, not to the transform itself.
    /// </summary>
    public static void TrySetAllChildText(Transform aParent, string aChildPath, string aText)
    {
        Transform transform = aParent.FindChild(aChildPath);
        if (transform != null)
            SetAllChildText(transform, aText);
        else
            Debug.LogError(string.Format("Cannot find child {0} for parent {1}.", aChildPath, aParent.name), aParent);
    }

    /// <summary>
    /// Depth-first: each direct child's SpriteText is set before its own children are visited.
    /// </summary>
    private static void SetAllChildText(Transform aParent, string aText)
    {
        foreach (Transform item in aParent)
        {
            SpriteText component = item.GetComponent<SpriteText>();
            if (component != null)
                component.Text = aText;
            SetAllChildText(item, aText);
        }
    }

    /// <summary>
    /// Only the SpriteText on the found transform is set; a missing child and a missing component
    /// each log an error.
    /// </summary>
    public static void TrySetChildText(Transform aParent, string aChildPath, string aText)
    {
        Transform transform = aParent.FindChild(aChildPath);
        if (transform != null)
        {
            SpriteText component = transform.GetComponent<SpriteText>();
            if (component != null)
                component.Text = aText;
            else
                Debug.LogError(string.Format("Cannot find SpriteText component in child {0}.", transform), transform);
        }
        else
        {
            Debug.LogError(string.Format("Cannot find child {0} for parent {1}.", aChildPath, aParent.name), aParent);
        }
    }

    /// <summary>
    /// Binds the button to a method name on the given script; if the child or its UIButton is
    /// missing, only an error is logged.
    /// </summary>
    public static void TrySetButtonCallback(Transform aParent, string aChildPath, MonoBehaviour aScriptWithMethodToInvoke, string aMethodToInvoke)
    {
        Transform transform = aParent.FindChild(aChildPath);
        if (transform != null)
        {
            UIButton component = transform.GetComponent<UIButton>();
            if (component != null)
            {
                component.scriptWithMethodToInvoke = aScriptWithMethodToInvoke;
                component.methodToInvoke = aMethodToInvoke;
            }
            else
            {
                Debug.LogError(string.Format("Cannot find UIButton component in child {0}.", transform), transform);
            }
        }
        else
        {
            Debug.LogError(string.Format("Cannot find child {0} for parent {1}.", aChildPath, aParent.name), aParent);
        }
    }

    public static void TrySetButtonTouchScale(Transform aParent, string aChildPath, Vector3 aTouchScaleFactor)
    {
        Transform transform = aParent.FindChild(aChildPath);
        if (transform != null)
        {
            UIButton component = transform.GetComponent<UIButton>();
            if (component != null)
            {
                component.touchScaleFactor = aTouchScaleFactor;
            }
            else
            {
                Debug.LogError(string.Format("Cannot find UIButton component in child {0}.", transform), transform);
            }
        }
        else
        {
            Debug.LogError(string.Format("Cannot find child {0} for parent {1}.", aChildPath, aParent.name), aParent);
        }
    }

    public static UIButton QuickButtonSetup(GameObject parent, string childName, MonoBehaviour scriptWithMethodToInvoke, string methodToInvoke, bool includeInactive = false)
    {
        return QuickButtonSetup(parent, childName, scriptWithMethodToInvoke, methodToInvoke, Vector3.one, includeInactive);
    }

    /// <summary>
    /// Returns the configured button, or null with an error logged when the named object or its
    /// UIButton is missing; the shorter overload passes Vector3.one as scale.
    /// </summary>
    public static UIButton QuickButtonSetup(GameObject parent, string childName, MonoBehaviour scriptWithMethodToInvoke, string methodToInvoke, Vector3 touchScaleFactor, bool includeInactive = false)
    {
        UIButton uIButton = null;
        GameObject gameObject = FindChildByName(parent, childName, includeInactive);
        if (gameObject != null)
        {
            uIButton = gameObject.GetComponent<UIButton>();
            if (uIButton != null)
            {
                uIButton.scriptWithMethodToInvoke = scriptWithMethodToInvoke;
                uIButton.methodToInvoke = methodToInvoke;
                uIButton.touchScaleFactor = touchScaleFactor;
            }
            else
            {
                Debug.LogError("Can't find button:" + childName);
            }
        }
        else
        {
            Debug.LogError("Can't find gameobject:" + childName);
        }
        return uIButton;
    }

    public static void LogEvent(string aEventName)
    {
        // The event is dropped silently unless the plugin instance exists, has Analytics and
        // reports it implemented.
        if (RRPlugin.RRPlugins.GetInstance() != null && RRPlugin.RRPlugins.GetInstance().Analytics != null && RRPlugin.RRPlugins.GetInstance().Analytics.IsImplemented())
        {
            RRPlugin.RRPlugins.GetInstance().Analytics.LogEvent(aEventName);
        }
    }

    public static void LogEventWithParameter(string aEventName, string aParameterName, string aParameterValue)
    {
        if (RRPlugin.RRPlugins.GetInstance() != null && RRPlugin.RRPlugins.GetInstance().Analytics != null && RRPlugin.RRPlugins.GetInstance().Analytics.IsImplemented())
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add(aParameterName, aParameterValue);
            RRPlugin.RRPlugins.GetInstance().Analytics.LogEventWithParameters(aEventName, dictionary);
        }
    }
}
