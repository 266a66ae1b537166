/// <summary>
/// Kinds of message sent to the multiplayer server.
/// </summary>
public enum eMessageTag
{
	timer_update,
	disconnect_user,
	heartbeat,
	transform_update
}
