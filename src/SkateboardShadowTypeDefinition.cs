using System;
using UnityEngine;

/// <summary>
/// Shadow kind chosen separately for single and multiplayer.
/// </summary>
[System.Serializable()]
public class SkateboardShadowTypeDefinition
{
	[SerializeField()]
	eShadowType Singleplayer;

	[SerializeField()]
	eShadowType Multiplayer;

	/// <summary>
	/// Every mode except MultiPlayer counts as single player.
	/// </summary>
	public eShadowType GetValue( GameMode aGameMode )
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
