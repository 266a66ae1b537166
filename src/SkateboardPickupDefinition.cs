/*
 * Inspector-edited pickup: its prefab, pickup type, name and an unlock ID string, all read through
 * getters.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable()]
public class SkateboardPickupDefinition
{
	[SerializeField()]
	GameObject prefab;
	
	[SerializeField()]
	ePickupType pickupType;
	
	[Header( "General" )]
	[SerializeField()]
	string name = string.Empty;

	[SerializeField()]
	string unlockID = string.Empty;

	public string Name
	{
		get{ return name; }
	}
	
	public GameObject Prefab
	{
		get{ return prefab; }
	}
	
	public string UnlockID
	{
		get{ return unlockID; }
	}

	public ePickupType PickupType
	{
		get{ return pickupType; }
	}
}
