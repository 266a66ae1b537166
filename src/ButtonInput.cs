/// <summary>
/// The touch button that holds the single trick-button slot of the HUD.
/// </summary>
public enum ButtonInput
{
	NotActive,
	OllieButton,
	GrabButton,
	GrindButton,
	KickButton
}
