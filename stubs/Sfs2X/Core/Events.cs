// Stand-in for the SmartFox 2X client: the events a SmartFox instance raises and their listener delegate.
using System.Collections;

namespace Sfs2X.Core
{
	public delegate void EventListenerDelegate(BaseEvent evt);

	public class BaseEvent
	{
		internal readonly string Type;

		internal BaseEvent(string type, IDictionary parameters)
		{
			Type = type;
			Params = parameters;
		}

		public IDictionary Params { get; private set; }
	}

	/// <summary>
	/// Only nine event names here, and SFSEvent is no event itself; in the client it derives from
	/// BaseEvent.
	/// </summary>
	public class SFSEvent
	{
		public const string CONNECTION = "connection";
		public const string CONNECTION_LOST = "connectionLost";
		public const string LOGIN = "login";
		public const string LOGIN_ERROR = "loginError";
		public const string PING_PONG = "pingPong";
		public const string ROOM_JOIN = "roomJoin";
		public const string ROOM_JOIN_ERROR = "roomJoinError";
		public const string UDP_INIT = "udpInit";
		public const string EXTENSION_RESPONSE = "extensionResponse";
	}
}
