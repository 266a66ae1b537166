/// <summary>
/// The main menu screen. Only what RRSmartfoxCrashWorkaround needs to find it and relink its
/// navigation (AddNavButton and RemoveNavButton of UIController); the screen itself is not written.
/// </summary>
public class MainMenuHandler : UIController
{
	protected override void OnEnableImpl()
	{
	}

	protected override void OnDisableImpl()
	{
	}
}
