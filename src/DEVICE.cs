using UnityEngine;

/// <summary>
/// Sorts the device by its screen: a large (tablet) screen gets its own HUD layout and steering
/// curve.
/// </summary>
public static class DEVICE
{
	private static bool s_isLarge = false;

	/// <summary>
	/// Runs once at start-up (CONST.InitGlobal). A screen whose long side is less than 1.415 times
	/// its short side has a tablet's shape, the same bound CONST uses for the iPad layout: 1024x768
	/// is large, 1280x720 is not.
	/// </summary>
	public static void ProfileDevice()
	{
		float longSide = Mathf.Max(Screen.width, Screen.height);
		float shortSide = Mathf.Min(Screen.width, Screen.height);
		s_isLarge = longSide / shortSide < 1.415f;
	}

	/// <summary>
	/// What ProfileDevice found; false before it has run.
	/// </summary>
	public static bool IsLarge()
	{
		return s_isLarge;
	}
}
