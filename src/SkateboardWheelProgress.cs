/*
 * Saved unlock flag for one wheel, keyed by its wheel ID.
 */
using UnityEngine;
using System.Xml.Serialization;

public class SkateboardWheelProgress
{
	public string wheelID = string.Empty;
	
	public bool isUnlocked = false;
	
	public SkateboardWheelProgress() {}

	public SkateboardWheelProgress( string aWheelID )
	{
		wheelID = aWheelID;
	}
}
