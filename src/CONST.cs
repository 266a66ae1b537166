using UnityEngine;

public class CONST {

	//	Global offset value for the UI debug info
	public const int DEBUG_STATE_OFFSET = 150;

	//	This const defines the acceleration rate of a falling object.
	public const float GRAVITY = 1.5f;

	//	This const defines the scale ratio of the grind line
	//	when its height is mapped to the score multiplier.
	public const float S_RATIO_GRIND = 0.005f;

	//	How long to bank combo points before total them up into score.
	public const float COMBOBANKTIME = 2.5f;

	//	How long to bank trick points before total them up into combo.
	public const float TRICKBANKTIME = 1f;

	//	This const when trick is executed your are unable
	//	to read more animations for specified amount of seconds	
	public const float COMBOBLOCKTIME = 0.1f;

	/// <summary>
	/// Captures the switch stance multiplier amount.
	/// </summary>
	public const float SWITCH_STANCE_MULTIPLIER = 0.2f;

	/// <summary>
	/// Captures the min value of scoring speed.
	/// </summary>
	public const float SCORING_SPEED_MIN = 0.0f;

	/// <summary>
	/// Captures the max value of scoring speed.
	/// </summary>
	public const float SCORING_SPEED_MAX = 1.5f;

	/// <summary>
	/// Captures the speed score min.
	/// </summary>
	public const float SPEED_SCORE_MIN = 0.0f;

	/// <summary>
	/// Captions the speed score max.
	/// </summary>
	public const float SPEED_SCORE_MAX = 1.0f;

	/// <summary>
	/// Caption the time to wait before automatic time out IAP online mode!
	/// </summary>
	public const float IAP_TIME_OUT = 10f;

	#region GAME RELATED

	public static GameState GAME_STATE = GameState.UI;
	public static eDebugState DEBUG_STATE = eDebugState.none;

	//	Defines the players playing hand preferences in-game
	//	Could be left or right!
	public static PlayingHand PLAYING_HAND = PlayingHand.RightHanded;
	
	//	Capture the player's steering mode preferences
	//	Could be virtual controller(digital/analog) or rotation based (not implemented yet)
	public static SteeringSystem STERRING_TYPE = SteeringSystem.STICK;
	public static int APP_RUN_COUNT = 0;
	public static int MAX_PLAYER_NAME_LENGTH = 12;
	public static int MAX_PLAYER_EMAIL_LENGTH = 22;
	public static int UNLIMITED_PTS_KEY = 999999;
	/// <summary>
	/// This caps career points. It is a long, because the value is larger than an int can hold.
	/// </summary>
	public static long MAX_CAREER_POINTS = 99999999999L;
	public static bool IS_BILLING_SUPPORTED = false;

	public static string APP_NAME = "Skateboard Party 3";

	//	Total pop up counts for enable full version
	public static int SHOW_POP_UP_AFTER = 8;

	/// <summary>
	/// Capture the ration that need to set for the width
	/// </summary>
	public static float BASE_WIDTH = 480f;

	/// <summary>
	/// Capture the ration that need to set for the Height
	/// </summary>
	public static float BASE_HEIGHT = 320f;

	/// <summary>
	/// Captures the width ratio.
	/// </summary>
	public static float WIDTH_RATIO = 1f;

	/// <summary>
	/// Captures the height ratio.
	/// </summary>
	public static float HEIGHT_RATIO = 1f;

	/// <summary>
	/// Captures the type of device that app is running
	/// </summary>
	public static UIType GAME_UI = UIType.UIIphone;

	/// <summary>
	/// Capture the delta ration for prefabs
	/// </summary>
	public static float DELTA_RATIO = 1f;
	
	//	Define difficulty level for overall game
	public static DIFFICULTY_MODE GAME_DIFFICULTY = DIFFICULTY_MODE.EASY;

	/// <summary>
	/// The left hand position offset.
	/// This value is used to show all UI information and higher
	/// layer information on specific region based on you hand preferences.
	/// </summary>
	public static Vector3 LEFT_HAND_POSITION_OFFSET = new Vector3(21.6f, 0, 0);
	
	//	Physics Constant Data
	//	Player
	public static float BAILLING_ANGLE = 75f;
	public static float BAILING_MIN_SPPED = 1.8f;
	public static float ANGLE_LOW_SPEED_SKETCHY = 45f;
	public static float ANGLE_LOW_SPEED_BAIL = 80f;
	public static float ANGLE_LOW_SPEED_SKETCHY_HIGH = 100f;
	public static float ANGLE_LOW_SPEED_STANCE = 135f;
	public static float ANGLE_SPEED_SKETCHY = 45f;
	public static float ANGLE_SPEED_BAIL = 75f;
	public static float ANGLE_SPEED_SKETCHY_HIGH = 110f;
	public static float ANGLE_SPEED_STANCE = 135f;
	public static float SPECIAL_AREA_VAILD_TIME = 5f;
	public static float PICKUP_ITEM_SPEED = 100f;
	public static float MAGNITUDE_FACTOR = 7f;
	public static float GRAB_HOLD_TIME = 0.01f;
	public static float GRIND_HOLD_TIME = 0.01f;
	public static float KICK_HOLD_TIME = 0.01f;	
	public static float OLLIE_HOLD_TIME = 0.01f;
	/// <summary>
	/// The push speed range runs from MIN_PUSH_SPEED to MAX_PUSH_SPEED, so MIN must stay below MAX.
	/// </summary>
	public static float MIN_PUSH_SPEED = 0.025f;
	/// <summary>
	/// The push speed cap must stay above 0.02. Smaller values can leave the player almost stopped
	/// until an input such as an ollie moves them.
	/// </summary>
	public static float MAX_PUSH_SPEED = 1f;	// MAX_PUSH_SPEED must greater than 0.02f, smaller number will make some issue
												// In rare case, player will stay unocssionly almost stop until player call a valid input(such as call O'ile that can move player)
	public static float MIN_ROT_SMOOTHING = 0.4f;
	public static float MAX_ROT_SMOOTHING = 0.8f;
	public static float VERT_SPIN_RATE = 10f;
	public static float MIN_SPIN_RATE = 6f;
	public static float MAX_SPIN_RATE = 12f;
	public static float MIN_SPEDD_BREAK_FX = 0.4f;
	public static float SHADOW_STRETCH_X_FACTOR = 1f;
	public static float SHADOW_STRETCH_Z_FACTOR = 2f;
	public static float SHADOW_STRETCH_X_OFFSET = 10f;
	public static float SHADOW_STRETCH_Z_OFFSET = 10f;
	public static int BAIL_FX_COUNT = 5;
	public static int INACTIVE_FX_COUNT = 5;
	public static int TRICK_FX_COUNT = 5;
	public static float MOVING_FRONT_RAY = 10f;
	public static float MOVING_LEFT_RAY = 10f;
	public static float MOVING_RIGHT_RAY = 10f;
	public static float BUMP_SPEED_FACTOR = 1f;
	public static int BUMP_RESET_COUNT = 5;
	public static float BUMP_TIME_FRAME = 5f;
	public static float SPEED_AFTER_BUMP = 0.4f;

	public static int GAME_TIME = 150;
	public static int MM_GAME_TIME = 60;

	public static int LONG_SWIPE_DX = 10;
	public static int SHORT_SWIPE_DX = 5;

	public static float WALL_BOUNCE_INPUT_LOCK = 0.4f;
	public static float BOUNCE_INPUT_LOCK = 0.4f;
	public static float VERT_INPUT_LOCK = 0.4f;
	public static float SWITCH_JUMP_ANGLE = 15f;
	public static float BUMP_ANGLE = 40f;
	public static float WORLD_TO_SCORE_SCALE = 0.07f;
	public static int SKATE_BOARD_VO_COUNT = 8;
	public static long MAX_TRICK_POINTS = 14999999L;
	/// <summary>
	/// This is a long for the same reason: the total-points cap is far past the int range.
	/// </summary>
	public static long MAX_TOTAL_POINTS = 999999999999L;
	public static long MIN_MONSTER_SCORE = 70000L;
	public static long MIN_MEGA_SCORE = 30000L;
	public static long MIN_SICK_SCORE = 10000L;
	public static long MIN_AWESOME_SCORE = 700L;
	public static float MAX_PUSH_ANGLE = 50.0f;
	public static float GRIND_SPEED_FACTOR = 3;
	public static float GRIND_MIN_SPEED = 1.5f;
	public static float GRIND_MAX_SPEED = 3f;
	public static float GRIND_MIN_SPEED_FOR_GRIND = 0.3f;
	public static float GRIND_PLAYER_MIN_DISTANCEXZ = 10f;
	public static float GRIND_PLAYER_MIN_DISTANCEY_ABOVE = 9f;
	public static float GRIND_PLAYER_MIN_DISTANCEY_BELOW = -6f;
	public static float GRIND_SCORE_MULT_PER_SECOND = 4f;
	public static float MANUAL_SCORE_MULT_PER_SECOND = 2f;
	public static float GRAB_SCORE_MULT_PER_SECOND = 6f;
	public static float PLANT_SCORE_MULT_PER_SECOND = 6f;
	public static float BUMP_RESET_SPEED = 0.4f;
	public static float MIN_STEER_FACTOR = 0.84f;
	public static float MAX_STEER_FACTOR = 1.05f;
	public static float UI_ANIM_INTERVEL = 7f;
	public static float BUMP_RESET_TIME = 2f;
	public static float BUMP_Y_OFFSET = 5f;
	public static float CAM_SPEED_FX_DIST = 0f;
	public static float CAM_SPEED_FX_TIME = 0f;
	public static float VERT_LOCK_TIME = 2f;

	// Set spin delay to be greater than zero to guarantee the particles to be present on the screen at least for 5 sec
	public static float SPIN_DELAY = 5f;

	public static float BURST_SPEED_PER = 15f;
	public static float BURST_MULTI_FACTOR = 2f;
	public static float STICK_RADIUS_IPHONE = 4.5f;
	public static float STICK_RADIUS_IPAD = 3f;
	public static float INTRO_CAM_TIME = 3f;
	public static float INTRO_CAM_SPEED = 10f;
	public static float INTRO_CAM_FOV = 45f;
	public static int REPEAT_POOL_SIZE = 3;
	public static int ONLINE_MM_TIME_OUT = 20;

	/// <summary>
	/// Captures the purchase button scale.
	/// </summary>
	public static Vector3 PURCHASE_BUTTON_SCALE = new Vector3(1.25f, 2f, 1f);

	/// <summary>
	/// Captures the back continue button scale.
	/// </summary>
	public static Vector3 BACK_CONTINUE_BUTTON_SCALE = new Vector3(2f, 2.5f, 1f);
	public static float SWITCH_CONTROLLER_ANGLE = 15f;
	public static float SWITCH_CONTROLLER_PRESSURE = 0.9f;
	
	#endregion
	
	#region CAMERA PHYSICS RELATED
	public static float MIN_ROTATION = 8f;
	public static float MAX_ROTATION = 40f;
	public static float LOW_SPEED_ROTATION_SMOOTH = 5f;
	public static float HIGH_SPEED_ROTATION_SMOOTH = 18f;
	public static float MIN_SPEED_FACTOR = 0.1f;
	public static float MAX_SPEED_FACTOR = 1.8f;
	public static float STEERING_X_DEAD_ZONE = 1.4f;
	public static float STEERING_Y_DEAD_ZONE = 0.75f;
	public static float ACCEL_DEAD_ZONE = 0.2f;
	public static float SPEEDING_FACTOR = 0.02f;
	public static float BRAKING_FACTOR = 55f;
	#endregion
	
	#region **MainMenu******
	
	/// <summary>
	/// Caption the main menu music delay value.
	/// On The MainMenu Level after waiting for a while the Background music will be started to
	/// play, this variable will be captured the amount of delay before music start playing!
	/// in Seconds.
	/// </summary>
	public static float MAIN_MENU_MUSIC_DELAY = 0f;

	/// <summary>
	/// Captures the main menu music show time.
	/// </summary>
	public static float MAIN_MENU_MUSIC_SHOW_TIME = 5f;
	#endregion
	
	#region OPTION
	//Option
	public static int MAX_CHARACTER_LITE = 4;
	/// <summary>
	/// There are five volume steps from silent to full. A stored level is expected to index into
	/// this array, 0 to 4.
	/// </summary>
	public static float[] VOLUME_FACTOR = {0.00f, 0.25f, 0.50f, 0.75f, 1.00f};

	/// <summary>
	/// The ask for google authentication once flag.
	/// This flag capture the first time google Authentication dialog needs to present
	/// to the user and higher level game need call for the first time.
	/// </summary>
	public static bool ASK_GC_AUTHENTICATION = true;
	#endregion
	
	#region SESSION RESULT
	public static float SESSION_TIME_ROLLING_TIME = 2f;
	#endregion
	
	#region NETWORK
	public static AppType APP_VERSION_TYPE = AppType.lite;
	
	/// <summary>
	/// Captures the App Type [Full,Amazon,Lite]
	/// Default App type is LITE
	/// </summary>
	public static AppType APP_TYPE = AppType.lite;

	//	The free edition, the one that shows ads.
	public const AppType APP_TYPE_FREE = AppType.lite;

	/// <summary>
	/// Captures the android target.
	/// </summary>
	public static CONST.AndroidTarget ANDROID_TARGET = CONST.AndroidTarget.GooglePlay;

	/// <summary>
	/// The hide network debug.
	/// Use for release to hide network debug stuff
	/// </summary>
	public static bool HIDE_NETWORK_DEBUG = true;

	/// <summary>
	/// In the local mode, Time out flag captures the every time needs to wait for a destroyed 
	/// on the server!
	/// </summary>
	public static float TIME_OUT = 30f;

	/// <summary>
	/// In this game several different game may defines and will play with the user!
	/// This variable captures the type of Game mode that app is currently running!	
	/// </summary>
	public static GameMode GAME_MODE = GameMode.UnDefine;

	/// <summary>
	/// Captures game mode for network stuff!
	/// offline Vs online
	/// </summary>
	public static eNetworkMode SESSION_MODE = eNetworkMode.None;

	/// <summary>
	/// Captures the char LM proj value.
	/// </summary>
	public static Vector2 CHAR_LM_PROJ = new Vector2(1f, 1f);

	/// <summary>
	/// Captures the char LM update value.
	/// </summary>
	public static float CHAR_LM_UPDATE = 10f;
	
	#endregion

	
	#region UINames**********
	public static string INTRO_SCENE = "RR_Intro";
	public const string INTRO_LOADING = "IntroLoading";
	public static string MAIN_MENU = "main_menu";
	public static string CHARA_MOD = "character_mod";
	public static string SKATE_MOD = "skateboard_mod";
	public static string LEVEL_SELECTION = "track_selection";
	public static string OPTION_MENU = "option_menu";
	public static string EXTRAS_MENU = "extras_menu";
	public static string SESSION_RESULT = "session_results";
	public static string SKATE_SHOP = "skate_shop";
	public static string MULTI_PLAYER = "multi_player";
	public static string LEADER_BOARD = "leader_board";
	public static string CONGRATS = "congrats";
	public static string TUTORIAL = "tutorial";
	public static string DUMMY_SCENE = "dummy_scene";
	public static string UPGRADE_LITE = "upgrade";
	public static string ACHIEVEMENTS = "achievements";
	public static string BOARD_MOD = "board_mod";
	/// <summary>
	/// This starts empty and is filled in elsewhere before a scene change uses it.
	/// </summary>
	public static string NEXT_LEVEL = string.Empty;

	#endregion
	
	#region GAME LEVEL**********
	
	public static string LEVEL_TEX_ROOT = "Textures/levels/";
	public static string UI_PREFAB_BASE_PATH = "Prefabs/UI/";

	/// <summary>
	/// Captures the play 30 at 60 hz flag 
	/// </summary>
	public static bool USE_MM_VMC_TIME = false;
	#endregion
	
	#region **App Default Value**********
	
	static SkateboardPlayerProfile playerProfile = null;
	private static bool isGlobalInit = false;	
	#endregion
	
	
	
	
	#region **APP Player Pref **********
	
	public static string KEY_PREV_SCENE = "KEY_PREV_SCENE";
	public static string KEY_CURRENT_SCENE = "KEY_CURRENT_SCENE";
	public static string KEY_LEADERBOARD_LOADER = "KEY_LEADERBOARD_LOADER";
	public static string KEY_STICK_BASE_OFFSET = "KEY_STICK_BASE_OFFSET";
	public static string KEY_STICK_OFFSET = "KEY_STICK_OFFSET";
	public static string KEY_STICK_LOCK = "KEY_STICK_LOCK";
	public static string KEY_UI_LAYOUT = "KEY_UI_LAYOUT";
	public static string KEY_UI_OPACITY = "KEY_UI_OPACITY";
	public static string KEY_UI_PLAYING_HAND = "KEY_UI_PLAYING_HAND";
	public static string KEY_PLAY_COUNT = "KEY_PLAY_COUNT";
	public static string KEY_GRAB_BUTTON = "KEY_GRAB_BUTTON";
	public static string KEY_GRIND_BUTTON = "KEY_GRIND_BUTTON";
	public static string KEY_KICK_BUTTON = "KEY_KICK_BUTTON";
	public static string KEY_OLLIE_BUTTON = "KEY_OLLIE_BUTTON";
	public static string KEY_APP_RUN_COUNT = "KEY_APP_RUN_COUNT";
	/// <summary>
	/// Some keys do not follow the KEY_ naming pattern. Renaming any key string loses the values
	/// already saved under the old name.
	/// </summary>
	public static string KEY_PLAYER_PROFILE = "HP_Unique_Profile";
	public static string KEY_PLAYER_EXP_POINT = "KEY_PLAYER_EXP_POINT";
	public static string KEY_PLAYER_CAREER_POINT = "KEY_PLAYER_CAREER_POINT";
	public static string KEY_PLAYER_CHAR_ID = "HP_Player_Character_Id";
	public static string KEY_TOURNAMENT_CHARACTER = "KEY_TOURNAMENT_CHARACTER";
	public static string KEY_TOURNAMENT_COMPLETE = "KEY_TOURNAMENT_COMPLETE";
	public static string KEY_CHARACTER_SPEED_ADDON = "KEY_CHARACTER_SPEED_ADDON";
	public static string KEY_CHARACTER_AIR_ADDON = "KEY_CHARACTER_AIR_ADDON";
	public static string KEY_CHARACTER_LANDING_ADDON = "KEY_CHARACTER_LANDING_ADDON";
	public static string KEY_CHARACTER_OLLIE_ADDON = "KEY_CHARACTER_OLLIE_ADDON";
	public static string KEY_CHARACTER_BALANCE_ADDON = "KEY_CHARACTER_BALANCE_ADDON";
	public static string KEY_CHARACTER_SPIN_ADDON = "KEY_CHARACTER_SPIN_ADDON";
	public static string KEY_CHARACTER_OUTFIT = "KEY_CHARACTER_OUTFIT";
	public static string KEY_CHARACTER_BOARD = "KEY_CHARACTER_BOARD";
	public static string KEY_CHARACTER_TRUCKS = "KEY_CHARACTER_TRUCKS";
	public static string KEY_CHARACTER_WHEELS = "KEY_CHARACTER_WHEELS";
	public static string KEY_PICKED_ITEM = "KEY_PICKED_ITEM";
	public static string KEY_STANCE_STATE = "KEY_STANCE_STATE";
	public static string KEY_LEVEL_INDEX = "KEY_LEVEL_INDEX";
	public static string KEY_HOME_OR_AWAY = "KEY_HOME_OR_AWAY";
	public static string KEY_PLAYER_CURRENT_PROFILE = "KEY_PLAYER_CURRENT_PROFILE";
	public static string KEY_PROFILE_CONGRATS = "KEY_PROFILE_CONGRATS";
	public static string KEY_PROFILE_SESSION_INFO = "KEY_PROFILE_SESSION_INFO";
	public static string KEY_PROFILE_FB_BONUS = "KEY_PROFILE_FB_BONUS";
	public static string KEY_PROFILE_TWITTER_BONUS = "KEY_PROFILE_TWITTER_BONUS";
	public static string KEY_FACEBOOK_EMAIL = "KEY_FACEBOOK_EMAIL";
	public static string KEY_PROFILE_EMAIL = "KEY_PROFILE_EMAIL";
	public static string KEY_PROFILE_TUTORIAL = "KEY_PROFILE_TUTORIAL";
	public static string KEY_PROFILE_MM_TIPS = "KEY_PROFILE_MM_TIPS";
	public static string KEY_CHAR_TIPS = "KEY_CHAR_TIPS";
	public static string KEY_ITEMS_TIPS = "KEY_ITEMS_TIPS";
	public static string KEY_FIRE_TV_TIPS = "KEY_FIRE_TV_TIPS";
	public static string KEY_MUSIC_LEVEL = "KEY_MUSIC_LEVEL";
	public static string KEY_SOUND_LEVEL = "KEY_SOUND_LEVEL";
	public static string KEY_LB_DEFAULT = "KEY_LB_DEFAULT";
	public static string KEY_AUTO_SUBMIT = "KEY_AUTO_SUBMIT";
	public static string KEY_STEERING_MODE = "KEY_STEERING_MODE";
	public static string KEY_TRUCKS_TYPE = "KEY_TRUCKS_TYPE";
	public static string KEY_QUALITY_LEVEL = "KEY_QUALITY_LEVEL";
	public static string KEY_VIDEO_RECORD = "KEY_VIDEO_RECORD";
	public static string KEY_LOCAL_SCORE_COUNTER = "KEY_LOCAL_SCORE_COUNTER";
	public static string KEY_REMEMBER_TWITTER_INFO = "KEY_REMEMBER_TWITTER_INFO";
	public static string KEY_TWITTER_NAME = "KEY_TWITTER_NAME";
	public static string KEY_TWITTER_PWD = "KEY_TWITTER_PWD";
	public static string KEY_LOADING_INDEX = "KEY_LOADING_INDEX";
	public static string KEY_INTERNET_PERMISSION = "KEY_INTERNET_PERMISSION";
	public static string KEY_UNLIMITED_PTS = "KEY_UNLIMITED_PTS";
	public static string KEY_APP_IAP_RESTORE = "KEY_APP_IAP_RESTORE";
	public static string KEY_GAME_STATE = "KEY_GAME_STATE";
	public static string KEY_RESTORATION = "KEY_RESTORATION";
	public static string KEY_BEST_LOCAL_SCORE = "KEY_BEST_LOCAL_SCORE";
	public static string KEY_IAP_RESTORED = "KEY_IAP_RESTORED";

	/// <summary>
	/// Captures the if level check enabled.
	/// </summary>
	public static bool ENABLE_LVL_CHECK = false;
	public static bool PIXEL_PERFECT = false;
	public static bool IAB_RESTORE_ENABLE = true;
	public static string APP_PLATFORM = "android";
	#endregion
	
	#region GLOBAL METHOD
	public static string GetCharLMPath(int levelIndex)
	{		
		// This passes straight through to LevelGraphics for the given level index.
		return LevelGraphics.GetCharacterLightmapName(levelIndex);
	}
	
	/// <summary>
	/// Gets the resolution text.
	/// </summary>
	/// <returns>
	/// The resolution text.
	/// </returns>
	public static string GetResolutionText()
	{
		switch(GAME_UI)
		{
		case UIType.UIIphone:
			return "960";
		case UIType.UIRetina:
			return "960";
		case UIType.UIIpad:
			return "1024";
		case UIType.UIIpadRetina:
			return "1024";
		case UIType.UIIphone5:
			return "1136";
		case UIType.UIOther:
		default:
			// UseCompressedPrefabs always returns false, so the folder is always "1280".
			return UseCompressedPrefabs() ? "1280C" : "1280";
		}
	}

	/// <summary>
	/// Uses the compressed prefabs.
	/// </summary>
	/// <returns><c>true</c> if this instance use compressed prefabs; otherwise, <c>false</c>.</returns>
	private static bool UseCompressedPrefabs()
	{
		return false;
	}

	/// <summary>
	/// Gets the base resolution.
	/// </summary>
	/// <returns>
	/// The base resolution.
	/// </returns>
	public static Vector2 GetBaseResolution()
	{
		switch(GAME_UI)
		{
		case UIType.UIIphone:
		case UIType.UIRetina:
			return new Vector2(960f, 640f);
		case UIType.UIIpad:
		case UIType.UIIpadRetina:
			return new Vector2(1024f, 768f);
		case UIType.UIIphone5:
			return new Vector2(1136, 640);
		case UIType.UIOther:
		default:
			// The default 1280x760 is the base that every aspect ratio computed in InitGlobal is
			// measured against.
			return new Vector2(1280f, 760f);
		}
	}

	/// <summary>
	/// Managers all global variable defaults
	/// </summary>
	public static bool InitGlobal()
	{
		// Only the first call does the setup and returns true; later calls return false at once.
		// The flag is set before any work, so a call that comes in while the setup below is still
		// running also returns false.
		if(isGlobalInit)
		{
			return false;
		}
		isGlobalInit = true;

		//	At the moment the RRCore structure has to be in here!
		//	Do NOT change Plz!

		RRCore.Instance.Create();
		// RRCore must be created before the profile is read here. Moving this read or the Create
		// call changes what the profile manager sees.
		playerProfile = SkateboardPlayerProfileManager.Instance.GetCurrentProfile();
		playerProfile.IsUsingOwnMusic = ToggleValue.OFF;
		UIManager.isMultitouchEnabled = false;
		
		//	Captures the Watth and Height ratio
		//	this could be used for all different UI stuff
		WIDTH_RATIO = (float)RRPlugin.RRScreen.Width / BASE_WIDTH;
		HEIGHT_RATIO = (float)RRPlugin.RRScreen.Height / BASE_HEIGHT;

		//!!!!!!!!!!!!!!!!!!!!!!!!!!
		//Check for iPhone5 .
		//Do NOT change this values	
		float baseUIXIphone5 = 1136f;				//iPhone5
		float baseUIYIphone5 = 640f;

		float baseUIXIpad = 1024f;					//iPad
		float baseUIYIpad = 768f;

		float baseRatioIpad = (float)(baseUIXIpad / baseUIYIpad);
		float currentRatio = (float)RRPlugin.RRScreen.Width / RRPlugin.RRScreen.Height;

		//Set the type of software!!!
		DEVICE.ProfileDevice();
		//Check APP RUN COUNT Here!
		int runCount = PlayerPrefsExt.GetInt(KEY_APP_RUN_COUNT, 0);
		PlayerPrefsExt.SetInt(KEY_APP_RUN_COUNT, runCount+1);
		APP_RUN_COUNT = runCount+1;

		// Only a lite build can be promoted to full at runtime, and only when the current profile
		// says the full version was bought. Any other build keeps the APP_TYPE it was given.
		if(APP_VERSION_TYPE == AppType.lite)
		{
			APP_TYPE = playerProfile.IsFullPurchased ? AppType.full : AppType.lite;
		}

		int ratio = 1;
		DELTA_RATIO = 1f;
		

		//!!!!!!!
		//Check game UI Values here!
		if(RRPlugin.RRScreen.Width%480 == 0 && RRPlugin.RRScreen.Height%320 == 0)
		{
			ratio = RRPlugin.RRScreen.Width/480;
			if(ratio == 1){
				GAME_UI = UIType.UIIphone;
			}else{
				GAME_UI = UIType.UIRetina;
			}
		}else if(RRPlugin.RRScreen.Width%320 == 0 && RRPlugin.RRScreen.Height%480 == 0)
		{
			// This is the portrait form of the branch above, so the scale is taken from the height
			// instead of the width.
			ratio = RRPlugin.RRScreen.Height/480;
			if(ratio == 1){
				
				GAME_UI = UIType.UIIphone;
			}else{
				GAME_UI = UIType.UIRetina;
			}
		}else if(RRPlugin.RRScreen.Width%1024 == 0 && RRPlugin.RRScreen.Height%768 == 0)
		{
			ratio = RRPlugin.RRScreen.Width/1024;
			if(ratio == 1){
				
				GAME_UI = UIType.UIIpad;
			}else{
				GAME_UI = UIType.UIIpadRetina;
			}
		}else if(RRPlugin.RRScreen.Width%768 == 0 && RRPlugin.RRScreen.Height%1024 == 0)
		{
			ratio = RRPlugin.RRScreen.Height/1024;
			if(ratio == 1){
				
				GAME_UI = UIType.UIIpad;
			}else{
				GAME_UI = UIType.UIIpadRetina;
			}
		}else if(RRPlugin.RRScreen.Width%1136 == 0 && RRPlugin.RRScreen.Height%640 == 0)//iPhone 5
		{
			// Only screens that match the 1136x640 branch set this global text offset flag.
			SpriteText.m_usesGlobalOffsets = true;

			ratio = RRPlugin.RRScreen.Width/1136;
			GAME_UI = UIType.UIIphone5;
		}else
		{
			// any other screen type
			bool isLandscape = false;

			//!!!!!!!!!
			//Important, dont touch
			float iPhoneUIRatio = 1.5f;
			float iPadUIRatio = (float)(baseUIXIpad/768);
			float iPhone5UIRatio = (float)(baseUIXIphone5/baseUIYIphone5);	

			float calculateRatioForIpad = (float)(currentRatio/iPadUIRatio);
			float calculateRatioForRetinaiPhone = (float)(currentRatio/iPhoneUIRatio);
			float calculateRatioForiPhone5 = (float)(currentRatio/iPhone5UIRatio);

			Debug.Log("iPhoneUIRatio: " +iPhoneUIRatio+ " iPhone5UIRatio: " +iPhone5UIRatio+" iPadUIRatio: "+ iPadUIRatio +" currentRatio: "+ currentRatio);					

			// Aspect ratios below 1.415 are treated as tablet, ratios below 1.6375 as 3:2 phone,
			// and anything wider as 16:9 phone. For example, 1280/800 = 1.6 falls in the middle
			// band, so DELTA_RATIO = 1.6 / 1.5 ≈ 1.067.
			if(currentRatio < 1.415f)
			{
				GAME_UI = UIType.UIIpad;
				DELTA_RATIO = calculateRatioForIpad;
			}
			else if(currentRatio < 1.6375f)
			{
				// isLandscape is always false here, so this branch never runs and the middle band
				// always ends in UIRetina.
				if(isLandscape && RRPlugin.RRScreen.Width < 720)
				{
					GAME_UI = UIType.UIIphone;
					DELTA_RATIO = calculateRatioForRetinaiPhone;
				}
				else
				{
					GAME_UI = UIType.UIRetina;
					DELTA_RATIO = calculateRatioForRetinaiPhone;
				}
			}
			else
			{
				GAME_UI = UIType.UIIphone5;
				DELTA_RATIO = calculateRatioForiPhone5;
			}

			Debug.Log("DELTA_RATIO: " +DELTA_RATIO);				
		}
		Debug.Log("GAME_UI: "+GAME_UI+" Screen Size: "+ RRPlugin.RRScreen.Width+" x "+RRPlugin.RRScreen.Height);

		// From here on, the width ratio is measured against the 1280x760 base (about 1.684). For
		// example, on 1920x1080 it is 1.778 / 1.684 ≈ 1.056.
		currentRatio = (float)RRPlugin.RRScreen.Width / RRPlugin.RRScreen.Height;
		float baseRatio = (float)(1280f / 760f);
		float wRatio = currentRatio / baseRatio;
		WIDTH_RATIO = wRatio;

		// Every screen ends up as UIOther, whatever the branches above picked. So
		// GetResolutionText gives "1280" and GetBaseResolution gives 1280x760 for the rest of the
		// run.
		GAME_UI = UIType.UIOther;			

		Debug.Log("Game UI: "+GAME_UI);

		//Now Do not change these lines.
		//Basically We set the path for each device here
		UI_PREFAB_BASE_PATH = UI_PREFAB_BASE_PATH+GetResolutionText()+"/";

		//We need to set the base Resolution
		baseUIXIpad = GetBaseResolution().x;
		baseUIYIpad = GetBaseResolution().y;
		
		baseRatioIpad = (float)(baseUIXIpad / baseUIYIpad);

		currentRatio = (float)RRPlugin.RRScreen.Width / RRPlugin.RRScreen.Height;
		
		// DELTA_RATIO is the screen aspect divided by the base aspect. RefreshScreenRatio
		// recomputes the same value and also writes it to WIDTH_RATIO.
		float DELTA_RATIO_FOR_IPAD = (float)(currentRatio/baseRatioIpad);

		DELTA_RATIO = DELTA_RATIO_FOR_IPAD;
		
		// This runs last so WIDTH_RATIO and DELTA_RATIO end up equal, both built from the final
		// base resolution.
		RefreshScreenRatio();
		
		return true;
	}
	
	/// <summary>
	/// Which the control
	/// </summary>
	/// <returns>
	/// The input mode.
	/// </returns>
	public static eUIInputMode GetInputMode()
	{
		// TV devices always report gamepad mode, even when no controller is connected. On other
		// devices, an active controller switches the mode to gamepad; otherwise the mode is touch.
		if(RREtcetera.IsAmazonTV() || RREtcetera.IsGoogleTV())
		{
			return eUIInputMode.GAMEPAD;
		}

		if(RRInput.AnyActiveController())
		{
			return eUIInputMode.GAMEPAD;
		}
		
		return eUIInputMode.TOUCH;
	}
	
	public static GameObject ShowTrickList(eControllerType aControllerType = eControllerType.HID)
	{
		GameObject tricklist;
		
		// The prefab name carries the resolution suffix. The base path already has a resolution
		// folder once InitGlobal has run, so this call should come after InitGlobal. The
		// aControllerType argument is not used.
		tricklist = GameObject.Instantiate(Resources.Load(UI_PREFAB_BASE_PATH+"TRICK_LIST_"+GetResolutionText())) as GameObject;
		
		// Only X is scaled, by DELTA_RATIO. This stretches the list to the screen's aspect while Y
		// and Z keep the prefab's size.
		tricklist.transform.localScale = new Vector3(DELTA_RATIO, 1, 1);
		
		return tricklist;
	}
	#endregion
	
	#region IAB PURCHASE RELATED

	/// <summary>
	/// Gets the bundle pop up text.
	/// </summary>
	/// <returns>
	/// localized bundle text
	/// </returns>
	/// <param name='productId'>
	/// Product identifier.
	/// </param>
	/// <param name='amount'>
	/// Amount.
	/// </param>
	public static string GetBundlePopUpText(string productId, int amount)
	{
		// An id that matches no known product returns this empty string.
		string text = string.Empty;
		if(productId == RRPlugin.PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.BUNDLE_KEY_1).ProductKey)
		{
			// All eight bundles use the same experience-points text. Only the amount differs,
			// formatted with group separators for the current language's culture.
			text = string.Format(Language.Get(EN_LANG.EXPERIENCE_POINTS), amount.ToString("N0", Language.GetCultureForCurrentLanguage()));			
		} 
		else if(productId == RRPlugin.PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.BUNDLE_KEY_2).ProductKey)
		{
			text = string.Format(Language.Get(EN_LANG.EXPERIENCE_POINTS), amount.ToString("N0", Language.GetCultureForCurrentLanguage()));			
		}
		else if(productId == RRPlugin.PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.BUNDLE_KEY_3).ProductKey)
		{
			text = string.Format(Language.Get(EN_LANG.EXPERIENCE_POINTS), amount.ToString("N0", Language.GetCultureForCurrentLanguage()));			
		}
		else if(productId == RRPlugin.PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.BUNDLE_KEY_4).ProductKey)
		{
			text = string.Format(Language.Get(EN_LANG.EXPERIENCE_POINTS), amount.ToString("N0", Language.GetCultureForCurrentLanguage()));			
		}
		else if(productId == RRPlugin.PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.BUNDLE_KEY_5).ProductKey)
		{
			text = string.Format(Language.Get(EN_LANG.EXPERIENCE_POINTS), amount.ToString("N0", Language.GetCultureForCurrentLanguage()));			
		}
		else if(productId == RRPlugin.PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.BUNDLE_KEY_6).ProductKey)
		{
			text = string.Format(Language.Get(EN_LANG.EXPERIENCE_POINTS), amount.ToString("N0", Language.GetCultureForCurrentLanguage()));			
		}
		else if(productId == RRPlugin.PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.BUNDLE_KEY_7).ProductKey)
		{
			text = string.Format(Language.Get(EN_LANG.EXPERIENCE_POINTS), amount.ToString("N0", Language.GetCultureForCurrentLanguage()));			
		}
		else if(productId == RRPlugin.PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.BUNDLE_KEY_8).ProductKey)
		{
			text = string.Format(Language.Get(EN_LANG.EXPERIENCE_POINTS), amount.ToString("N0", Language.GetCultureForCurrentLanguage()));			
		}
		
		// This check is a separate if, not part of the else chain above. The lite-to-full text is
		// chosen whenever the id matches that product, even if a bundle branch already set the
		// text.
		if(productId == RRPlugin.PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.LITE_TO_FULL).ProductKey)
		{
			text = Language.Get(EN_LANG.LITE_TO_FULL);
		}
		
		return text;
	}
	
	/// <summary>
	/// Each bundle key maps to a fixed point amount. An id that matches no bundle, the lite-to-full
	/// product included, yields 0.
	/// </summary>
	public static int GetBundleRespectPoint(string productId)
	{
		if(productId == RRPlugin.PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.BUNDLE_KEY_1).ProductKey)
		{
			return 10000;
		}
		else if(productId == RRPlugin.PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.BUNDLE_KEY_2).ProductKey)
		{
			return 20000;
		}
		else if(productId == RRPlugin.PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.BUNDLE_KEY_3).ProductKey)
		{
			return 33000;
		}
		else if(productId == RRPlugin.PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.BUNDLE_KEY_4).ProductKey)
		{
			return 45000;
		}
		else if(productId == RRPlugin.PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.BUNDLE_KEY_5).ProductKey)
		{
			return 75000;
		}
		else if(productId == RRPlugin.PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.BUNDLE_KEY_6).ProductKey)
		{
			return 150000;
		}
		else if(productId == RRPlugin.PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.BUNDLE_KEY_7).ProductKey)
		{
			return 450000;
		}
		else if(productId == RRPlugin.PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.BUNDLE_KEY_8).ProductKey)
		{
			return 1000000;
		}
		return 0;
	}
	#endregion
	
	#region ANDROID RELATED STUFF
	
	/// <summary>
	/// Gets the lite to paid product identifier.
	/// </summary>
	/// <value>
	/// The lite to paid product identifier.
	/// </value>
	public static string GetLiteToPaidId {
		get {
			return RRPlugin.PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.LITE_TO_FULL).ProductKey;
		}
	}
	#endregion
	
	#region SITE RELATED URL HELPER
	
	/// <summary>
	/// Gets the app URL for facebook.
	/// </summary>
	/// <value>
	/// The facebook app.
	/// </value>
	public static string FacebookAppURL
	{
		get
		{
			return "http://game-links.example/sp2/fb_gp";
		}
	}
	
	/// <summary>
	/// Gets the app URL for twitter.
	/// </summary>
	/// <value>
	/// The twitter app.
	/// </value>
	public static string TwitterAppURL
	{
		get
		{
			return "http://game-links.example/sp3/gp/tt";
		}
	}
	
	/// <summary>
	/// Gets the app URL for email.
	/// </summary>
	/// <value>
	/// The email app.
	/// </value>
	public static string EmailAppURL
	{
		get
		{
			return "http://game-links.example/sp3/gp/mail";
		}
	}
	
	/// <summary>
	/// Gets the app store URL.
	/// </summary>
	/// <value>
	/// The app store URL.
	/// </value>
	public static string AppStoreURL
	{
		get
		{
			return "https://play.google.com/store/apps/details?id=com.example.skateparty2";
		}
	}
	#endregion
	
	#region Localization
	public static string VersionPopup 
	{
		get
		{			
			return "popup_app_update_content_gp";
		}
	}
	#endregion
	
	#region Setting Meta Data
	public static string ImageCaption
	{
		get
		{
			return "Download the game from Google Play!";
		}
	}
	#endregion
	
	#region **BUILD INFO **
	/// <summary>
	/// Gets the app version.
	/// </summary>
	/// <value>
	/// The app version.
	/// </value>
	public static string APP_VERSION
	{
		get
		{
			return RR_BuildInfo.RRBuildInfo.GetInfo().GameVersion;
		}
	}

	/// <summary>
	/// qty comes last and counts the targets. New targets must go before it.
	/// </summary>
	public enum AndroidTarget{
		GooglePlay,
		Amazon,
		qty,
	}

	/// <summary>
	/// Refreshs the screen ratio.
	/// </summary>
	public static void RefreshScreenRatio()
	{
		// The screen aspect is divided by the base aspect of the current GAME_UI. For example,
		// 1920x1080 against 1280x760 gives 1.778 / 1.684 ≈ 1.056.
		float currentRatio = (float)RRPlugin.RRScreen.Width / RRPlugin.RRScreen.Height;
		float baseRatio = GetBaseResolution().x/GetBaseResolution().y;
		float wRatio = currentRatio / baseRatio;
		WIDTH_RATIO = wRatio;
		DELTA_RATIO = wRatio;
		Debug.Log("RefreshScreenRatio-> "+DELTA_RATIO+ "Screen: "+RRPlugin.RRScreen.Width+"x"+RRPlugin.RRScreen.Height);
	}
	#endregion
}
