using UnityEngine;

public class MetroBridge : MonoBehaviour
{
	//This variable should be set through Unity's inspector.
	public bool HasCarDeviceControls = false;
	
	/// <summary>
	/// This always returns null, so callers must handle a missing instance.
	/// </summary>
	public static MetroBridge GetInstance()
    {
        return null;
    }

	/// <summary>
	/// This always returns an empty string.
	/// </summary>
	public static string GetOneDriveID()
	{
		return string.Empty;
	}
}
