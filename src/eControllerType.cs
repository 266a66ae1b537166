/// <summary>
/// The kind of input driver. RRInput looks drivers up by this name (ToString).
/// </summary>
public enum eControllerType
{
	Keyboard,
	Joystick,
	HID,
	Xperia
}
