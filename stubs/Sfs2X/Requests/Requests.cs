// Stand-in for the SmartFox 2X client: the requests the game sends with SmartFox.Send.
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
	public interface IRequest
	{
	}

	public class LoginRequest : IRequest
	{
		internal readonly string UserName;
		internal readonly string ZoneName;

		/// <summary>
		/// The password is dropped here; the client sends it with the login.
		/// </summary>
		public LoginRequest(string userName, string password, string zoneName)
		{
			UserName = userName;
			ZoneName = zoneName;
		}
	}

	public class JoinRoomRequest : IRequest
	{
		internal readonly string RoomName;

		public JoinRoomRequest(string roomName)
		{
			RoomName = roomName;
		}
	}

	public class ExtensionRequest : IRequest
	{
		internal readonly string Command;
		internal readonly ISFSObject Params;

		public ExtensionRequest(string extCmd, ISFSObject parameters)
		{
			Command = extCmd;
			Params = parameters;
		}
	}
}
