/// <summary>
/// Steering sensitivity, lowest to highest.
/// </summary>
public enum TruckLevel
{
	LOWEST,
	LOW,
	MEDIUM,
	HIGH,
	MAX
}
