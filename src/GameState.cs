/// <summary>
/// Session phases, numbered from UI at zero up to ENDING at five.
/// </summary>
public enum GameState
{
	UI,
	STARTING,
	PLAYING,
	PAUSED,
	RESTARTING,
	ENDING
}
