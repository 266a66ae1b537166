using UnityEngine;

/// <summary>
/// Every method here has an empty body and CheatState always reports none, so registering cheats,
/// key cheats or displays does nothing.
/// </summary>
public class SkateboardCheat : MonoBehaviour
{
	/// <summary>
	/// DEBUG AND CHEAT UTILITY FUNCTIONS/CLASSES. CALLS MADE INTO THIS CLASS SHOULD BE REMOVED BEFORE
	/// SHIPPING CODE.
	/// </summary>
	
	
	/// <summary>
	/// Adds a breakpoint you can receive on Selfish platforms when a key gets pressed
	/// </summary>
	public static void BreakOnKey(KeyCode aKeyCode)
	{
	}
	
	#region CLASS CHEATSDISPLAY
	/// <summary>
	/// Class that encapsulates the info that get sent to DisplayCheatGui
	/// Note: object display can be System.String or System.Func
	/// </summary>
	public class CHEATSDisplay
	{
		public CHEATSDisplay (object display)
		{
			// Warnings are throttled to at most one per second of real time, shared by all
			// instances through the static timestamp. Since it starts at 0, nothing logs during
			// the first second.
			if(Time.realtimeSinceStartup > lastCheatsDisplayTime + 1f)
			{
				Debug.LogWarning("CHEATSDisplay created in non-cheat build!");
				lastCheatsDisplayTime = Time.realtimeSinceStartup;
			}
		}
	
		public static float lastCheatsDisplayTime = 0;
	}
	#endregion
	
	/// <summary>
	/// Adds information that will be automatically displayed on DisplayCheatGui
	/// </summary>
	public static void AddGuiDisplay(string key, CHEATSDisplay display)
	{
	}
	
	
	
	#region CHEAT BUTTONS
	/// <summary>
	/// Adds a function or lambda to be called when a key is pressed.
	/// </summary>
	public static void AddKeyCheat(KeyCode keyCode, System.Action cheat)
	{
	}
	
	/// <summary>
	/// Removes a function or lambda to be called when a key is pressed.
	/// </summary>
	public static  void RemoveKeyCheat(KeyCode keyCode)
	{
	}
	
	/// <summary>
	/// Adds a function or lambda to be called during cheat mode. Eg "Skip 30 seconds"
	/// </summary>
	public static  void AddCheat(string cheatName, System.Action cheat)
	{
	}
	
	/// <summary>
	/// Removes a cheat from the list.
	/// </summary>
	public static void RemoveCheat(string cheatName)
	{
	}
    #endregion

	
	public static eCheatState CheatState
	{
		get { return eCheatState.none; }
	}
}
