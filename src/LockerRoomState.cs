/// <summary>
/// The locker room's state kept in the profile (serialized to XML with it). The code reads no
/// member.
/// </summary>
public class LockerRoomState
{
}
