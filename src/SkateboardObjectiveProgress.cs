/*
 * Saved per-objective state with the same pending, unlock and reward-claim flow as achievements,
 * using static objective manager calls.
 */
using UnityEngine;
using System.Xml.Serialization;

public class SkateboardObjectiveProgress
{
	public string objectiveID = string.Empty;

	public bool isUnlocked = false;

	public bool isUnlockPending = false;

	public bool IsEXPCollected = false;
	
	public SkateboardObjectiveProgress() {}

	public SkateboardObjectiveProgress( string aObjectiveID )
	{
		objectiveID = aObjectiveID;
	}

	public void TryCollectEXP( bool aAddEXPToProfile )
	{
		if( CONST.APP_TYPE == AppType.full )
		{
			// A pending objective is promoted only in the full app. The static OnObjectiveUnlock
			// callback then fires, but only if something has subscribed.
			if( isUnlockPending == true && isUnlocked == false )
			{
				isUnlocked = true;

				if( SkateboardPlayerProfile.OnObjectiveUnlock != null )
				{
					SkateboardPlayerProfile.OnObjectiveUnlock();
				}
			}
		}

		if( isUnlocked == true )
		{
			if( IsEXPCollected == false )
			{
				SkateboardObjectiveDefinition lObjective = SkateboardObjectiveManager.GetObjective( objectiveID );
				
				if( lObjective != null )
				{
					SkateboardObjectiveManager.CollectObjective( lObjective );
				}
				else
				{
					Debug.LogError("Cannot find objective for SkateboardObjectiveProgress: " + objectiveID );
				}
				
				// Set even when the lookup fails, so the reward is claimed, or the error logged,
				// once.
				IsEXPCollected = true;
			}
		}
	}
}
