/// <summary>
/// Music and sound volume step of the profile. The value indexes CONST.VOLUME_FACTOR (0 to 4), so
/// MEDIUM gives 0.5.
/// </summary>
public enum AudioLevel
{
	MEDIUM = 2
}
