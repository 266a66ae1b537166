/// <summary>
/// The button set a popup shows.
/// </summary>
public enum eActiveButton
{
	None,
	SmallConfirm,
	NormalConfirm,
	YesNo,
	TutorialFail,
	TutorialSuccess,
	TutorialFailLarge,
	TutorialSuccessLarge
}
