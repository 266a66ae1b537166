/*
 * Inspector-edited truck: brand, texture and menu prefab names, localization keys, unlock type and
 * price. It is read through getters and a texture path builder. Unlike the shoe and wheel, it
 * keeps two description keys, one for the left side and one for the right.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable()]
public class SkateboardTruckDefinition
{
	[SerializeField()]
	[Header("General")]
	string name = string.Empty;

	[SerializeField()]
	eBrandType truckBrand;

	[SerializeField()]
	[Header("Textures")]
	string truckGameTextureName = string.Empty;

	[SerializeField()]
	string truckMenuPrefabName = string.Empty;

	[SerializeField()]
	[Header("Localization")]
	string truckTitleLocalizationKey = string.Empty;

	/// <summary>
	/// Read separately through TruckDescLeftLocalizationKey and TruckDescRightLocalizationKey.
	/// </summary>
	[SerializeField()]
	string truckDescLeftLocalizationKey = string.Empty;
	
	[SerializeField()]
	string truckDescRightLocalizationKey = string.Empty;
	
	[SerializeField()]
	string truckUnlockLocalizationKey = string.Empty;

	[SerializeField()]
	[Header ("Unlock Properties" )]
	[EnumFlags()]
	eUnlockType unlockType = eUnlockType.FREE;

	/// <summary>
	/// No initializer, so it reads 0 unless set in the asset.
	/// </summary>
	[SerializeField()]
	int price;

	public string Name
	{
		get{ return name; }
	}

	/// <summary>
	/// Prefixes Textures/trucks/ and appends _GOOFY for the goofy variant, so texture A gives
	/// Textures/trucks/A_GOOFY.
	/// </summary>
	public string GetTruckGameTexturePath( bool aIsGoofy )
	{
		if( aIsGoofy == true )
		{
			return "Textures/trucks/" + truckGameTextureName + "_GOOFY";
		}
		
		return "Textures/trucks/" + truckGameTextureName;
	}

	public eBrandType TruckBrand
	{
		get{ return truckBrand; }
	}

	public string TruckMenuPrefabName
	{
		get{ return truckMenuPrefabName; }
	}

	public string TruckTitleLocalizationKey
	{
		get{ return truckTitleLocalizationKey; }
	}

	public string TruckDescLeftLocalizationKey
	{
		get{ return truckDescLeftLocalizationKey; }
	}

	public string TruckDescRightLocalizationKey
	{
		get{ return truckDescRightLocalizationKey; }
	}

	public string TruckUnlockLocalizationKey
	{
		get{ return truckUnlockLocalizationKey; }
	}

	public eUnlockType UnlockType
	{
		get{ return unlockType; }
	}
	
	public int Price
	{
		get{ return price; }
	}
}
