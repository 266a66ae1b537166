/// <summary>
/// Tags put on secret-area and special-trick triggers (by name, through ToString).
/// </summary>
public enum AchievementTag
{
	SecretArea,
	SpecialTrick
}
