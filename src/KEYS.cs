/*
 * Groups the credentials, server addresses, store product identifiers and package name as static
 * strings with no logic. The const fields are copied into calling code when it compiles, so a
 * change to them takes effect only once callers are rebuilt. The readonly fields are fixed after
 * type initialization, and the plain static fields can be reassigned at run time.
 */
using UnityEngine;

public class KEYS  {


	public const string SERVER_HASH_KEY = "YOUR_SERVER_HASH_KEY";
	public const string LEADERBOARD_KEY = "YOUR_LEADERBOARD_KEY";
	public const string LEADERBOARD_IV = "YOUR_LEADERBOARD_IV";
	
	public static readonly string RR_MD5_KEY = "YOUR_MD5_KEY";
	public static readonly string FLURRY_KEY = "YOUR_FLURRY_API_KEY";


	//FACEBOOK
	public static string  FB_ID = "YOUR_FACEBOOK_APP_ID";
	public static string  FB_SECRET = "YOUR_FACEBOOK_APP_SECRET";
	public static string FB_IMAGE_URL = "https://gameserver.example/ratrodstudio/facebook/skateparty2_icon_large.png";
	
	//TWITTER
	public static string  TW_KEY = "YOUR_TWITTER_CONSUMER_KEY";
	public static string TW_SECRET = "YOUR_TWITTER_CONSUMER_SECRET";
	
	//LEADERBOARD_QOS SERVER
	
	public static readonly string SCORE_URL_LIVE = "https://gameserver.example/ratrodstudio/leaderboards/lb_skateparty3_live/viewscore.php"; 
	public static readonly string EMAIL_URL_LIVE = "https://gameserver.example/ratrodstudio/leaderboards/lb_skateparty3_live/update_email.php"; 
	public static readonly string VERSION_URL = "https://gameserver.example/ratrodstudio/version_check_univ/skateparty3_versions.xml"; 
	
	//IN-APP PURCHASE
	
	public static string BUNDLE1 = "poseur_exp_bundle_lite";
	public static string BUNDLE2 = "amateur_exp_bundle_lite";
	public static string BUNDLE3 = "novice_exp_bundle_lite";
	public static string BUNDLE4 = "semipro_exp_bundle_lite";
	public static string BUNDLE5 = "pro_exp_bundle_lite";
	public static string BUNDLE6 = "master_exp_bundle_lite";
	public static string BUNDLE7 = "legend_exp_bundle_lite";
	public static string BUNDLE8 = "halloffame_exp_bundle_lite";
    public static string BUNDLE9 = "upgrade_fullversion_lite";


    /// <summary>
    /// Readonly, unlike BASE64_PUBLIC_KEY on the next line, which any code can reassign.
    /// </summary>
    public static readonly string PACKAGE_NAME = "com.ratrodstudio.skateparty2lite";
	public static string BASE64_PUBLIC_KEY ="YOUR_GOOGLE_PLAY_BASE64_PUBLIC_KEY";


	
}
