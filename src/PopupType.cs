/// <summary>
/// Popup kinds; NoPopUp has value zero, so it is the default.
/// </summary>
public enum PopupType
{
	NoPopUp,
	InfoPopup,
	QueryPopUp,
	InputPopup
}
