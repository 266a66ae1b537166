/// <summary>
/// Which hand plays; RightHanded is zero, so it is the default value.
/// </summary>
public enum PlayingHand
{
	RightHanded,
	LeftHanded
}
