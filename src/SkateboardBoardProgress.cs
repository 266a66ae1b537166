/*
 * Saved unlock flag for one board, keyed by its board ID.
 */
using UnityEngine;
using System.Xml.Serialization;

public class SkateboardBoardProgress
{
	public string boardID = string.Empty;

	public bool isUnlocked = false;
	
	public SkateboardBoardProgress() {}

	public SkateboardBoardProgress( string aBoardID )
	{
		boardID = aBoardID;
	}
}
