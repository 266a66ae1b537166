// Stand-in for the game's SmartFox 2X server: one zone in this process with "The Lobby" and the game rooms hosted from it.
using System;
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace Sfs2X.Server
{
	internal static class LocalServer
	{
		static readonly List<Room> s_rooms = new List<Room> { new Room("The Lobby", false) };
		static int s_lastSession;
		static int s_lastUserId;

		/// <summary>Commands relayed to the opponent in the game room: the response it gets, and the key the sent parameters go under.</summary>
		static readonly Dictionary<string, string[]> s_relays = new Dictionary<string, string[]>
		{
			{ "sendUserInfo", new[] { "userinfo", "data" } },
			{ "loadLevel", new[] { "loadlevel", "data" } },
			{ "sendState", new[] { "state", "data" } },
			{ "heartbeat", new[] { "heartbeat", "data" } },
			{ "sendTransform", new[] { "transform", "snapshot" } },
		};

		internal static void Connect(SmartFox client)
		{
			s_lastSession++;
			client.SessionToken = "local-" + s_lastSession;
			client.Raise(SFSEvent.CONNECTION, "success", true);
		}

		internal static void Disconnect(SmartFox client, string reason)
		{
			if (client.MySelf != null)
			{
				Leave(client.MySelf);
			}
			client.IsConnected = false;
			client.MySelf = null;
			client.CurrentZone = null;
			client.LastJoinedRoom = null;
			client.SessionToken = null;
			client.Raise(SFSEvent.CONNECTION_LOST, "reason", reason);
		}

		internal static void Handle(SmartFox client, IRequest request)
		{
			if (request is LoginRequest login)
			{
				s_lastUserId++;
				// Guest names have a fixed width, so that no name is part of another (the game finds its own room by name).
				string name = login.UserName.Length > 0 ? login.UserName : "Guest#" + s_lastUserId.ToString("D4");
				client.MySelf = new User(s_lastUserId, name, client);
				client.CurrentZone = login.ZoneName;
				client.Raise(SFSEvent.LOGIN, "user", client.MySelf);
			}
			else if (request is JoinRoomRequest join)
			{
				Room room = s_rooms.Find(r => r.Name == join.RoomName);
				if (room == null)
				{
					client.Raise(SFSEvent.ROOM_JOIN_ERROR, "errorMessage", "No room named " + join.RoomName);
				}
				else
				{
					Join(client.MySelf, room);
				}
			}
			else if (request is ExtensionRequest ext)
			{
				HandleExtension(client.MySelf, ext.Command, ((SFSObject)ext.Params).Copy());
			}
		}

		static void HandleExtension(User user, string cmd, SFSObject p)
		{
			switch (cmd)
			{
				case "host_game":
					Room game = new Room(user.Name + " game", true);
					game.IsPrivate = (bool)p.Get("private");
					game.HostId = (string)p.Get("host_id");
					game.Waiting = true;
					s_rooms.Add(game);
					Join(user, game);
					return;
				case "join_game":
					// Public: any open public game. Private: the open game whose host name matches (the game upper-cases the typed name).
					bool isPrivate = (bool)p.Get("private");
					string hostId = (string)p.Get("host_id");
					Room open = s_rooms.Find(r => r.Waiting && (isPrivate ? string.Equals(r.HostId, hostId, StringComparison.OrdinalIgnoreCase) : !r.IsPrivate));
					if (open == null)
					{
						user.Client.Raise(SFSEvent.ROOM_JOIN_ERROR, "errorMessage", "No open game to join");
						return;
					}
					open.Waiting = false;
					Join(user, open);
					foreach (User other in open.Users)
					{
						if (other != user && other.Info != null)
						{
							Respond(user, "userinfo", other.Id, "data", other.Info);
						}
					}
					return;
				case "getTime":
					Respond(user, "time", 0, "t", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
					return;
				case "disconnect_user":
					Disconnect(user.Client, "kick");
					return;
			}
			if (cmd == "sendUserInfo")
			{
				user.Info = p;
			}
			string[] relay;
			if (user.Room != null && user.Room.IsGame && s_relays.TryGetValue(cmd, out relay))
			{
				foreach (User other in user.Room.Users)
				{
					if (other != user)
					{
						Respond(other, relay[0], user.Id, relay[1], p);
					}
				}
			}
		}

		/// <summary>An extension response: "id" names the user it comes from (0 for the server itself).</summary>
		static void Respond(User to, string cmd, int fromId, string key, object value)
		{
			SFSObject p = new SFSObject();
			p.PutInt("id", fromId);
			p.Put(key, value);
			to.Client.Raise(SFSEvent.EXTENSION_RESPONSE, "cmd", cmd, "params", p);
		}

		static void Join(User user, Room room)
		{
			Leave(user);
			room.Users.Add(user);
			user.Room = room;
			user.Client.LastJoinedRoom = room;
			user.Client.Raise(SFSEvent.ROOM_JOIN, "room", room);
		}

		static void Leave(User user)
		{
			Room room = user.Room;
			if (room != null)
			{
				room.Users.Remove(user);
				if (room.IsGame && room.UserCount == 0)
				{
					s_rooms.Remove(room);
				}
				user.Room = null;
			}
		}
	}
}
