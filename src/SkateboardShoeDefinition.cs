/*
 * Inspector-edited shoe: type, brand, texture and menu prefab names, localization keys, unlock
 * type and price. It is read through getters and a texture path builder that follows the same
 * pattern as the outfit, truck and wheel definitions.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable()]
public class SkateboardShoeDefinition
{
	[SerializeField()]
	[Header("General")]
	string name = string.Empty;

	[SerializeField()]
	eShoeType shoeType;

	[SerializeField()]
	eBrandType shoeBrand;

	[SerializeField()]
	[Header("Textures")]
	string shoeGameTextureName = string.Empty;

	[SerializeField()]
	string shoeMenuPrefabName = string.Empty;
	
	[SerializeField()]
	[Header("Localization")]
	string shoeTitleLocalizationKey = string.Empty;

	[SerializeField()]
	string shoeDescLocalizationKey = string.Empty;

	[SerializeField()]
	string shoeUnlockLocalizationKey = string.Empty;
	
	[SerializeField()]
	[Header( "Unlock Properties" )]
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
	
	public eShoeType ShoeType
	{
		get{ return shoeType; }
	}

	/// <summary>
	/// Prefixes Textures/shoes/ and appends _GOOFY for the goofy variant, so texture A gives
	/// Textures/shoes/A_GOOFY.
	/// </summary>
	public string GetShoeGameTexturePath( bool aIsGoofy )
	{
		if( aIsGoofy == true )
		{
			return "Textures/shoes/" + shoeGameTextureName + "_GOOFY";
		}
		
		return "Textures/shoes/" + shoeGameTextureName;
	}

	public eBrandType ShoeBrand
	{
		get{ return shoeBrand; }
	}
	
	public string ShoeMenuPrefabName
	{
		get{ return shoeMenuPrefabName; }
	}

	public string ShoeTitleLocalizationKey
	{
		get{ return shoeTitleLocalizationKey; }
	}

	public string ShoeDescLocalizationKey
	{
		get{ return shoeDescLocalizationKey; }
	}

	public string ShoeUnlockLocalizationKey
	{
		get{ return shoeUnlockLocalizationKey; }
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
