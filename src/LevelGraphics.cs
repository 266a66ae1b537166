/*
 * Finds the scene's SkateLevelInfo and returns its lightmap path, or an empty string when the
 * scene has none.
 */
using System;
using UnityEngine;

public class LevelGraphics
{
	public static string LOWRES_NAME_SUFFIX = "_lowres";


	public static string GetCharacterLightmapName(int aTrackOrder)
	{
		SkateLevelInfo levelInfo = UnityEngine.Object.FindObjectOfType<SkateLevelInfo>();
		if (levelInfo != null)
		{
            return levelInfo.lightMapPath;
		}
		else
		{
			return string.Empty;
		}
	}
}
