/// <summary>
/// Source of UI input: TOUCH (zero, the default), GAMEPAD or KEYBOARD.
/// </summary>
public enum eUIInputMode
{
	TOUCH,
	GAMEPAD,
	KEYBOARD
}
