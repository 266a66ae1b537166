/*
 * Holds game-wide static values: pending stat totals, the tutorial skater's part indices, minimum
 * achievement scores and a pending-achievement list. It also has helpers: a check for whether a
 * scene name is a playable level, a builder that instantiates a character and textures its parts
 * from the database definitions, and a stat-upgrade price table keyed by how far a stat has
 * reached toward its maximum.
 */
using System.Collections;
using UnityEngine;
public class PLAYER_CONST
{
	public static int PENDING_SPIN_TOTAL = 0;
	public static int PENDING_SPEED_TOTAL = 0;
	public static int PENDING_OLLIE_TOTAL = 0;
	public static int PENDING_BALANCE_TOTAL = 0;
	
	public static int TUTORIAL_CHARACTER_INDEX = 11;
	public static int TUTORIAL_OUTFIT_INDEX = 1;
	public static int TUTORIAL_SHOE_INDEX = 13;
	public static int TUTORIAL_BOARD_INDEX = 29;
	public static int TUTORIAL_WHEEL_INDEX = 4;
	public static int TUTORIAL_TRUCK_INDEX = 1;
	
	public static long MIN_ACHI_SCORE = 60;
	public static long MIN_COMBO_ACHI_SCORE = 60;
	
	public static ArrayList PENDING_ACHI_LIST = new ArrayList();

	public static bool IsLevel(string aLevelSceneName)
	{
		var result = false;
		foreach (SkateboardLevelDefinition levelDefinition in SkateboardGameDatabase.Instance.LevelDefinitions)
		{
			// A scene counts as a level if it matches any definition's scene name, or if its name
			// contains "tutorial" (case-sensitive).
			if (levelDefinition.LevelSceneName == aLevelSceneName)
			{
				result = true;
			}
		}
		if (aLevelSceneName.Contains("tutorial"))
		{
			result = true;
		}
		return result;
	}
	
	public static GameObject CreateCharacterModel(int characterIndexP, int outfitIndexP, int boardIndexP, int truckIndexP, int wheelIndexP, int shoeIndexP, StanceType stanceTypeP, string lmPathP, bool diffFast)
	{
		var mobileCharPrefab = (GameObject) GameObject.Instantiate(SkateboardGameDatabase.Instance.CharacterDefinitions[characterIndexP].CharacterPrefab);
		
		var textures = mobileCharPrefab.GetComponentsInChildren<Renderer>();		
		
		// The lightmap is loaded once and shared by all renderers. With diffFast no lightmap is
		// loaded, and every renderer switches shader instead.
		Texture tex = null;
		if(!diffFast)
		{
			tex = Utils.LoadTexture(lmPathP);
		}

		foreach (Renderer texture in textures)
		{			
			if(diffFast)
			{
				texture.material.shader = Shader.Find("Ratrod/Skate/RR_Character");				
			}
			else
			{				
				texture.material.SetTexture("_LightTex", tex);
			}
			
			// Parts are matched by a substring of the material name. The skater check stands
			// alone, while shoe, board, wheels and trucks exclude each other. Goofy stance passes
			// true when choosing the outfit, shoe and board texture paths.
			if (texture.material.name.IndexOf("skater_mat") > -1) 
			{
				texture.sharedMaterial.mainTexture = Utils.LoadTexture(SkateboardGameDatabase.Instance.CharacterDefinitions[characterIndexP].OutfitDefinitions[outfitIndexP].GetOutfitGameTexturePath(stanceTypeP == StanceType.Goofy ? true : false));  
			} 
			if(texture.material.name.IndexOf("shoe_mat") > -1 || texture.material.name.IndexOf("shoes_mat") > -1)
			{
				texture.sharedMaterial.mainTexture = Utils.LoadTexture(SkateboardGameDatabase.Instance.ShoeDefinitions[shoeIndexP].GetShoeGameTexturePath(stanceTypeP == StanceType.Goofy ? true : false)); 
			}
			else if (texture.material.name.IndexOf("board_mat") > -1)
			{
				texture.material.mainTexture = Utils.LoadTexture(SkateboardGameDatabase.Instance.BoardDefinitions[boardIndexP].GetBoardGameTexturePath(stanceTypeP == StanceType.Goofy ? true : false));
			} 
			else if(texture.material.name.IndexOf("wheels_mat") > -1)
			{
				texture.material.mainTexture = Utils.LoadTexture(SkateboardGameDatabase.Instance.WheelDefinitions[wheelIndexP].GetWheelGameTexturePath(false));
			} 
			else if(texture.material.name.IndexOf("trucks_mat") > -1)
			{
				texture.material.mainTexture = Utils.LoadTexture(SkateboardGameDatabase.Instance.TruckDefinitions[truckIndexP].GetTruckGameTexturePath(false));
			}
		}
		
		return mobileCharPrefab;
	}
	
	public static int StatUpgradeCost(int percent)
	{
		// The thresholds are exclusive: 76 costs 1500, exactly 75 costs 850, and 0 to 25 costs
		// 150.
		if (percent > 75) return 1500;
		if (percent > 50) return 850;
		if (percent > 25) return 400;
		return 150;
	}
	
	public static int StatUpgradeCost(float value, float maxValue)
	{
		// Converts the value to a 0 to 100 percentage. For example, 3 of 4 gives 75, which costs
		// 850, and values above the maximum clamp to 100.
		float _temp = value / maxValue;
		var finalValue = Mathf.Clamp(Mathf.RoundToInt(_temp * 100), 0, 100);
		return StatUpgradeCost(finalValue);
	}
}
