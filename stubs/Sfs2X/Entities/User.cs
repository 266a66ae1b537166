// Stand-in for the SmartFox 2X client: a user logged into the zone.
using Sfs2X.Entities.Data;

namespace Sfs2X.Entities
{
	public class User
	{
		internal readonly SmartFox Client;
		internal Room Room;
		/// <summary>The last user info this user sent, handed to an opponent who joins later.</summary>
		internal SFSObject Info;

		internal User(int id, string name, SmartFox client)
		{
			Id = id;
			Name = name;
			Client = client;
		}

		public int Id { get; private set; }
		public string Name { get; private set; }
	}
}
