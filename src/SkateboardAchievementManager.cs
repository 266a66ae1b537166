using System.Collections.Generic;
using RRPlugin.MiraTec;

/// <summary>
/// Keeps the achievements of SkateboardGameDatabase bound to the current profile's progress and
/// tells the game when one is unlocked or its EXP collected. The one instance is
/// RRSingleton&lt;SkateboardAchievementManager&gt;.Instance, also reached as Instance.
/// </summary>
public class SkateboardAchievementManager
{
	public delegate void AchievementEventDelegate( SkateboardAchievement aAchievement );

	/// <summary>
	/// Raised once for each achievement that becomes unlocked on the profile.
	/// </summary>
	public event AchievementEventDelegate OnAchievementUnlock;

	/// <summary>
	/// Raised when the EXP of an unlocked achievement is collected.
	/// </summary>
	public event AchievementEventDelegate OnAchievementCollected;

	List<SkateboardAchievement> m_achievements = new List<SkateboardAchievement>();

	SkateboardPlayerProfile m_profile;

	public static SkateboardAchievementManager Instance
	{
		get{ return RRSingleton<SkateboardAchievementManager>.Instance; }
	}

	public List<SkateboardAchievement> Achievements
	{
		get{ return m_achievements; }
	}

	/// <summary>
	/// Rebuilds the list from the database and binds each achievement to the profile's progress,
	/// adding a new progress where the profile has none.
	/// </summary>
	public void Initialize( SkateboardPlayerProfile aProfile )
	{
		m_profile = aProfile;
		m_achievements.Clear();

		for( int i = 0; i < SkateboardGameDatabase.Instance.Achievements.Count; i++ )
		{
			SkateboardAchievement achievement = SkateboardGameDatabase.Instance.Achievements[i].GetComponent<SkateboardAchievement>();
			aProfile.BindAchievement( achievement );
			m_achievements.Add( achievement );
		}
	}

	/// <summary>
	/// Null when no achievement has this name.
	/// </summary>
	public SkateboardAchievement GetAchievement( string aName )
	{
		for( int i = 0; i < m_achievements.Count; i++ )
		{
			if( m_achievements[i].name == aName )
			{
				return m_achievements[i];
			}
		}
		return null;
	}

	/// <summary>
	/// The progress calls this once it has marked the achievement unlocked. Asked while the
	/// progress is still locked, the unlock goes through the progress, which applies the lite
	/// rule (a pending unlock raises nothing) and calls back here when the profile records it.
	/// </summary>
	public void UnlockAchievement( SkateboardAchievement aAchievement )
	{
		SkateboardAchievementProgress progress = GetProgress( aAchievement );

		if( progress != null && progress.LockState == SkateboardAchievementProgress.eLockState.locked )
		{
			SkateboardAchievementProgressAmount amount = progress as SkateboardAchievementProgressAmount;
			if( amount != null )
			{
				amount.IncreaseAmount( amount.objectiveAmount );
			}
			else
			{
				( (SkateboardAchievementProgressEvent)progress ).OnEvent();
			}
			return;
		}

		if( ( progress == null || progress.IsUnlocked() ) && OnAchievementUnlock != null )
		{
			OnAchievementUnlock( aAchievement );
		}
	}

	/// <summary>
	/// The progress calls this when it pays out the achievement's EXP, and then marks it collected.
	/// </summary>
	public void CollectAchievement( SkateboardAchievement aAchievement )
	{
		if( OnAchievementCollected != null )
		{
			OnAchievementCollected( aAchievement );
		}
	}

	SkateboardAchievementProgress GetProgress( SkateboardAchievement aAchievement )
	{
		if( m_profile == null )
		{
			return null;
		}

		for( int i = 0; i < m_profile.Data.achievementProgresses.Count; i++ )
		{
			if( m_profile.Data.achievementProgresses[i].AchievementName == aAchievement.name )
			{
				return m_profile.Data.achievementProgresses[i];
			}
		}
		return null;
	}
}
