/*
 * Saved unlock flag for one outfit, keyed by its outfit ID.
 */
using UnityEngine;
using System.Xml.Serialization;

public class SkateboardOutfitProgress
{
	public bool isUnlocked = false;

	public string outfitID = string.Empty;
		
	public SkateboardOutfitProgress() {}

	public SkateboardOutfitProgress( string aOutfitID )
	{
		outfitID = aOutfitID;
	}
}
