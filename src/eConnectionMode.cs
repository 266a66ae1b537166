/// <summary>
/// Connection mode choice. Public is 0 and so is the default.
/// </summary>
public enum eConnectionMode
{
	Public,
	Private
}
