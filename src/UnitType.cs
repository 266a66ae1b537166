/// <summary>
/// Unit system choice. METRIC is 0, the value of an unset field.
/// </summary>
public enum UnitType
{
	METRIC,
	IMPERIAL
}
