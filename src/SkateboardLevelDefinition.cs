/*
 * Inspector-edited, read-only description of one level: its scene, menu prefabs, objectives,
 * pickups, localization keys, leaderboard IDs and how it unlocks. Every field is private and
 * serialized by Unity, and each property returns its field unchanged. As a result, values come
 * only from the asset. The one exception is the two lists, which are handed out as the same
 * instances, so callers can modify them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable()]
public class SkateboardLevelDefinition
{
	[SerializeField()]
	[Header("General")]
	string name = string.Empty;

	[SerializeField()]
	string levelSceneName = string.Empty;

    [SerializeField()]
    string leaderboardUploadID = string.Empty;
	
	/// <summary>
	/// Flags mask, so several availability bits can be set at once and are tested with a bitwise
	/// AND.
	/// </summary>
	[SerializeField, EnumFlags()]
	eAvailabilityType versionAvailability = eAvailabilityType.FULL;

	[SerializeField()]
	[Header("Textures")]
	string levelMenuPrefabName = string.Empty;

    [SerializeField()]
    string levelMultiplayerMenuPrefabName = string.Empty;

	[Header("Objectives")]
	[SerializeField()]
	List<SkateboardObjectiveDefinition> objectiveDefinitions = new List<SkateboardObjectiveDefinition>();

	[Header( "Pickups" )]
	[SerializeField]
	List<SkateboardPickupDefinition> pickupDefinitions = new List<SkateboardPickupDefinition>();

	[SerializeField()]
	[Header("Localization")]
	string levelTitleLocalizationKey = string.Empty;

	[SerializeField()]
	string levelDescLocalizationKey = string.Empty;

	[SerializeField()]
	string levelUnlockLocalizationKey = string.Empty;
	
	[SerializeField()]
	string socialMediaLocalizationKey = string.Empty;

	[SerializeField()]
	[Header("IDs")]
	string leaderboardIOS = string.Empty;

	[SerializeField()]
	string leaderboardAndroid = string.Empty;
	
	[SerializeField()]
	string leaderboardAmazon = string.Empty;

	[SerializeField()]
	[Header("Unlock Properties")]
	[EnumFlags()]
	eUnlockType unlockType = eUnlockType.FREE;

	/// <summary>
	/// No initializer, so it reads 0 unless set in the asset.
	/// </summary>
	[SerializeField()]
	int price;

	[SerializeField()]
	string levelConditionID = string.Empty;

	public string Name
	{
		get{ return name; }
	}

	public string LevelSceneName
	{
		get{ return levelSceneName; }
	}

    public string LeaderboardUploadID
    {
        get { return leaderboardUploadID; }
    }

	public eAvailabilityType VersionAvailability
	{
		get{ return versionAvailability; }
	}

	public string LevelMenuPrefabName
	{
		get{ return levelMenuPrefabName; }
	}

	public string LevelMultiplayerMenuPrefabName
	{
		get{ return levelMultiplayerMenuPrefabName; }
	}
	
	public List<SkateboardObjectiveDefinition> ObjectiveDefinitions
	{
		get{ return objectiveDefinitions; }
	}

	public List<SkateboardPickupDefinition> PickupDefinitions
	{
		get{ return pickupDefinitions; }
	}
    
	public string LevelTitleLocalizationKey
	{
		get{ return levelTitleLocalizationKey; }
	}

	public string LevelDescLocalizationKey
	{
		get{ return levelDescLocalizationKey; }
	}

	public string LevelUnlockLocalizationKey
	{
		get{ return levelUnlockLocalizationKey; }
	}
	
	public string SocialMediaLocalizationKey
	{
		get{ return socialMediaLocalizationKey; }
	}
	
	/// <summary>
	/// Returns the leaderboardAndroid field whatever the platform.
	/// </summary>
	public string LeaderboardID
	{
		get{ return leaderboardAndroid; }
	}
    
	public eUnlockType UnlockType
	{
		get{ return unlockType; }
	}

	public int Price
	{
		get{ return price; }
	}

	public string LevelConditionID
	{
		get{ return levelConditionID; }
	}
}
