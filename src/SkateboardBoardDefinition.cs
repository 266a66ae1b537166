/*
 * Holds serialized, read-only settings for one skateboard deck: measurements, price, brand,
 * resource names, localization keys and unlock type.
 */
using UnityEngine;
using System;
[Serializable]
public class SkateboardBoardDefinition
{
	#region Board Definition
	[Header("General")]
	[SerializeField]
	private string		name					= string.Empty;

	[Header("Measurements")]
	[SerializeField]
	private SkateboardMeasurementDefinition		length;

	[SerializeField]
	private SkateboardMeasurementDefinition		width;

	[SerializeField]
	private SkateboardMeasurementDefinition		wheelBase;

	[SerializeField]
	private int									price									= 0;
	
        
	[SerializeField]
	private eBrandType		boardBrand							= eBrandType.None;

	[Header("Textures")]
	[SerializeField]
	private string		boardGameTextureName						= string.Empty;

	[SerializeField]
	private string		boardMenuPrefabName						= string.Empty;

	[Header("Localization")]
	[SerializeField]
	private string		boardTitleLocalizationKey				= string.Empty;

	[SerializeField]
	private string		boardDescLocalizationKey				= string.Empty;

	[SerializeField]
	private string		boardUnlockLocalizationKey				= string.Empty;

    [Header("Unlock Properties")]
    [SerializeField, EnumFlags]
    private eUnlockType     unlockType  = eUnlockType.FREE;


    public string Name
    {
        get { return name; }
    }


    public SkateboardMeasurementDefinition Length
    {
        get { return length; }
    }


    public SkateboardMeasurementDefinition Width
    {
        get { return width; }
    }


    public SkateboardMeasurementDefinition WheelBase
    {
        get { return wheelBase; }
    }


    /// <summary>
    /// Builds a path under Textures/boards: a texture name of deck01 gives Textures/boards/deck01,
    /// or Textures/boards/deck01_GOOFY for a goofy stance.
    /// </summary>
    public string GetBoardGameTexturePath(bool aIsGoofy)
    {
		if(aIsGoofy)
			return "Textures/boards/" + boardGameTextureName + "_GOOFY";

        return "Textures/boards/" + boardGameTextureName;
    }


    public eBrandType BoardBrand
    {
        get { return boardBrand; }
    }


    public string BoardMenuPrefabName
    {
        get { return boardMenuPrefabName; }
    }


    public string BoardTitleLocalizationKey
    {
        get { return boardTitleLocalizationKey; }
    }


    public string BoardDescLocalizationKey
    {
        get { return boardDescLocalizationKey; }
    }


    public string BoardUnlockLocalizationKey
    {
        get { return boardUnlockLocalizationKey; }
    }


    public eUnlockType UnlockType
    {
        get
        {
            return unlockType;
        }
    }


    public int Price
    {
        get
        {
            return price;
        }
    }
	#endregion
}
