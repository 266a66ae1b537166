/// <summary>
/// What a leaderboard request is for; sent by name.
/// </summary>
public enum eServerResuestFor
{
	score,
	career,
	combo
}
