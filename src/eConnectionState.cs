/// <summary>
/// Connection states in order. Disconnected is 0, the default of an unset field.
/// </summary>
public enum eConnectionState
{
	Disconnected,
	Connecting,
	Connected
}
