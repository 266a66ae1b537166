using System;
using UnityEngine;

/// <summary>
/// Whether gameplay may be recorded, and whether video sharing starts switched on, separately
/// for single and multiplayer.
/// </summary>
[System.Serializable()]
public class SkateboardVideoRecordingDefinition
{
	[SerializeField()]
	eVideoRecordingSetting Singleplayer;

	[SerializeField()]
	eVideoRecordingSetting Multiplayer;

	/// <summary>
	/// Reads the mode currently held in CONST.GAME_MODE; every mode except MultiPlayer counts as
	/// single player.
	/// </summary>
	public eVideoRecordingSetting GetValue()
	{
		if( CONST.GAME_MODE == GameMode.MultiPlayer )
		{
			return Multiplayer;
		}
		else
		{
			return Singleplayer;
		}
	}
}
