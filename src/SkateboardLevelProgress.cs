/*
 * Saved per-level state: unlock flag, a pending-unlock flag and whether the secret area was found,
 * keyed by level ID.
 */
using UnityEngine;

public class SkateboardLevelProgress
{
	public string levelID = string.Empty;

	public bool isUnlocked = false;

	public bool isUnlockPending = false;
	
	public bool isSecretAreaFound = false;
	
	public SkateboardLevelProgress() {}

	public SkateboardLevelProgress( string aLevelID )
	{
		levelID = aLevelID;
	}
}
