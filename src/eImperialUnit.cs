/// <summary>
/// Imperial units from smallest to largest, Inch as 0 to Mile as 3.
/// </summary>
public enum eImperialUnit
{
	Inch,
	Foot,
	Yard,
	Mile
}
