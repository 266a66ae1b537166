using UnityEngine;

/// <summary>
/// A respawn point of the level, found by SkatingRailHandler.
/// </summary>
public class eResetPoint
{
	public Vector3 pointPosition;
	public Vector3 pointEuler;
	/// <summary>
	/// Inside the secret area: used only once the area has been found.
	/// </summary>
	public bool isSecret;
}
