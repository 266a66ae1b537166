/// <summary>
/// Difficulty setting whose only value is EASY, with underlying value zero.
/// </summary>
public enum DIFFICULTY_MODE
{
	EASY
}
