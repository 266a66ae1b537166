/*
 * Inspector-edited wheel: brand, texture and menu prefab names, localization keys, unlock type and
 * price, read through getters and a texture path builder.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable()]
public class SkateboardWheelDefinition
{
	[SerializeField()]
	[Header("General")]
	string name = string.Empty;
	
	[SerializeField()]
	eBrandType wheelBrand;
	
	[SerializeField()]
	[Header("Textures")]
	string wheelGameTextureName = string.Empty;

	[SerializeField()]
	string wheelMenuPrefabName = string.Empty;
	
	[SerializeField()]
	[Header("Localization")]
	string wheelTitleLocalizationKey = string.Empty;

	[SerializeField()]
	string wheelDescLocalizationKey = string.Empty;

	[SerializeField()]
	string wheelUnlockLocalizationKey = string.Empty;
	
	[SerializeField()]
	[Header("Unlock Properties")]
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
	/// Prefixes Textures/wheels/ and appends _GOOFY for the goofy variant, so texture A gives
	/// Textures/wheels/A or Textures/wheels/A_GOOFY.
	/// </summary>
	public string GetWheelGameTexturePath( bool aIsGoofy )
	{
		if( aIsGoofy == true )
		{
			return "Textures/wheels/" + wheelGameTextureName + "_GOOFY";
		}
		
		return "Textures/wheels/" + wheelGameTextureName;
	}

	public eBrandType WheelBrand
	{
		get{ return wheelBrand; }
	}
	
	public string WheelMenuPrefabName
	{
		get{ return wheelMenuPrefabName; }
	}

	public string WheelTitleLocalizationKey
	{
		get{ return wheelTitleLocalizationKey; }
	}

	public string WheelDescLocalizationKey
	{
		get{ return wheelDescLocalizationKey; }
	}

	public string WheelUnlockLocalizationKey
	{
		get{ return wheelUnlockLocalizationKey; }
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
