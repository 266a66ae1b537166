/// <summary>
/// Sent by name in a leaderboard request.
/// </summary>
public enum eServerResuestType
{
	getdata,
	postdata
}
