/*
 * Saved per-character state: unlock flag, chosen outfit and shoe indices and four upgrade levels,
 * keyed by character ID.
 */
using UnityEngine;
using System.Xml.Serialization;

public class SkateboardCharacterProgress
{
	public string characterID = string.Empty;

	public int currentOutfitIndex = 0;
	
	public int currentShoeIndex = 0;

	public int currentSpeedUpgradeIndex = 0;

	public int currentSpinUpgradeIndex = 0;

	public int currentBalanceUpgradeIndex = 0;

	public int currentOllieUpgradeIndex = 0;

	public bool isUnlocked = false;
	
	public SkateboardCharacterProgress() {}

	/// <summary>
	/// Only the shoe index is set; the outfit and upgrade indices stay at 0.
	/// </summary>
	public SkateboardCharacterProgress( string aCharacterID, int aShoeIndex )
	{
		characterID = aCharacterID;
		
		currentShoeIndex = aShoeIndex;
	}
}
