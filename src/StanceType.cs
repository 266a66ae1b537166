/// <summary>
/// Rider stance. Regular is 0 and is the default of an unset field.
/// </summary>
public enum StanceType
{
	Regular,
	Goofy
}
