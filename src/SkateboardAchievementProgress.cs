/*
 * Tracks one achievement's lock state and whether its experience reward was claimed, in an
 * XML-serializable form with a counter subclass and an event subclass. When a subclass reaches its
 * goal it calls OnUnlock. That moves a locked entry to unlocked, or to unlockpending in the lite
 * app if the achievement lacks the lite flag. TryCollectEXP later promotes pending entries in the
 * full app, claims the reward once and reports to the game network. The quality setting
 * UnlockAchievementDuringGame decides whether that report happens in OnUnlock or in TryCollectEXP.
 */
using System;
using RRPlugin;
using RRPlugin.MiraTec;
using UnityEngine;
using System.Xml.Serialization;

[Serializable()]
[XmlInclude(typeof(SkateboardAchievementProgressAmount))]
[XmlInclude(typeof(SkateboardAchievementProgressEvent))]
public abstract class SkateboardAchievementProgress
{
	public enum eLockState
	{
		locked = 0,
		unlocked = 1,
		nativeunlocked = 2,
		unlockpending = 3,
	}

	public eLockState LockState = eLockState.locked;
	
	public bool IsEXPCollected = false;

	public string AchievementName = string.Empty;

	/// <summary>
	/// Per-instance guard for UnlockOnceNatively; it is not saved, so a reloaded unlocked entry
	/// reports once more.
	/// </summary>
	[System.NonSerialized]
	bool UnlockedOnce = false;


	public SkateboardAchievementProgress() {}

	public SkateboardAchievementProgress( string aAchievementName )
	{
		AchievementName = aAchievementName;
	}

	public bool IsUnlocked()
	{
		return ( LockState == eLockState.unlocked || LockState == eLockState.nativeunlocked );
	}

	/// <summary>
	/// Any state but locked becomes nativeunlocked, pending included; a locked entry only logs an
	/// error.
	/// </summary>
	public void OnNativeUnlock()
	{
		if (LockState != eLockState.locked)
		{
			LockState = eLockState.nativeunlocked;
		}
		else
		{
			Debug.LogError("You cannot set an achievement progress to nativeunlocked without unlocking it first!");
		}
	}

	public void TryCollectEXP( bool aAddEXPToProfile )
	{
		SkateboardAchievement achievement = RRSingleton<SkateboardAchievementManager>.Instance.GetAchievement( AchievementName );
		
		// Only the full app promotes an entry that the lite app left as unlockpending.
		if( CONST.APP_TYPE == AppType.full )
		{
			if( LockState == eLockState.unlockpending )
			{
				LockState = eLockState.unlocked;
				RRSingleton<SkateboardAchievementManager>.Instance.UnlockAchievement(achievement);
			}	
		}

		if( IsUnlocked() )
		{
			if( IsEXPCollected == false )
			{
				if( achievement != null )
				{
					RRSingleton<SkateboardAchievementManager>.Instance.CollectAchievement( achievement );	
				}
				else
				{
					Debug.LogError("Cannot find achievement for SkateboardAchievementProgress:" + AchievementName );	
				}

				// Set even when the lookup failed, so the error is logged once and the reward is
				// not retried.
				IsEXPCollected = true;
			}

			// When reporting is not done during play, it happens here instead, after the reward is
			// claimed.
			if( achievement != null && !SkateboardQualitySettings.Instance.GetCurrentQuality().UnlockAchievementDuringGame.GetValue(CONST.GAME_MODE) )
			{
				UnlockOnceNatively(achievement);
			}
		}
	}

	protected void OnUnlock()
	{
		SkateboardAchievement achievement = RRSingleton<SkateboardAchievementManager>.Instance.GetAchievement( AchievementName );

		// Only a locked entry changes state, so repeat calls leave unlocked or pending entries as
		// they are.
		if( LockState == eLockState.locked )
		{
			if( CONST.APP_TYPE == AppType.lite )
			{
				if( ( achievement.VersionAvailability & eAvailabilityType.LITE ) == eAvailabilityType.LITE )
				{
					LockState = eLockState.unlocked;
					RRSingleton<SkateboardAchievementManager>.Instance.UnlockAchievement(achievement);
				}
				else
				{
					LockState = eLockState.unlockpending;
				}
			}
			else
			{
				LockState = eLockState.unlocked;
				RRSingleton<SkateboardAchievementManager>.Instance.UnlockAchievement(achievement);
			}
		}

		if( IsUnlocked() == true && SkateboardQualitySettings.Instance.GetCurrentQuality().UnlockAchievementDuringGame.GetValue(CONST.GAME_MODE) )
		{
			UnlockOnceNatively(achievement);
		}
	}

	void UnlockOnceNatively( SkateboardAchievement aAchievement )
	{
		// UnlockedOnce is set even when the ID is empty or no game network exists, so this
		// instance never retries.
		if (UnlockedOnce == false)
		{
			if( aAchievement.GameNetworkID != string.Empty )
			{
				if (RRPlugins.GetInstance() != null && RRPlugins.GetInstance ().GameNetwork != null)
				{
					RRPlugins.GetInstance ().GameNetwork.ReportAchievements (aAchievement.GameNetworkID);
				}
			}
			else
			{
				Debug.LogWarning("Cannot report achievement " + aAchievement.name + ". GameNetworkID is empty!" );
			}
			
			UnlockedOnce = true;
		}
	}
}

[Serializable()]
public class SkateboardAchievementProgressAmount : SkateboardAchievementProgress
{
	public int currentAmount = 0;

	public int objectiveAmount = 0;

	SkateboardAchievementProgressAmount() {}

	public SkateboardAchievementProgressAmount( string aAchievementName, int aObjectiveAmount )
	{
		AchievementName = aAchievementName;
		objectiveAmount = aObjectiveAmount;
	}
	
	public void IncreaseAmount( int aAmount )
	{
		// The amount is clamped at the goal. Current 8, goal 10, add 5 gives min(13, 10) = 10,
		// which unlocks.
		currentAmount = Mathf.Min( currentAmount + aAmount, objectiveAmount );

		// With a goal of 0, any call unlocks. Later calls at the goal reach OnUnlock again, where
		// the locked check and UnlockedOnce stop repeat work.
		if( currentAmount >= objectiveAmount )
		{
			OnUnlock();
		}
	}
}

[Serializable()]
public class SkateboardAchievementProgressEvent : SkateboardAchievementProgress
{
	public SkateboardAchievementProgressEvent() {}

	public SkateboardAchievementProgressEvent( string aAchievementName )
	{
		AchievementName = aAchievementName;
	}
	
	public void OnEvent()
	{
		OnUnlock();
	}
}
