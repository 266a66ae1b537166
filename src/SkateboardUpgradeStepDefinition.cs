/*
 * One purchasable upgrade step: a name and its price, which reads 0 unless set in the asset.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable()]
public class SkateboardUpgradeStepDefinition
{
	[SerializeField()]
	string name = string.Empty;

	[SerializeField()]
	int price;

	public string Name
	{
		get{ return name; }
	}
	
	public int Price
	{
		get{ return price; }
	}
}
