/// <summary>
/// Cached licence answer, stored by name in PlayerPrefs.
/// </summary>
public enum eLicenseState
{
	NULL,
	GREEN,
	RED
}
