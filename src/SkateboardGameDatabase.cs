using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's content: levels, riders and their outfits, boards, trucks, wheels, shoes and the
/// achievement prefabs. The profile keys its progress on the definitions' names and the menus on
/// their list indexes.
/// </summary>
[Serializable]
public class SkateboardGameDatabase : ScriptableObject
{
	public const string	SAVE_FILENAME	= "SkateboardGameDatabase";

	private static SkateboardGameDatabase instance = null;
	public static SkateboardGameDatabase Instance
	{
		get
		{
			// Loaded lazily from Resources; a missing asset leaves this null and is retried.
			if (instance == null)
			{
				instance = (SkateboardGameDatabase)Resources.Load(SAVE_FILENAME, typeof(SkateboardGameDatabase));
			}

			return instance;
		}
	}

	[SerializeField]
	private List<SkateboardLevelDefinition> m_levelDefinitions = new List<SkateboardLevelDefinition>();

	[SerializeField]
	private List<SkateboardCharacterDefinition> m_characterDefinitions = new List<SkateboardCharacterDefinition>();

	[SerializeField]
	private List<SkateboardBoardDefinition> m_boardDefinitions = new List<SkateboardBoardDefinition>();

	[SerializeField]
	private List<SkateboardTruckDefinition> m_truckDefinitions = new List<SkateboardTruckDefinition>();

	[SerializeField]
	private List<SkateboardWheelDefinition> m_wheelDefinitions = new List<SkateboardWheelDefinition>();

	[SerializeField]
	private List<SkateboardShoeDefinition> m_shoeDefinitions = new List<SkateboardShoeDefinition>();

	/// <summary>
	/// Prefabs whose root carries a SkateboardAchievement.
	/// </summary>
	[SerializeField]
	private List<GameObject> m_achievements = new List<GameObject>();

	public List<SkateboardLevelDefinition> LevelDefinitions
	{
		get { return m_levelDefinitions; }
	}

	public List<SkateboardCharacterDefinition> CharacterDefinitions
	{
		get { return m_characterDefinitions; }
	}

	public List<SkateboardBoardDefinition> BoardDefinitions
	{
		get { return m_boardDefinitions; }
	}

	public List<SkateboardTruckDefinition> TruckDefinitions
	{
		get { return m_truckDefinitions; }
	}

	public List<SkateboardWheelDefinition> WheelDefinitions
	{
		get { return m_wheelDefinitions; }
	}

	public List<SkateboardShoeDefinition> ShoeDefinitions
	{
		get { return m_shoeDefinitions; }
	}

	public List<GameObject> Achievements
	{
		get { return m_achievements; }
	}

	/// <summary>
	/// The level with this name, or null (the leaderboard also pages through career and best
	/// combo, which are no levels).
	/// </summary>
	public SkateboardLevelDefinition GetLevelDefinition(string aName)
	{
		for (int i = 0; i < m_levelDefinitions.Count; i++)
		{
			if (m_levelDefinitions[i].Name == aName)
			{
				return m_levelDefinitions[i];
			}
		}
		return null;
	}

	/// <summary>
	/// The index of the next shoe of the type after aCurrentIndex, wrapping round the list; -1
	/// starts at the first shoe. Without another shoe of the type, aCurrentIndex comes back.
	/// </summary>
	public int GetNextShoeIndexOfType(eShoeType aShoeType, int aCurrentIndex)
	{
		int count = m_shoeDefinitions.Count;
		for (int i = 1; i <= count; i++)
		{
			int index = (aCurrentIndex + i + count) % count;
			if (m_shoeDefinitions[index].ShoeType == aShoeType)
			{
				return index;
			}
		}
		return aCurrentIndex;
	}

	// The counts below are the totals the profile's TotalUnlocked* counters are measured against:
	// FREE entries are unlocked from the start and count in neither; in the lite app only levels
	// (and their objectives) and achievements flagged LITE can be unlocked.

	public int TotalUnlockableLevel(bool aIsLite)
	{
		int total = 0;
		for (int i = 0; i < m_levelDefinitions.Count; i++)
		{
			if (IsUnlockable(m_levelDefinitions[i].UnlockType) && IsAvailable(m_levelDefinitions[i], aIsLite))
			{
				total += 1;
			}
		}
		return total;
	}

	public int TotalUnlockableObjectives(bool aIsLite)
	{
		int total = 0;
		for (int i = 0; i < m_levelDefinitions.Count; i++)
		{
			if (IsAvailable(m_levelDefinitions[i], aIsLite))
			{
				total += m_levelDefinitions[i].ObjectiveDefinitions.Count;
			}
		}
		return total;
	}

	public int TotalUnlockableAchievements(bool aIsLite)
	{
		int total = 0;
		for (int i = 0; i < m_achievements.Count; i++)
		{
			if (m_achievements[i].GetComponent<SkateboardAchievement>().IsAvailable(aIsLite))
			{
				total += 1;
			}
		}
		return total;
	}

	public int TotalUnlockableCharacter()
	{
		int total = 0;
		for (int i = 0; i < m_characterDefinitions.Count; i++)
		{
			total += IsUnlockable(m_characterDefinitions[i].UnlockType) ? 1 : 0;
		}
		return total;
	}

	public int TotalUnlockableOutfit()
	{
		int total = 0;
		for (int i = 0; i < m_characterDefinitions.Count; i++)
		{
			for (int j = 0; j < m_characterDefinitions[i].OutfitDefinitions.Count; j++)
			{
				total += IsUnlockable(m_characterDefinitions[i].OutfitDefinitions[j].UnlockType) ? 1 : 0;
			}
		}
		return total;
	}

	public int TotalUnlockableBoard()
	{
		int total = 0;
		for (int i = 0; i < m_boardDefinitions.Count; i++)
		{
			total += IsUnlockable(m_boardDefinitions[i].UnlockType) ? 1 : 0;
		}
		return total;
	}

	public int TotalUnlockableTrucks()
	{
		int total = 0;
		for (int i = 0; i < m_truckDefinitions.Count; i++)
		{
			total += IsUnlockable(m_truckDefinitions[i].UnlockType) ? 1 : 0;
		}
		return total;
	}

	public int TotalUnlockableWheel()
	{
		int total = 0;
		for (int i = 0; i < m_wheelDefinitions.Count; i++)
		{
			total += IsUnlockable(m_wheelDefinitions[i].UnlockType) ? 1 : 0;
		}
		return total;
	}

	public int TotalUnlockableShoe()
	{
		int total = 0;
		for (int i = 0; i < m_shoeDefinitions.Count; i++)
		{
			total += IsUnlockable(m_shoeDefinitions[i].UnlockType) ? 1 : 0;
		}
		return total;
	}

	private static bool IsUnlockable(eUnlockType aUnlockType)
	{
		return (aUnlockType & eUnlockType.FREE) != eUnlockType.FREE;
	}

	private static bool IsAvailable(SkateboardLevelDefinition aLevel, bool aIsLite)
	{
		return !aIsLite || (aLevel.VersionAvailability & eAvailabilityType.LITE) == eAvailabilityType.LITE;
	}
}
