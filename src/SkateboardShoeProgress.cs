/*
 * Saved unlock flag for one shoe, keyed by its shoe ID.
 */
using UnityEngine;
using System.Xml.Serialization;

public class SkateboardShoeProgress
{
	public string shoeID = string.Empty;
	
	public bool isUnlocked = false;
	
	public SkateboardShoeProgress() {}

	public SkateboardShoeProgress( string aShoeID )
	{
		shoeID = aShoeID;
	}
}
