/// <summary>
/// OFF is 0: GameController tests (int)IsUsingOwnMusic == 0.
/// </summary>
public enum ToggleValue
{
	OFF,
	ON
}
