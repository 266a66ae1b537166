/*
 * Converts a designer-set distance into the player's unit system and supplies the matching label.
 * The stored value is in the imperial unit, so an imperial profile gets it unchanged. Any other
 * profile gets it converted to the chosen metric unit, rounded to two decimals and cast back to
 * float. GetMeasurementSuffix reads the same two unit fields, so a unit added to one method needs
 * handling in the other.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable()]
public class SkateboardMeasurementDefinition
{
	[SerializeField()]
	float value;
	
	[SerializeField()]
	eImperialUnit imperialUnit = eImperialUnit.Foot;
	
	[SerializeField()]
	eMetricUnit metricUnit = eMetricUnit.Meter;

	/// <summary>
	/// Picks a branch by the imperial unit first, then by the metric unit, and divides or
	/// multiplies by a fixed factor.
	/// </summary>
	public float Value( SkateboardPlayerProfile aCurrentProfile )
	{
		if( aCurrentProfile.UnitType == UnitType.IMPERIAL )
		{
			return value;
		}
		else
		{
			if( imperialUnit == eImperialUnit.Foot )
			{
				if( metricUnit == eMetricUnit.Centimeter )
				{
					return (float)(Math.Round(value / 0.032808f,2));
				}
				else if( metricUnit == eMetricUnit.Kilometer )
				{
					return (float)(Math.Round(value / 3280.8f,2));
				}
				else if( metricUnit == eMetricUnit.Meter )
				{
					// Example: value 10 with Foot and Meter returns Math.Round(10 / 3.2808, 2) =
					// 3.05.
					return (float)(Math.Round(value / 3.2808f,2));
				}
				else if( metricUnit == eMetricUnit.Millimeter )
				{
					return (float)(Math.Round(value / 0.0032808f,2));
				}
			}
			else if( imperialUnit == eImperialUnit.Inch )
			{
				if( metricUnit == eMetricUnit.Centimeter )
				{
					return (float)(Math.Round(value / 0.3937f,2));
				}
				else if( metricUnit == eMetricUnit.Kilometer )
				{
					return (float)(Math.Round(value / 39370.0f,2));
				}
				else if( metricUnit == eMetricUnit.Meter )
				{
					return (float)(Math.Round(value / 39.37f,2));
				}
				else if( metricUnit == eMetricUnit.Millimeter )
				{
					return (float)(Math.Round(value / 0.03937f,2));
				}
			}
			else if( imperialUnit == eImperialUnit.Mile )
			{
				// Mile to centimeter and to millimeter multiply the value, while every other pair
				// divides it.
				if( metricUnit == eMetricUnit.Centimeter )
				{
					return (float)(Math.Round(value * 160934.4f,2));
				}
				else if( metricUnit == eMetricUnit.Kilometer )
				{
					return (float)(Math.Round(value / 0.62137f,2));
				}
				else if( metricUnit == eMetricUnit.Meter )
				{
					return (float)(Math.Round(value / 0.00062137f,2));
				}
				else if( metricUnit == eMetricUnit.Millimeter )
				{
					return (float)(Math.Round(value * 1609344.0f,2));
				}
			}
			else if( imperialUnit == eImperialUnit.Yard )
			{
				if( metricUnit == eMetricUnit.Centimeter )
				{
					return (float)(Math.Round(value / 0.010936f,2));
				}
				else if( metricUnit == eMetricUnit.Kilometer )
				{
					return (float)(Math.Round(value / 1093.6f,2));
				}
				else if( metricUnit == eMetricUnit.Meter )
				{
					return (float)(Math.Round(value / 1.0936f,2));
				}
				else if( metricUnit == eMetricUnit.Millimeter )
				{
					return (float)(Math.Round(value / 0.0010936f,2));
				}
			}
		}
		
		// Reached only for a unit pair outside the handled cases; it returns 0, not the raw value.
		return 0;
	}
	
	public string GetMeasurementSuffix( SkateboardPlayerProfile aCurrentProfile )
	{
		// Metric labels and the yard and mile labels start with a space. The foot and inch marks
		// attach directly, so 12 feet shows as 12'.
		if( aCurrentProfile.UnitType == UnitType.METRIC )
		{
			switch(metricUnit)
			{
			case eMetricUnit.Centimeter:
				return " CM";
			case eMetricUnit.Kilometer:
				return " KM";
			case eMetricUnit.Meter:
				return " M";
			case eMetricUnit.Millimeter:
				return " MM";
			default:
				break;
			}
		}
		else
		{
			switch(imperialUnit)
			{
			case eImperialUnit.Foot:
				return "'";
			case eImperialUnit.Inch:
				return "\"";
			case eImperialUnit.Yard:
				return " YD";
			case eImperialUnit.Mile:
				return " MI";
			default:
				break;
			}
		}
		
		// An unlisted unit gets an empty label.
		return string.Empty;
	}

	public eImperialUnit ImperialUnit
	{
		get{ return imperialUnit; }
	}

	public eMetricUnit MetricUnit
	{
		get{ return metricUnit; }
	}
}
