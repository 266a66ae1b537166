/// <summary>
/// Whether the multiplayer screen hosts or joins a session.
/// </summary>
public enum eMMState
{
	none,
	host,
	join
}
