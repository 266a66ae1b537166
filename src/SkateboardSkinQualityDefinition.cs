using System;
using UnityEngine;

/// <summary>
/// Bones per vertex of the skinned rider mesh, separately for single and multiplayer.
/// </summary>
[System.Serializable()]
public class SkateboardSkinQualityDefinition
{
	[SerializeField()]
	SkinQuality Singleplayer;

	[SerializeField()]
	SkinQuality Multiplayer;

	/// <summary>
	/// Every mode except MultiPlayer counts as single player.
	/// </summary>
	public SkinQuality GetValue( GameMode aGameMode )
	{
		if( aGameMode == GameMode.MultiPlayer )
		{
			return Multiplayer;
		}
		else
		{
			return Singleplayer;
		}
	}
}
