/// <summary>
/// Multiplayer player-update ids: the number before '|' in the messages SkatingEngine and
/// SkatingSoundHandler send. 3 (an effect sound) has no case on the receiving side.
/// </summary>
public enum SkatingMessage
{
	SkData = 0,
	SkSwitch = 1,
	SkSkatingFx = 2,
	SkGrindFx = 4,
	SkToggleShadow = 5,
	SkScore = 6
}
