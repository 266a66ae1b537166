/// <summary>
/// Metric units from smallest to largest, Millimeter as 0 to Kilometer as 3.
/// </summary>
public enum eMetricUnit
{
	Millimeter,
	Centimeter,
	Meter,
	Kilometer
}
