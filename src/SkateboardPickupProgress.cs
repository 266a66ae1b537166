/*
 * Saved flag telling whether the pickup with this ID has been collected.
 */
using UnityEngine;
using System.Xml.Serialization;

public class SkateboardPickupProgress
{
	public string pickupID = string.Empty;
	
	public bool isPickedUp = false;
	
	public SkateboardPickupProgress() {}

	public SkateboardPickupProgress( string aPickupID )
	{
		pickupID = aPickupID;
	}
}
