/// <summary>
/// Match outcome: WON, LOST or DRAW, and NoResult is zero, the default.
/// </summary>
public enum MMResult
{
	NoResult,
	WON,
	LOST,
	DRAW
}
