/*
 * Holds per-device quality presets in a ScriptableObject loaded from Resources, plus small
 * wrappers that each store one value for single-player and one for multiplayer. Every GetValue
 * returns the multiplayer value only for GameMode.MultiPlayer and the single-player value for any
 * other mode. SkateboardQualitySettings picks one level from its list by a clamped index and
 * caches it. Other code reaches it through GetCurrentQuality, as the achievement progress does
 * when it reads UnlockAchievementDuringGame.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;

[System.Serializable()]
public class SkateboardAntiAliasingDefinition
{
	[SerializeField()]
	eAntiAliasingLevel Singleplayer;

	[SerializeField()]
	eAntiAliasingLevel Multiplayer;
	
	/// <summary>
	/// Maps the chosen enum to a sample count: X4 gives 4, while None or any unlisted value gives
	/// 0.
	/// </summary>
	public int GetValue( GameMode aGameMode )
	{
		if( aGameMode == GameMode.MultiPlayer )
		{
			switch(Multiplayer)
			{
			case eAntiAliasingLevel.None:
				return 0;
			case eAntiAliasingLevel.X2:
				return 2;
			case eAntiAliasingLevel.X4:
				return 4;
			case eAntiAliasingLevel.x8:
				return 8;
			default:
				return 0;
			}
		}
		else
		{	
			switch(Singleplayer)
			{
			case eAntiAliasingLevel.None:
				return 0;
			case eAntiAliasingLevel.X2:
				return 2;
			case eAntiAliasingLevel.X4:
				return 4;
			case eAntiAliasingLevel.x8:
				return 8;
			default:
				return 0;
			}
		}
	}
}

[System.Serializable()]
public class SkateboardBoolQualityDefinition
{
	[SerializeField()]
	bool Singleplayer = false;
	
	[SerializeField()]
	bool Multiplayer = false;

	public SkateboardBoolQualityDefinition() {}

	/// <summary>
	/// Gives both modes the same starting value.
	/// </summary>
	public SkateboardBoolQualityDefinition( bool bDefaultValue )
	{
		Singleplayer = bDefaultValue;
		Multiplayer = bDefaultValue;
	}

	/// <summary>
	/// Uses the global CONST.GAME_MODE, so the result follows whatever mode is current when called.
	/// </summary>
	public bool GetValue()
	{
		return GetValue( CONST.GAME_MODE );
	}

	public bool GetValue( GameMode aGameMode )
	{
		if( aGameMode == GameMode.MultiPlayer )
		{
			return Multiplayer;
		}
		else
		{	
			return Singleplayer;
		}
	}
}

[System.Serializable()]
public class SkateboardCharacterLightingDefinition
{
	[SerializeField()]
	eCharacterLighting Singleplayer;

	[SerializeField()]
	eCharacterLighting Multiplayer;
	
	
	public eCharacterLighting GetValue( GameMode aGameMode )
	{
		if( aGameMode == GameMode.MultiPlayer )
		{
			return Multiplayer;
		}
		else
		{	
			return Singleplayer;
		}
	}
}

[System.Serializable()]
public class SkateboardFloatQualityDefinition
{
	[SerializeField()]
	float Singleplayer;
	
	[SerializeField()]
	float Multiplayer;

	public float GetValue( GameMode aGameMode )
	{
		if( aGameMode == GameMode.MultiPlayer )
		{
			return Multiplayer;
		}
		else
		{	
			return Singleplayer;
		}
	}
}

[System.Serializable()]
public class SkateboardIOSDeviceDefinition
{
}

[System.Serializable()]
public class SkateboardIOSQualityDefinition
{
	[SerializeField()]
	public SkateboardIOSDeviceDefinition[] Ultra;

	[SerializeField()]
	public SkateboardIOSDeviceDefinition[] UltraLarge;

	[SerializeField()]
	public SkateboardIOSDeviceDefinition[] High;

	[SerializeField()]
	public SkateboardIOSDeviceDefinition[] HighLarge;

	[SerializeField()]
	public SkateboardIOSDeviceDefinition[] Medium;

	[SerializeField()]
	public SkateboardIOSDeviceDefinition[] MediumLarge;

	[SerializeField()]
	public SkateboardIOSDeviceDefinition[] Low;

	[SerializeField()]
	public SkateboardIOSDeviceDefinition[] LowLarge;
}

[System.Serializable()]
public class SkateboardIntQualityDefinition
{
	[SerializeField()]
	int Singleplayer;
	
	[SerializeField()]
	int Multiplayer;

	public int GetValue( GameMode aGameMode )
	{
		if( aGameMode == GameMode.MultiPlayer )
		{
			return Multiplayer;
		}
		else
		{	
			return Singleplayer;
		}
	}
}

/// <summary>
/// The quality levels of the game and the one in use.
/// </summary>
[Serializable]
public class SkateboardQualitySettings : ScriptableObject
{
	/// <summary>
	/// Name of the asset in a Resources folder that Instance loads.
	/// </summary>
	public const string	SAVE_FILENAME	= "SkateboardQualitySettings";

	private static SkateboardQualitySettings instance = null;
	public static SkateboardQualitySettings Instance
	{
		get
		{
			// Loaded lazily from Resources; a missing asset leaves this null and is retried.
			if (instance == null)
			{
				instance = (SkateboardQualitySettings)Resources.Load(SAVE_FILENAME, typeof(SkateboardQualitySettings));
			}

			return instance;
		}
	}

	/// <summary>
	/// Ordered presets; m_defaultQualityIndex selects one of them.
	/// </summary>
	[SerializeField]
	private List<SkateboardQualityLevelDefinition> m_qualityLevels = new List<SkateboardQualityLevelDefinition>();

	/// <summary>
	/// The level this device uses.
	/// </summary>
	[SerializeField]
	private int m_defaultQualityIndex = 0;

	/// <summary>
	/// Not serialized, so it is null after each load of the asset until a level is picked.
	/// </summary>
	private SkateboardQualityLevelDefinition m_currentQuality = null;

	/// <summary>
	/// Picks the level for the device; the plugins call this once at start.
	/// </summary>
	public void LoadQualitySettings()
	{
		// Clamps the index into the list: 5 with three levels picks index 2, and -1 picks 0. An
		// empty list gives Clamp(0, 0, -1) = -1, and the indexer then throws, so at least one
		// level is required.
		m_currentQuality = m_qualityLevels[Mathf.Clamp(m_defaultQualityIndex, 0, m_qualityLevels.Count - 1)];
	}

	/// <summary>
	/// The level in use, picked on first use when LoadQualitySettings has not run yet.
	/// </summary>
	public SkateboardQualityLevelDefinition GetCurrentQuality()
	{
		if (m_currentQuality == null)
		{
			LoadQualitySettings();
		}
		return m_currentQuality;
	}
}
