/// <summary>
/// Two rail kinds, normal and coffin; RAIL_NORMAL, being zero, is the default.
/// </summary>
public enum eSkatingRailType
{
	RAIL_NORMAL,
	RAIL_COFFIN
}
