/*
 * Inspector-edited objective: its experience reward, a prefab carrying its behaviour, a name and a
 * localization key.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable()]
public class SkateboardObjectiveDefinition
{
	[SerializeField()]
	int expValue;

	[SerializeField()]
	[Header("Textures")]
	GameObject prefab;
	
	[SerializeField()]
	[Header("General")]
	string name = string.Empty;
	
	[SerializeField()]
	[Header("Localization")]
	string objectiveLocalizationKey = string.Empty;

	public string Name
	{
		get{ return name; }
	}

	public int ExpValue
	{
		get{ return expValue; }
	}

	public GameObject Prefab
	{
		get{ return prefab; }
	}

	public string ObjectiveLocalizationKey
	{
		get{ return objectiveLocalizationKey; }
	}

	/// <summary>
	/// Localizes the key, then lets the prefab's SkateboardObjective component build the text for
	/// the given level index; the prefab must carry that component.
	/// </summary>
	public string ObjectiveDescription( int aLevelIndex )
	{
		SkateboardObjective lObjective = prefab.GetComponent<SkateboardObjective>();
		
		return lObjective.ObjectiveDescription( Language.Get( objectiveLocalizationKey ), aLevelIndex );
	}
}
