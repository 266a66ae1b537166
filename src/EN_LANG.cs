/*
 * Holds the string values used for character, outfit, board, truck, wheel, level, loading-tip,
 * achievement and popup text, and has no methods. Most values are lowercase identifiers such as
 * char_selection_zoey_title rather than readable English, while each field ending in _FLURRY holds
 * an uppercase literal name for the same entry. The arrays for one kind of item are parallel, so
 * one index picks the same board, truck, wheel or level in every array of that kind. Every field
 * is public static and not readonly, so any code can reassign one and all later readers see the
 * new value.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Only static fields are declared, so nothing needs an instance. The field initializers have run
/// by the time any field is first read, and the arrays then stay in place for the rest of the run.
/// </summary>
public class EN_LANG
{

    /// <summary>
    /// Each character gets three fields, declared in this order: a title key, an uppercase _FLURRY
    /// literal and a bio key. The keys follow the pattern char_selection_&lt;name&gt;_title and
    /// char_selection_&lt;name&gt;_bio.
    /// </summary>
    public static string ZOEY_TITLE = "char_selection_zoey_title";
    /// <summary>
    /// Unlike ZOEY_TITLE, this value is the name itself in capitals, not an identifier of the
    /// char_selection_ form.
    /// </summary>
    public static string ZOEY_TITLE_FLURRY = "ZOEY";
    /// <summary>
    /// Only characters carry a bio key; the outfit entries below have title fields alone.
    /// </summary>
    public static string ZOEY_BIO = "char_selection_zoey_bio";
    



    public static string DARRYL_TITLE = "char_selection_darryl_title";
    public static string DARRYL_TITLE_FLURRY = "DARRYL";
    public static string DARRYL_BIO = "char_selection_darryl_bio";


    public static string LUCAS_TITLE = "char_selection_lucas_title";
    public static string LUCAS_TITLE_FLURRY = "LUCAS";
    public static string LUCAS_BIO = "char_selection_lucas_bio";


    public static string RACHEL_TITLE = "char_selection_rachel_title";
    public static string RACHEL_TITLE_FLURRY = "RACHEL";
    public static string RACHEL_BIO = "char_selection_rachel_bio";


    public static string TYLER_TITLE = "char_selection_tyler_title";
    public static string TYLER_TITLE_FLURRY = "TYLER";
    public static string TYLER_BIO = "char_selection_tyler_bio";



    /// <summary>
    /// The field prefix FED, the key word frederico and the literal FRED all differ, so a text
    /// search for one spelling will not find the other two.
    /// </summary>
    public static string FED_TITLE = "char_selection_frederico_title";
    public static string FED_TITLE_FLURRY = "FRED";
    public static string FED_BIO = "char_selection_frederico_bio";


    public static string JOYCE_TITLE = "char_selection_joyce_title";
    public static string JOYCE_TITLE_FLURRY = "JOYCE";
    public static string JOYCE_BIO = "char_selection_joyce_bio";


    public static string VICKY_TITLE = "char_selection_vicky_title";
    public static string VICKY_TITLE_FLURRY = "VICKY";
    public static string VICKY_BIO = "char_selection_vicky_bio";


    /// <summary>
    /// As with the FED fields, the prefix MAV and the key word maverick differ, so search for both
    /// forms when tracing where these fields are used.
    /// </summary>
    public static string MAV_TITLE = "char_selection_maverick_title";
    public static string MAV_TITLE_FLURRY = "MAVERICK";
    public static string MAV_BIO = "char_selection_maverick_bio";



    //-------------------------------------------------------------
    // OUTFITS TITLES
    //-------------------------------------------------------------

    public static string OUTFIT_1A_TITLE = "char_selection_outfit_1A_title";
    /// <summary>
    /// Outfits are numbered 1 to 9, each with an A and a B variant, giving 18 key-and-literal
    /// pairs. The number-letter part of each key, such as 1A, matches the field name.
    /// </summary>
    public static string OUTFIT_1A_TITLE_FLURRY = "POLO";

    public static string OUTFIT_1B_TITLE = "char_selection_outfit_1B_title";
    public static string OUTFIT_1B_TITLE_FLURRY = "SUIT & TIE";


    public static string OUTFIT_2A_TITLE = "char_selection_outfit_2A_title";
    public static string OUTFIT_2A_TITLE_FLURRY = "CLUB DJ";

    public static string OUTFIT_2B_TITLE = "char_selection_outfit_2B_title";
    public static string OUTFIT_2B_TITLE_FLURRY = "SCHOOL";


    public static string OUTFIT_3A_TITLE = "char_selection_outfit_3A_title";
    public static string OUTFIT_3A_TITLE_FLURRY = "RAT BONES";

    public static string OUTFIT_3B_TITLE = "char_selection_outfit_3B_title";
    public static string OUTFIT_3B_TITLE_FLURRY = "SUPREME";


    public static string OUTFIT_4A_TITLE = "char_selection_outfit_4A_title";
    public static string OUTFIT_4A_TITLE_FLURRY = "FLAMMABLE";

    public static string OUTFIT_4B_TITLE = "char_selection_outfit_4B_title";
    public static string OUTFIT_4B_TITLE_FLURRY = "FLY";


    public static string OUTFIT_5A_TITLE = "char_selection_outfit_5A_title";
    /// <summary>
    /// WINGED RIPPER here is also the literal for outfit 7A.
    /// </summary>
    public static string OUTFIT_5A_TITLE_FLURRY = "WINGED RIPPER";

    public static string OUTFIT_5B_TITLE = "char_selection_outfit_5B_title";
    public static string OUTFIT_5B_TITLE_FLURRY = "TORK TRUX";


    public static string OUTFIT_6A_TITLE = "char_selection_outfit_6A_title";
    public static string OUTFIT_6A_TITLE_FLURRY = "BONES BRIGADE";

    public static string OUTFIT_6B_TITLE = "char_selection_outfit_6B_title";
    public static string OUTFIT_6B_TITLE_FLURRY = "SHRED";


    public static string OUTFIT_7A_TITLE = "char_selection_outfit_7A_title";
    /// <summary>
    /// Repeats the 5A literal exactly, so this text alone cannot tell 7A from 5A; only the key
    /// strings differ between them.
    /// </summary>
    public static string OUTFIT_7A_TITLE_FLURRY = "WINGED RIPPER";

    public static string OUTFIT_7B_TITLE = "char_selection_outfit_7B_title";
    public static string OUTFIT_7B_TITLE_FLURRY = "LUMBERJACK";


    public static string OUTFIT_8A_TITLE = "char_selection_outfit_8A_title";
    public static string OUTFIT_8A_TITLE_FLURRY = "FREE SPIRIT";

    public static string OUTFIT_8B_TITLE = "char_selection_outfit_8B_title";
    public static string OUTFIT_8B_TITLE_FLURRY = "ROLLERDERBY";


    public static string OUTFIT_9A_TITLE = "char_selection_outfit_9A_title";
    public static string OUTFIT_9A_TITLE_FLURRY = "CIRCLE RAT";

    public static string OUTFIT_9B_TITLE = "char_selection_outfit_9B_title";
    public static string OUTFIT_9B_TITLE_FLURRY = "CLASSIC";



    //-------------------------------------------------------------
    // CUSTOMIZATIONS TITLES
    //-------------------------------------------------------------

    //BOARD
    public static string[] BOARD_TITLE = {
        "customization_select_board1_title",
        "customization_select_board2_title",
        "customization_select_board3_title",
        "customization_select_board4_title",
        "customization_select_board5_title",
        "customization_select_board6_title",
        "customization_select_board7_title",
        "customization_select_board8_title",
        "customization_select_board9_title",
        "customization_select_board10_title",
        "customization_select_board11_title",
        "customization_select_board12_title",
        "customization_select_board13_title",
        "customization_select_board14_title",
        "customization_select_board15_title",
        "customization_select_board16_title",
        "customization_select_board17_title",
        "customization_select_board18_title",
        "customization_select_board19_title",
        "customization_select_board20_title",
        "customization_select_board21_title",
        "customization_select_board22_title",
        "customization_select_board23_title",
        "customization_select_board24_title",
        "customization_select_board25_title",
        "customization_select_board26_title",
        "customization_select_board27_title",
        "customization_select_board28_title",
        "customization_select_board29_title", 
        "customization_select_board30_title"
    };

    /// <summary>
    /// Thirty entries, one per board, in the same order as BOARD_TITLE: index i pairs with key
    /// board(i+1), so index 4 gives customization_select_board5_title and HIPPIE STICK. Entries are
    /// not unique: LOGO DECK sits at indexes 0 and 13, and HANDS at 3 and 17, so the text cannot
    /// recover a single index. Index 19, FLYING DRAGON, keeps a trailing space, so an exact
    /// comparison with the same words without that space fails.
    /// </summary>
    public static string[] BOARD_TITLE_FLURRY = {
        "LOGO DECK",
        "POOL LIGHT RIPPER",
        "FLYING DRAGON 2",
        "HANDS",
        "HIPPIE STICK",
        "CHIN MASK NAVY",
        "BL RIPPER",
        "VATO RAT 3",
        "DIAMOND DRAGON 3",
        "TIE DYE SKULL & SWORD",
        "FUTURE PRIMITIVE",
        "WINGED SKULL",
        "GRAFFITI RIPPER",
        "LOGO DECK",
        "CHIN SKULL",
        "TIE DYE RIPPER",
        "CHIN MASK BLACK",
        "HANDS",
        "BL SKULL & SWORD",
        "FLYING DRAGON ",
        "NEW SCHOOL RIPPER",
        "TIE DYE BAN THIS DECK",
        "HOT ROD FLAMES",
        "BELIEVE",
        "SKULL & DAGGERS",
        "HOLIDAY DECK",
        "DILIGATIS",
        "VATO RAT 2",
        "HIPPIE SKELETON",
        "TELLATIX STUDIO"
    };

    /// <summary>
    /// Follows the same 30-entry order as the title arrays, but entry 0 is the English sentence
    /// Unlocked by default instead of a key. The keys start at board2_unlock, so index i still
    /// matches board i+1, and index 4 gives customization_select_board5_unlock. Entry 0 therefore
    /// differs in kind from the other 29.
    /// </summary>
    public static string[] BOARD_HOWTO = {
        "Unlocked by default", 
        "customization_select_board2_unlock",
        "customization_select_board3_unlock",
        "customization_select_board4_unlock",
        "customization_select_board5_unlock",
        "customization_select_board6_unlock",
        "customization_select_board7_unlock",
        "customization_select_board8_unlock",
        "customization_select_board9_unlock",
        "customization_select_board10_unlock",
        "customization_select_board11_unlock",
        "customization_select_board12_unlock",
        "customization_select_board13_unlock",
        "customization_select_board14_unlock",
        "customization_select_board15_unlock",
        "customization_select_board16_unlock",
        "customization_select_board17_unlock",
        "customization_select_board18_unlock",
        "customization_select_board19_unlock",
        "customization_select_board20_unlock",
        "customization_select_board21_unlock",
        "customization_select_board22_unlock",
        "customization_select_board23_unlock",
        "customization_select_board24_unlock",
        "customization_select_board25_unlock",
        "customization_select_board26_unlock",
        "customization_select_board27_unlock",
        "customization_select_board28_unlock",
        "customization_select_board29_unlock",
        "customization_select_board30_unlock"
    };

    //TRUCK

    public static string[] TRUCK_TITLE = {
        "customization_select_truck1_title",
        "customization_select_truck2_title",
        "customization_select_truck3_title",
        "customization_select_truck4_title",
        "customization_select_truck5_title",
        "customization_select_truck6_title",
        "customization_select_truck7_title",
        "customization_select_truck8_title",
        "customization_select_truck9_title",
        "customization_select_truck10_title"
    };

    /// <summary>
    /// Ten entries aligned with the ten keys of TRUCK_TITLE. Index 9, for example, pairs
    /// customization_select_truck10_title with TELLATIX and with truck10_unlock in TRUCK_HOWTO.
    /// </summary>
    public static string[] TRUCK_TITLE_FLURRY = {
        "RAW",
        "OG BATSTER",
        "BLACK SILVER",
        "RASTA",
        "PURPETRATOR",
        "BRUISER",
        "MEAN GREEN",
        "BLACK KNIGHT",
        "BLUE STEEL",
        "TELLATIX"
    };
    
    /// <summary>
    /// As with BOARD_HOWTO, entry 0 is plain English, and entries 1 to 9 are the keys truck2_unlock
    /// to truck10_unlock.
    /// </summary>
    public static string[] TRUCK_HOWTO = {
        "Unlocked by default", 
        "customization_select_truck2_unlock",
        "customization_select_truck3_unlock",
        "customization_select_truck4_unlock",
        "customization_select_truck5_unlock",
        "customization_select_truck6_unlock",
        "customization_select_truck7_unlock",
        "customization_select_truck8_unlock",
        "customization_select_truck9_unlock",
        "customization_select_truck10_unlock"
    };
    
    //WHEEL

    public static string[] WHEEL_TITLE = {
        "customization_select_wheel1_title",
        "customization_select_wheel2_title",
        "customization_select_wheel3_title",
        "customization_select_wheel4_title",
        "customization_select_wheel5_title",
        "customization_select_wheel6_title",
        "customization_select_wheel7_title",
        "customization_select_wheel8_title",
        "customization_select_wheel9_title",
        "customization_select_wheel10_title",
        "customization_select_wheel11_title",
        "customization_select_wheel12_title",
        "customization_select_wheel13_title",
        "customization_select_wheel14_title",
        "customization_select_wheel15_title"
    };

    /// <summary>
    /// Fifteen entries aligned with WHEEL_TITLE. Index 1 is GRIND FOR LIFE with a trailing space
    /// and index 8 is the same words without it, so the two differ only by that space; trimming the
    /// values would make them equal.
    /// </summary>
    public static string[] WHEEL_TITLE_FLURRY = {
        "BOWLRIDERS",
        "GRIND FOR LIFE ",
        "PO BEAR",
        "OVAL DRAGON",
        "GREASER",
        "RIPPER",
        "SKULL & SWORD",
        "BL SKULL & SWORD",
        "GRIND FOR LIFE",
        "ALL TERRAIN",
        "RAT PACK",
        "G-BONES",
        "STANDARD",
        "RAT BONES II",
        "FOREVER YOUNG"
    };


    /// <summary>
    /// Fifteen entries. Entry 0 is plain English, as in the board and truck lists, and entries 1 to
    /// 14 are the keys wheel2_unlock to wheel15_unlock.
    /// </summary>
    public static string[] WHEEL_HOWTO = {
        "Unlocked by default", 
        "customization_select_wheel2_unlock",
        "customization_select_wheel3_unlock",
        "customization_select_wheel4_unlock",
        "customization_select_wheel5_unlock",
        "customization_select_wheel6_unlock",
        "customization_select_wheel7_unlock",
        "customization_select_wheel8_unlock",
        "customization_select_wheel9_unlock",
        "customization_select_wheel10_unlock",
        "customization_select_wheel11_unlock",
        "customization_select_wheel12_unlock",
        "customization_select_wheel13_unlock",
        "customization_select_wheel14_unlock",
        "customization_select_wheel15_unlock"
    };
    
    


    //-------------------------------------------------------------
    // LEVELS TITLES
    //-------------------------------------------------------------

    public static string[] LEVEL_TITLE = { 
        "track_select_military_base_title",
        "track_select_ghost_town_title",
        "track_select_newyork_title",
        "track_select_trainstation_title",
        "track_select_campus_title",
        "track_select_ski_ressort_title",
        "track_select_mall_title",
        "track_select_beach_title",
    };

    /// <summary>
    /// Eight level names in a fixed order (military_base, ghost_town, newyork, trainstation,
    /// campus, ski_ressort, mall, beach) matching LEVEL_TITLE. Index 2, for example, gives
    /// track_select_newyork_title and SKATEOPOLIS. The trailing comma after the last entry adds no
    /// element, so Length is 8.
    /// </summary>
    public static string[] LEVEL_TITLE_FLURRY = { 
        "MOJAVE ARMY BASE",
        "MOTOR CITY PARK",
        "SKATEOPOLIS",
        "CENTRAL STATION",
        "UNION CAMPUS",
        "RED LODGE RESORT",
        "WEST PLAZA MALL",
        "FUNFAIR BEACH",
    };
    
    /// <summary>
    /// Same eight-level order, with an mm_location_ key for each level.
    /// </summary>
    public static string[] LEVEL_MM_TITLE = { 
        "mm_location_military_base_text",
        "mm_location_ghost_town_text",
        "mm_location_newyork_text",
        "mm_location_trainstation_text",
        "mm_location_campus_text",
        "mm_location_ski_ressort_text",
        "mm_location_mall_text",
        "mm_location_beach_text",
    };
    
    /// <summary>
    /// Leaderboard keys in the same eight-level order; unlike the other level arrays, these carry
    /// no _title or _text suffix.
    /// </summary>
    public static string[] LEVEL_LB_TITLE = { 
        "leaderboards_military_base",
        "leaderboards_ghost_town",
        "leaderboards_newyork",
        "leaderboards_trainstation",
        "leaderboards_campus",
        "leaderboards_ski_ressort",
        "leaderboards_mall",
        "leaderboards_beach",
    };

    /// <summary>
    /// Description keys ending in _desc, in the same order, so LEVEL_INFO[i] and LEVEL_TITLE[i]
    /// describe one level.
    /// </summary>
    public static string[] LEVEL_INFO = {
        "track_select_military_base_desc",
        "track_select_ghost_town_desc",
        "track_select_newyork_desc",
        "track_select_trainstation_desc",
        "track_select_campus_desc",
        "track_select_ski_ressort_desc",
        "track_select_mall_desc",
        "track_select_beach_desc",
    };
    
    /// <summary>
    /// Each LEVELn_TODO array holds five task keys for the level at index n-1 of the level arrays,
    /// so LEVEL1_TODO pairs with index 0 (military_base) and LEVEL8_TODO with index 7 (beach). They
    /// are eight separate fields rather than one array of arrays, so no index reaches them
    /// directly.
    /// </summary>
    public static string[] LEVEL1_TODO = { 
        "track_select_military_base_task1",
        "track_select_military_base_task2",
        "track_select_military_base_task3",
        "track_select_military_base_task4",
        "track_select_military_base_task5",
    };
    
     
    /// <summary>
    /// Five ghost_town tasks, with task1 to task5 at indexes 0 to 4.
    /// </summary>
    public static string[] LEVEL2_TODO = { 
        "track_select_ghost_town_task1",
        "track_select_ghost_town_task2",
        "track_select_ghost_town_task3",
        "track_select_ghost_town_task4",
        "track_select_ghost_town_task5",
    };
        
    public static string[] LEVEL3_TODO = { 
        "track_select_newyork_task1",
        "track_select_newyork_task2",
        "track_select_newyork_task3",
        "track_select_newyork_task4",
        "track_select_newyork_task5",
    };
            
    public static string[] LEVEL4_TODO = { 
        "track_select_trainstation_task1",
        "track_select_trainstation_task2",
        "track_select_trainstation_task3",
        "track_select_trainstation_task4",
        "track_select_trainstation_task5",
    };
    
    public static string[] LEVEL5_TODO = { 
        "track_select_campus_task1",
        "track_select_campus_task2",
        "track_select_campus_task3",
        "track_select_campus_task4",
        "track_select_campus_task5",
    };
            
    public static string[] LEVEL6_TODO = { 
        "track_select_ski_ressort_task1",
        "track_select_ski_ressort_task2",
        "track_select_ski_ressort_task3",
        "track_select_ski_ressort_task4",
        "track_select_ski_ressort_task5",
    };
    
     public static string[] LEVEL7_TODO = { 
        "track_select_mall_task1",
        "track_select_mall_task2",
        "track_select_mall_task3",
        "track_select_mall_task4",
        "track_select_mall_task5",
    };
    
     /// <summary>
     /// The trailing comma and blank line before the closing brace add nothing; this array still
     /// has five entries.
     /// </summary>
     public static string[] LEVEL8_TODO = { 
        "track_select_beach_task1",
        "track_select_beach_task2",
        "track_select_beach_task3",
        "track_select_beach_task4",
        "track_select_beach_task5",
     
    };
    
    

    /// <summary>
    /// Unlock keys for all eight levels. Unlike the board, truck and wheel lists, entry 0 here is a
    /// key, not plain English.
    /// </summary>
    public static string[] LEVEL_HOWTO = { 
        "track_select_military_base_unlock",
        "track_select_ghost_town_unlock",
        "track_select_newyork_unlock",
        "track_select_trainstation_unlock",
        "track_select_campus_unlock",
        "track_select_ski_ressort_unlock",
        "track_select_mall_unlock",
        "track_select_beach_unlock",
    };


    /// <summary>
    /// Twenty-four tip keys, from loading_tips1 at index 0 through loading_tips24 at index 23. This
    /// field is a List rather than an array, so any code can Add, Remove or Clear entries, and
    /// every later reader sees the changed Count.
    /// </summary>
    public static List<string> TIPS_STRING = new List<string>
    {
		"loading_tips1",
        "loading_tips2",
		"loading_tips3",
		"loading_tips4",
		"loading_tips5",
		"loading_tips6",
		"loading_tips7",
		"loading_tips8",
		"loading_tips9",
		"loading_tips10",
		"loading_tips11",
		"loading_tips12",
		"loading_tips13",
		"loading_tips14",
		"loading_tips15",
		"loading_tips16",
		"loading_tips17",
		"loading_tips18",
		"loading_tips19",
		"loading_tips20",
		"loading_tips21",
		"loading_tips22",
		"loading_tips23",
		"loading_tips24"		
    };

	
	
	/// <summary>
	/// Five keys written in mixed case with capitals, unlike the lowercase keys elsewhere in this
	/// class.
	/// </summary>
	public static string[] ACHIEVEMENT_INFO = {
		"Minimum_Score",
		"Secret_Area",
		"Special_Trick",
		"Find_All_HiddenItems",
		"Minimum_ComboScore"
	};
	
	//-------------------------------------------------------------
	// POPUP
	//-------------------------------------------------------------

    public static string RETURN_TEXT = "popup_return_title";
    /// <summary>
    /// Every popup heading key in this group ends in _title, even where the field name ends in
    /// TEXT, as with COMBO_TEXT.
    /// </summary>
    public static string ERASE_TITLE = "popup_erase_title";
    public static string RESET_TITLE = "popup_reset_title";
    public static string ACHIEVEMENT_TEXT = "popup_achievements_title";
    public static string HOWTO_TEXT = "popup_how_to_title";
    public static string BUY_EXP_TITLE = "popup_buy_exp_title";
    public static string ITEM_PURCHASE_TITLE = "popup_item_purchase_title";
    public static string PURCHASE_TITLE = "popup_purchase_title";
    public static string MM_CONNECTION_TITLE = "popup_mm_connection_title";
    public static string MM_SESSION_TITLE = "popup_mm_session_settings_title";
    public static string COMBO_TEXT = "popup_combo_title";
    public static string CAREER_TEXT = "popup_career_title";
    public static string LOCK_TEXT = "popup_lock_title";
    public static string WARNING_TEXT = "popup_warning_title";
    public static string PROFILE_TITLE_TEXT = "popup_profile_title_title";
    public static string PROFILE_DETAIL_TEXT = "popup_profile_detail_title";
    public static string HELP_TEXT = "popup_help_title";
    /// <summary>
    /// The key is written popup_sucessful_title; POPUP_SUCESSFUL_TITLE near the end of the class
    /// holds the same string.
    /// </summary>
    public static string SUCCESSFUL_TEXT = "popup_sucessful_title";
    public static string FAILED_TEXT = "popup_failed_title";
    public static string CONFIRM_TITLE = "popup_confirm_title";
    public static string LB_TITLE = "popup_lb_title";
    public static string BEST_COMBO_TEXT = "popup_best_combo_title";
    public static string TOTAL_CAREER_TEXT = "popup_career_total_title";
    public static string TIPS_TITLE = "popup_tips_title";
    public static string TUTORIAL_TITLE = "popup_tutorial_title";
	public static string IMPORTANT_TITLE = "popup_important_title";
	public static string OPTION_TITLE = "popup_options_title";
	
	/// <summary>
	/// The popup body keys, ending in _text, start here.
	/// </summary>
	public static string ARE_YOU_SURE = "popup_are_you_text";
	public static string NOT_VALID_NAME = "popup_not_valid_text";
	public static string OPTION_CANCEL = "popup_option_cancel_text";
	public static string CHARACTER_LOCKED = "popup_character_locked_text";
	public static string EMPTY_EXP = "popup_empty_exp_text";
	public static string OPEN_URL = "popup_open_url_text";
	
	public static string TUTORIAL_START = "popup_tutorial_start_text";
	public static string NEW_PROFILE = "popup_new_profile_text";
	public static string CONNECTING_WAIT = "popup_connecting_wait_text";
	public static string EMAIL_WARNING = "popup_email_wrong_text";
	public static string RESET_DATA = "popup_reset_data_text";
	public static string LOCKED_INFO = "popup_locked_info_text";
	public static string QUALITY_WARNING = "popup_quality_warning_text";
	
	/// <summary>
	/// The success keys for the two posting targets and for email come before the two failure keys;
	/// this list has no failure key for email.
	/// </summary>
	public static string FB_POST_DONE = "popup_fb_post_done_text";
	public static string TW_POST_DONE = "popup_tw_post_done_text";
	public static string EMAIL_SENT = "popup_email_sent_text";
	public static string FB_POST_FAILED = "popup_fb_post_failed_text";
	public static string TW_POST_FAILED = "popup_tw_post_failed_text";
	public static string UNABLE_TO_CONNECT = "popup_unable_to_connect_text";
	public static string UPGRADING_INFO = "popup_upgrade_info_text";

    public static string ONPURCHASE_ITEM = "popup_on_purchase_item_text";

    public static string AUTO_SUBMIT = "popup_auto_submit_text";
    public static string SESSION_INFO = "popup_session_info_text";
    public static string SESSION_INFO_TWITTER = "popup_session_info_text_twitter";
    
    public static string TUTORIAL_INFO = "popup_tutorial_info_text";
    public static string IN_APP_ERROR = "popup_inapp_error_text";
    
    public static string INVALID_APP = "popup_invalid_app_text";
    public static string QUIT_APP = "popup_quit_app_text";
    public static string CONNECTION_ERROR = "popup_connection_error_text";
    
    public static string INTERNET_PERMISSION = "popup_internet_permission_text";

    /// <summary>
    /// Unlike its neighbours, this key starts with in-app_text and contains a hyphen, so it does
    /// not follow the popup_ naming.
    /// </summary>
    public static string EXPERIENCE_POINTS = "in-app_text_amount_added";
    
    public static string LITE_TO_FULL = "popup_lite_to_full_text";
    
    public static string IAP_RESTORED = "popup_inapp_restore_text";

    public static string POPUP_BTN_OK = "popup_btn_ok";
    /// <summary>
    /// This field and the three after it hold the same strings as IN_APP_ERROR, NOT_VALID_NAME,
    /// SUCCESSFUL_TEXT and WARNING_TEXT. They are separate fields, so reassigning one leaves its
    /// twin unchanged.
    /// </summary>
    public static string POPUP_INAPP_ERROR_TEXT = "popup_inapp_error_text";
    public static string POPUP_NOT_VALID_TEXT = "popup_not_valid_text";
    public static string POPUP_SUCESSFUL_TITLE = "popup_sucessful_title";
    public static string POPUP_WARNING_TITLE = "popup_warning_title";
    /// <summary>
    /// Heading and body keys for the same message, kept as a pair.
    /// </summary>
    public static string TEXT_ENABLE_GC = "text_enable_gc";
    public static string TEXT_ENABLE_GC_BODY = "text_enable_gc_body";
}
