/// <summary>
/// Rider stance, Regular, Goofy or Switch; Regular, being zero, is the default.
/// </summary>
public enum eStance
{
	Regular,
	Goofy,
	Switch
}
