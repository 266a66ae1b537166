/// <summary>
/// Network role. None is 0 and is the default of an unset field.
/// </summary>
public enum eNetworkMode
{
	None,
	Server,
	Client
}
