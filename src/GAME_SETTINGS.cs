/*
 * Gives per-language text layout values and reads or writes the active language, which is kept on
 * the current player profile rather than here. Every method switches on the Language property, so
 * each call fetches SkateboardPlayerProfileManager.Instance.GetCurrentProfile() and needs that
 * profile to exist. The three reward amounts are fixed readonly integers.
 */
using UnityEngine;

public class GAME_SETTINGS
{

    private static readonly string KEY = "GAME_SETTINGS";

    public static readonly int FB_REWARD_AMOUNT = 500;
    public static readonly int TW_REWARD_AMOUNT = 750;
    public static readonly int MAX_SCORE_REWARD_AMOUNT = 10000;



    /// <summary>
    /// Returns false only for JA, ZH, KO and VI; every other code, including FR, DE and TR, gives
    /// true.
    /// </summary>
    public static bool IsASCIILanguage()
    {
        switch (Language)
        {
            case LanguageCode.JA:
            case LanguageCode.ZH:
            case LanguageCode.KO:
            case LanguageCode.VI:
                return false;
            default:
                return true;
        }

    }

    /// <summary>
    /// Every listed code returns 0, and any code not listed logs an error and also returns 0, so
    /// the result is 0 in all cases; only the log call differs.
    /// </summary>
    public static float GetLanguageOffset()
    {
        switch (Language)
        {
            case LanguageCode.KO:
                return 0.0f;
            case LanguageCode.ZH:
                return 0.0f;
            case LanguageCode.VI:
                return 0.0f;
            case LanguageCode.JA:
                return 0f;
            case LanguageCode.FR:
                return 0f;
            case LanguageCode.DE:
                return 0f;
            case LanguageCode.IT:
                return 0f;
            case LanguageCode.PT:
                return 0f;
            case LanguageCode.ES:
                return 0f;
            case LanguageCode.TR:
                return 0f;
            default:
                Debug.LogError("Invalid language:" + Language);
                return 0f;
        }
    }

    /// <summary>
    /// Returns 0.9 for KO and TR and 1 for every other code. Unlike GetLanguageOffset, an unlisted
    /// code returns 1 without logging.
    /// </summary>
    public static float GetLanguageCharacterSizeRatio()
    {
        switch (Language)
        {
            case LanguageCode.KO:
                return 0.9f;
            case LanguageCode.ZH:
                return 1f;
            case LanguageCode.VI:
                return 1f;
            case LanguageCode.JA:
                return 1f;
            case LanguageCode.FR:
                return 1f;
            case LanguageCode.DE:
                return 1f;
            case LanguageCode.IT:
                return 1f;
            case LanguageCode.PT:
                return 1f;
            case LanguageCode.ES:
                return 1f;
            case LanguageCode.TR:
                return 0.9f;
            default:
                return 1f;
        }
    }

    /// <summary>
    /// Returns 1 for ZH, VI, JA and any unlisted code, and 0 for KO, FR, DE, IT, PT, ES and TR. An
    /// unlisted code therefore gets 1, not the 0 that the listed European codes get.
    /// </summary>
    public static float GetLanguageLineSpacing()
    {
        switch (Language)
        {
            case LanguageCode.KO:
                return 0.0f;
            case LanguageCode.ZH:
                return 1f;
            case LanguageCode.VI:
                return 1f;
            case LanguageCode.JA:
                return 1f;
            case LanguageCode.FR:
                return 0f;
            case LanguageCode.DE:
                return 0f;
            case LanguageCode.IT:
                return 0f;
            case LanguageCode.PT:
                return 0f;
            case LanguageCode.ES:
                return 0f;
            case LanguageCode.TR:
                return 0f;
            default:
                return 1f;
        }
    }
    /// <summary>
    /// There is no backing field: both accessors go to the current profile on each use, so after
    /// the profile manager switches profiles, the getter reports the new profile's language.
    /// </summary>
    public static LanguageCode Language
    {
        get
        {
            return SkateboardPlayerProfileManager.Instance.GetCurrentProfile().CurrentLanguage;
        }
        set
        {
            SkateboardPlayerProfileManager.Instance.GetCurrentProfile().CurrentLanguage = value;
        }
    }
}
