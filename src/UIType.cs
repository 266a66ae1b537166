/// <summary>
/// The UI layout family chosen from the screen size (CONST.GAME_UI).
/// </summary>
public enum UIType
{
	UIIphone,
	UIRetina,
	UIIpad,
	UIIpadRetina,
	UIIphone5,
	UIOther
}
