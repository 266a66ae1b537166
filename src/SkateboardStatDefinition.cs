/*
 * Default and maximum for one stat, read through getters.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable()]
public class SkateboardStatDefinition
{
	/// <summary>
	/// Range only limits the Inspector slider to 0..100; the getters return whatever value is
	/// stored.
	/// </summary>
	[SerializeField()]
	[Range(0,100)]
	int defaultValue;
	
	[Range(0,100)]
	[SerializeField()]
	int maxValue;
	
	public int DefaultValue
	{
		get{ return defaultValue; }
	}

	public int MaxValue
	{
		get{ return maxValue; }
	}
}
