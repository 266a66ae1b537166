/*
 * Holds per-scene UI ad availability settings in a ScriptableObject asset. The asset is loaded
 * from Resources by SAVE_FILENAME on first access and cached in a static field. GetUISetting looks
 * up an entry by scene name.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class SkateboardUIDatabase : ScriptableObject
{
	public const string	SAVE_PATH		= "Assets/SkateboardParty3/Game Database/Resources/";
	public const string	SAVE_FILENAME	= "SkateboardUIDatabase";

	
	private static SkateboardUIDatabase instance = null;
	public static SkateboardUIDatabase Instance
	{
		get
		{
			// If loading fails, the field stays null, so Instance returns null and tries the load
			// again on the next access.
			if (instance == null)
			{
				instance = (SkateboardUIDatabase)Resources.Load(SAVE_FILENAME, typeof(SkateboardUIDatabase));
			}
			
			return instance;
		}
	}

	[Serializable]
	public class SkateboardUISettings
	{
		public string UISceneName = string.Empty;
		public bool LargeAdsAvailable1024 = true;
		public bool LargeAdsAvailable1280 = true;
		public bool SmallAdsAvailable960 = true;
		public bool SmallAdsAvailable1136 = true;
		public bool SmallAdsAvailable1024 = true;
		public bool SmallAdsAvailable1280 = true;
	}

	[SerializeField]
	private List<SkateboardUISettings> m_arUISettings = new List<SkateboardUISettings>();
	
	/// <summary>
	/// Linear scan that returns the first entry whose UISceneName matches exactly, or null when
	/// none does.
	/// </summary>
	public SkateboardUISettings GetUISetting(string aSceneName)
	{
		SkateboardUISettings returnSettings = null;
		if (this.m_arUISettings != null)
		{
			//Search for the SceneName
			for (int i = 0; i < this.m_arUISettings.Count; i++)
			{
				if (this.m_arUISettings[i].UISceneName == aSceneName)
				{
					returnSettings = this.m_arUISettings[i];
					break;
				}
			}
		}
		
		return returnSettings;
	}
}
