// Stand-in for the SmartFox 2X client: a room of the zone ("The Lobby" or a game room), shared with the in-process server.
using System.Collections.Generic;

namespace Sfs2X.Entities
{
	public class Room
	{
		internal readonly List<User> Users = new List<User>();
		internal bool IsPrivate;
		internal string HostId;
		/// <summary>A hosted game room that no opponent has joined yet.</summary>
		internal bool Waiting;

		internal Room(string name, bool isGame)
		{
			Name = name;
			IsGame = isGame;
		}

		public string Name { get; private set; }
		public bool IsGame { get; private set; }
		public int UserCount { get { return Users.Count; } }
	}
}
