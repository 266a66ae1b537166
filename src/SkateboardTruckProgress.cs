/*
 * Saved unlock flag for one truck, keyed by its truck ID.
 */
using UnityEngine;
using System.Xml.Serialization;

public class SkateboardTruckProgress
{
	public string truckID = string.Empty;
	
	public bool isUnlocked = false;
	
	public SkateboardTruckProgress() {}

	public SkateboardTruckProgress( string aTruckID )
	{
		truckID = aTruckID;
	}
}
