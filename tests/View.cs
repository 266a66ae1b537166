using UnityEngine;

/// <summary>What the tests read off the screen and the game: a text by its object's path, the current profile.</summary>
public static class View
{
	/// <summary>The text of the SpriteText at the path, or null when no active object is there.</summary>
	public static string Text(string aPath)
	{
		GameObject go = GameObject.Find(aPath);
		return go == null ? null : go.GetComponent<SpriteText>().Text;
	}

	public static SkateboardPlayerProfile Profile
	{
		get { return SkateboardPlayerProfileManager.Instance.GetCurrentProfile(); }
	}
}
