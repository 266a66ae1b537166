using UnityEngine;

/// <summary>
/// An achievement, the root component of one of SkateboardGameDatabase's achievement prefabs.
/// Its object name is the name the saved SkateboardAchievementProgress refers to; the profile
/// binds that progress to it through SetAchievementProgress.
/// </summary>
public class SkateboardAchievement : MonoBehaviour
{
	[SerializeField()]
	int exp;

	[SerializeField()]
	string gameNetworkID = string.Empty;

	/// <summary>
	/// Flags: test with a bitwise AND.
	/// </summary>
	[SerializeField()]
	eAvailabilityType versionAvailability = eAvailabilityType.FULL;

	[SerializeField()]
	string descriptionLocalizationKey = string.Empty;

	[SerializeField()]
	string popupLocalizationKey = string.Empty;

	protected SkateboardAchievementProgress achievementProgress;

	public int Exp
	{
		get{ return exp; }
	}

	public string GameNetworkID
	{
		get{ return gameNetworkID; }
	}

	public eAvailabilityType VersionAvailability
	{
		get{ return versionAvailability; }
	}

	public string LocalizedDescription
	{
		get{ return Language.Get( descriptionLocalizationKey ); }
	}

	public string LocalizedPopup
	{
		get{ return Language.Get( popupLocalizationKey ); }
	}

	/// <summary>
	/// In the lite app only achievements flagged LITE can be earned; the full app has them all.
	/// </summary>
	public virtual bool IsAvailable( bool aIsLite )
	{
		return !aIsLite || ( versionAvailability & eAvailabilityType.LITE ) == eAvailabilityType.LITE;
	}

	/// <summary>
	/// A new, locked progress for a profile that has none saved for this achievement.
	/// </summary>
	public virtual SkateboardAchievementProgress CreateAchievementProgress()
	{
		return new SkateboardAchievementProgressEvent( name );
	}

	public void SetAchievementProgress( SkateboardAchievementProgress aAchievementProgress )
	{
		achievementProgress = aAchievementProgress;
	}
}
