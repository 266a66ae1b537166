/*
 * Inspector-edited outfit: brand, texture name, localization keys, unlock type and price, read
 * through getters and a texture path builder.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable()]
public class SkateboardOutfitDefinition
{
	[SerializeField()]
	[Header("General")]
	string name = string.Empty;

	[SerializeField()]
	eBrandType outfitBrand;

	[SerializeField()]
	[Header("Textures")]
	string outfitGameTextureName = string.Empty;

	[SerializeField()]
	[Header("Localization")]
	string outfitTitleLocalizationKey = string.Empty;

	[SerializeField()]
	string outfitDescLocalizationKey = string.Empty;

	[SerializeField()]
	string outfitColorLocalizationKey = string.Empty;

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

	/// <summary>
	/// Prefixes Textures/characters/ to the texture name and appends _GOOFY for the goofy variant.
	/// For example, texture A gives Textures/characters/A or Textures/characters/A_GOOFY.
	/// </summary>
	public string GetOutfitGameTexturePath( bool aIsGoofy )
	{
		if( aIsGoofy == true )
		{
			return "Textures/characters/" + outfitGameTextureName + "_GOOFY";
		}
		
		return "Textures/characters/" + outfitGameTextureName;
	}

	public eBrandType OutfitBrand
	{
		get{ return outfitBrand; }
	}

	public string OutfitTitleLocalizationKey
	{
		get{ return outfitTitleLocalizationKey; }
	}

	public string OutfitDescLocalizationKey
	{
		get{ return outfitDescLocalizationKey; }
	}

	public string OutfitColorLocalizationKey
	{
		get{ return outfitColorLocalizationKey; }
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
