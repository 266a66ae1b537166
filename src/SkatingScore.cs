/*
 * Keeps per-session skating statistics in static fields that any code can read or change, with
 * RecordTemplate as a plain record of name, score, date and character name. Scores and experience
 * sit in SecuredLong and SecuredInt wrappers and are read and written through their Data property.
 * ResetRecord returns the session values to a starting state and marks the session valid.
 * BestScore stores the best local score through PlayerPrefsExt.
 */
using System;using UnityEngine;using System.Collections;public class RecordTemplate{public string name;public long score;public string date;public string char_name;}public class SkatingScore{

    public static SecuredLong BEST_COMBO						= new SecuredLong();
    public static int TRICK_LANDED								= 0;
    public static int TRICK_BAILED								= 0;	
    public static int LONGEST_MANU								= 0;
    public static int LONGEST_GRIND								= 0;
    public static int LONGEST_SLIDE								= 0;
    public static int LONGEST_GRAB								= 0;    
    public static int PARTY_LETTER_COUNT						= 0;
    public static SecuredLong TOTAL_SCORE						= new SecuredLong();
    public static SecuredLong CAREER_TOTAL						= new SecuredLong();
    public static SecuredInt EXP_GAIN                           = new SecuredInt();

    public static bool HAS_SUBMITTED 							= false;
    public static bool VALID_SESSION							= false;

    public static int SESSION_ACHIE_COUNT						;
    public static int SESSION_ITEM_COUNT						;
    public static bool SESSION_HAS_NEW_SCORE = false;
    public static bool SESSION_HAS_NEW_TRACK = false;
    public static int NEW_UNLOCKED_TRACK_INDEX = -1;

    public static eMultiplayerQuitType MULTIPLAYER_DISCONNECT_TYPE = eMultiplayerQuitType.Timeout;
    /// <summary>
    /// Timeout and None share the value 0, so a comparison cannot tell them apart;
    /// RemoteDisconnected is 1 and LocalDisconnected is 2.
    /// </summary>
    public enum eMultiplayerQuitType {

        Timeout,
        None = Timeout, // no disconnect: the round ran its time
        RemoteDisconnected,
        LocalDisconnected

    }

    /// <summary>
    /// Zeroes every counter and secured value, clears the submission and session-news flags, and
    /// sets VALID_SESSION to true; NEW_UNLOCKED_TRACK_INDEX keeps whatever value it had.
    /// </summary>
    public static void ResetRecord(){

        BEST_COMBO.Data						= 0;
        TOTAL_SCORE.Data					= 0;
        CAREER_TOTAL.Data					= 0;
        TRICK_LANDED						= 0;
        TRICK_BAILED						= 0;
        LONGEST_MANU						= 0;
        LONGEST_GRIND						= 0;
        LONGEST_SLIDE						= 0;
        LONGEST_GRAB						= 0;
        PARTY_LETTER_COUNT					= 0;        
        EXP_GAIN.Data                       = 0;

        HAS_SUBMITTED						= false;
        VALID_SESSION						= true;

        SESSION_ACHIE_COUNT					= 0;
        SESSION_ITEM_COUNT					= 0;
        SESSION_HAS_NEW_SCORE = false;
        SESSION_HAS_NEW_TRACK = false;

        MULTIPLAYER_DISCONNECT_TYPE = eMultiplayerQuitType.Timeout;
}

    
    /// <summary>
    /// The setter saves only a strictly higher value and only in Career mode, then flags the
    /// current profile as having a new score. For example, with 500 stored, 400 or 500 is ignored
    /// and 600 is saved.
    /// </summary>
    public static long BestScore{ 
        
        set{

            if (PlayerPrefsExt.GetLong(CONST.KEY_BEST_LOCAL_SCORE, 0) < value &&
                CONST.GAME_MODE == GameMode.Career) {
                PlayerPrefsExt.SetLong(CONST.KEY_BEST_LOCAL_SCORE, value);
                SkateboardPlayerProfileManager.Instance.GetCurrentProfile().HasNewScore = true;
            }
        }
        // The getter passes 0 as the fallback for when no best score has been stored yet.
        get{ return PlayerPrefsExt.GetLong(CONST.KEY_BEST_LOCAL_SCORE, 0); }
    }    
}
