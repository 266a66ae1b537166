/// <summary>
/// The kind of session being played (CONST.GAME_MODE).
/// </summary>
public enum GameMode
{
	UnDefine,
	Career,
	FreeSkate,
	MultiPlayer,
	Tutorial,
	/// <summary>
	/// Older name of Career: the objective checks of SkatingScoreHandler run in it.
	/// </summary>
	ArcadeMode = Career,
	/// <summary>
	/// Older name of Career: GameController spawns the level's pickups and objectives in it.
	/// </summary>
	Regular = Career
}
