using UnityEngine;

/// <summary>
/// An achievement earned in one game mode. RRSmartfoxCrashWorkaround turns the multiplayer ones
/// off through isAvailable.
/// </summary>
public class SkateboardAchievementCareerGameMode : SkateboardAchievement
{
	[SerializeField()]
	GameMode gameMode = GameMode.Career;

	public bool isAvailable = true;

	public GameMode GameMode
	{
		get{ return gameMode; }
	}

	public override bool IsAvailable( bool aIsLite )
	{
		return isAvailable && base.IsAvailable( aIsLite );
	}
}
