/// <summary>
/// Button states. None is 0 and is the default of an unset field.
/// </summary>
public enum eButtonState
{
	None,
	Normal,
	Hover
}
