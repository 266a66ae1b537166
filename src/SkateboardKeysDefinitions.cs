/*
 * Holds serialized localization IDs for a rating prompt and the leaderboard IDs for three
 * services. The rating properties resolve their text through Language.Get on each read. The
 * leaderboard getters return only the Google Play IDs.
 */
using UnityEngine;
using System;
[Serializable]
public class SkateboardKeysDefinitions
{
    [Header("---rating---")]
    [SerializeField]
    private string      RatingTitleLocalizationID       = string.Empty;
    [SerializeField]
    private string      RatingBodyLocalizationID        = string.Empty;


	[Header("---leaderboards---")]
	[SerializeField]
	private string      GameCenterLeaderboardID_Career   = string.Empty;
	
	[SerializeField]
	private string      GameCenterLeaderboardID_BestCombo   = string.Empty;

	[SerializeField]
	private string      GooglePlayLeaderboardID_Career   = string.Empty;
	
	[SerializeField]
	private string      GooglePlayLeaderboardID_BestCombo   = string.Empty;

	[SerializeField]
	private string      GameCircleLeaderboardID_Career   = string.Empty;
	
	[SerializeField]
	private string      GameCircleLeaderboardID_BestCombo   = string.Empty;


    /// <summary>
    /// The text is looked up on each read, so it follows the current language without being cached.
    /// </summary>
    public string RatingTitle
    {
        get { return Language.Get(this.RatingTitleLocalizationID); }
    }
    public string RatingBody
    {
        get { return Language.Get(this.RatingBodyLocalizationID); }
    }


    public string GetCareerLeaderboardID()
    {
        return this.GooglePlayLeaderboardID_Career;
    }


    public string GetBestComboLeaderboardID()
    {
        return this.GooglePlayLeaderboardID_BestCombo;
    }
}
