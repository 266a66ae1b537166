using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;
using Xunit;
using static View;

/// <summary>The multiplayer lobby and match, against the in-process server stand-in; the other player is a bare client of it.</summary>
public class MultiplayerTests : IDisposable
{
	static MultiplayerTests()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "multiplayer-tests-" + Guid.NewGuid().ToString("N")));
	}

	readonly List<Opponent> m_opponents = new List<Opponent>();

	readonly AppType m_appType = CONST.APP_TYPE;

	public MultiplayerTests()
	{
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		Program.RegisterScenes();
		// A new run of the game: the heartbeat clock starts with the engine's time.
		OnlineConnectionManager.lastHeartbeatTime = 0f;
	}

	public void Dispose()
	{
		// The server stand-in lives as long as the process: every client leaves it, so no room stays open for the next test.
		if (SmartFoxConnection.IsInitialized) SmartFoxConnection.Connection.Disconnect();
		foreach (Opponent o in m_opponents) o.Sfs.Disconnect();
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		CONST.GAME_MODE = GameMode.UnDefine;
		CONST.APP_TYPE = m_appType;
	}

	/// <summary>The other player: a client that logs in and joins the lobby as the game does, then sends what the test says.</summary>
	sealed class Opponent
	{
		public readonly SmartFox Sfs = new SmartFox(false);
		public readonly List<KeyValuePair<string, ISFSObject>> Responses = new List<KeyValuePair<string, ISFSObject>>();
		public Room Joined;
		public string JoinError;

		public Opponent()
		{
			Sfs.AddEventListener(SFSEvent.ROOM_JOIN, e => Joined = (Room)e.Params["room"]);
			Sfs.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, e => JoinError = (string)e.Params["errorMessage"]);
			Sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, e => Responses.Add(new KeyValuePair<string, ISFSObject>((string)e.Params["cmd"], (ISFSObject)e.Params["params"])));
			Sfs.Connect("127.0.0.1", 9933);
			Sfs.ProcessEvents();
			Sfs.Send(new LoginRequest(string.Empty, string.Empty, "Skateparty3"));
			Sfs.Send(new JoinRoomRequest("The Lobby"));
			Sfs.ProcessEvents();
		}

		public void Send(string cmd, params object[] keysAndValues)
		{
			ISFSObject p = new SFSObject();
			for (int i = 0; i < keysAndValues.Length; i += 2)
			{
				if (keysAndValues[i + 1] is bool b) p.PutBool((string)keysAndValues[i], b);
				else if (keysAndValues[i + 1] is int n) p.PutInt((string)keysAndValues[i], n);
				else p.PutUtfString((string)keysAndValues[i], (string)keysAndValues[i + 1]);
			}
			Sfs.Send(new ExtensionRequest(cmd, p));
			Sfs.ProcessEvents();
		}

		/// <summary>The user info the game sends: its rider, board and course, all as text.</summary>
		public void SendUserInfo(string name, int levelIndex)
		{
			Hashtable info = new Hashtable();
			foreach (string key in new[] { "char_profile_index", "char_outfit", "char_shoe", "char_board", "char_truck", "char_wheel" }) info[key] = "0";
			info["name"] = name;
			info["level_index"] = levelIndex.ToString();
			info["game_time"] = "60";
			Send("sendUserInfo", "payload", MiniJsonExtensions.toJson(info));
		}

		public string Payload(string cmd)
		{
			Sfs.ProcessEvents();
			KeyValuePair<string, ISFSObject> r = Responses.FindLast(x => x.Key == cmd);
			return r.Value == null ? null : r.Value.GetSFSObject("data").GetUtfString("payload");
		}
	}

	Opponent NewOpponent()
	{
		Opponent o = new Opponent();
		m_opponents.Add(o);
		return o;
	}

	/// <summary>Boots and opens the lobby in host or join mode, with its first-time tip closed.</summary>
	static void OpenLobby(string tab)
	{
		Program.Boot();
		// The main menu, which is not in src, chooses the game mode before the lobby opens.
		CONST.GAME_MODE = GameMode.MultiPlayer;
		Program.Load(CONST.MULTI_PLAYER);
		Engine.Run(0.5f);
		Program.Run("tap POPUP_LARGE/BTN_CLOSE");
		Program.Run("tap " + tab);
		Program.Run("tap POPUP_LARGE/BTN_CLOSE");
	}

	static SmartFox Game { get { return SmartFoxConnection.Connection; } }

	[Fact]
	public void HostingALockedCourseIsRefusedAndBackLeavesTheServerForBoardMod()
	{
		OpenLobby("TOGGLE_HOST");
		Program.Run("tap BTN_RIGHT_ARROW");
		Assert.Equal(Language.Get("track_select_ghost_town_title"), Text("HOSTMODE/LOCATION_NAME_TEXT"));
		Assert.False(SkateboardPlayerProfileManager.Instance.GetCurrentProfile().IsLevelUnlocked(1));

		Program.Run("tap BTN_CONTINUE");
		Engine.Run(1f);

		Assert.Equal(Language.Get(EN_LANG.LOCK_TEXT), Text("POPUP_LARGE/TITLE_TEXT"));
		Assert.Equal("The Lobby", Game.LastJoinedRoom.Name);
		Assert.Equal("No open game to join", TryJoin(NewOpponent()));

		// Back keeps the course for the next visit: the first one, which is open.
		Program.Run("tap POPUP_LARGE/BTN_CLOSE");
		Program.Run("tap BTN_LEFT_ARROW");
		Assert.Equal(Language.Get("track_select_military_base_title"), Text("HOSTMODE/LOCATION_NAME_TEXT"));
		SmartFox game = Game;
		Program.Run("tap BTN_BACK");
		Engine.Run(1f);
		Assert.Equal(CONST.BOARD_MOD, Application.loadedLevelName);
		Assert.False(game.IsConnected);
	}

	static string TryJoin(Opponent o)
	{
		o.Send("join_game", "private", false, "host_id", string.Empty);
		return o.JoinError;
	}

	[Fact]
	public void HostingAnUnlockedCourseSendsHostGameWaitsTwentySecondsThenOffersToTryAgain()
	{
		int connected = 0;
		Action count = () => connected++;
		OnlineConnectionManager.EventNetworkConnected += count;
		OpenLobby("TOGGLE_HOST");
		Assert.Equal(Language.Get("track_select_military_base_title"), Text("HOSTMODE/LOCATION_NAME_TEXT"));

		Program.Run("tap BTN_CONTINUE");
		Engine.Run(1f);
		// A refused connection is not reported as connected.
		OnlineConnectionManager.INSTANCE.OnConnection((BaseEvent)Activator.CreateInstance(typeof(BaseEvent), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { SFSEvent.CONNECTION, new Hashtable { { "success", false } } }, null));
		OnlineConnectionManager.EventNetworkConnected -= count;
		Assert.Equal(1, connected);

		Assert.True(Game.LastJoinedRoom.IsGame);
		Assert.Contains(Game.MySelf.Name, Game.LastJoinedRoom.Name);
		Assert.Equal(eNetworkMode.Server, CONST.SESSION_MODE);
		Assert.StartsWith(Language.Get("popup_connecting_wait_text"), Text("POPUP_SMALL/BODY_TEXT"));
		Engine.Run(18f);
		Assert.Equal(CONST.MULTI_PLAYER, Application.loadedLevelName);

		Engine.Run(1.5f);
		Assert.Equal(Language.Get("popup_unable_to_connect_text"), Text("POPUP_LARGE/BODY_TEXT").Trim());
		SmartFox first = Game;
		Program.Run("tap BTN_YES");
		Engine.Run(1f);
		Assert.NotSame(first, Game);
		Assert.True(Game.LastJoinedRoom.IsGame);
	}

	/// <summary>The game hosts the first course, a second client joins and sends its user info, and both go to the level.</summary>
	Opponent StartMatch()
	{
		OpenLobby("TOGGLE_HOST");
		Program.Run("tap BTN_CONTINUE");
		Engine.Run(1f);
		Opponent rival = NewOpponent();
		TryJoin(rival);
		rival.SendUserInfo("RIVAL", 0);
		Engine.Run(3f);
		return rival;
	}

	[Fact]
	public void ASecondClientJoinsTheHostedGameAndBothLoadTheLevel()
	{
		Opponent rival = StartMatch();

		string level = SkateboardGameDatabase.Instance.LevelDefinitions[0].LevelSceneName;
		Assert.Equal(level, rival.Payload("loadlevel"));
		Assert.StartsWith(level, Application.loadedLevelName);
		Assert.Equal("RIVAL", OnlineConnectionManager.multiplayerOpponent.OpponentName);
		Assert.Contains(rival.Responses, r => r.Key == "heartbeat");
		Assert.NotNull(GameObject.Find("SkatingMMPlayer"));
	}

	[Fact]
	public void TheOpponentsModelFollowsWhatArrivesAndItsQuittingEndsTheMatchThroughThePopup()
	{
		Opponent rival = StartMatch();
		rival.Send("sendState", "state", (int)MultiplayerController.eMultiplayerState.introskip);
		Engine.Run(2f);
		rival.Send("sendState", "state", (int)MultiplayerController.eMultiplayerState.playing);
		// Type 0: time, then the rider's and the board's position and rotation, animation, blend, sounds, scales, score, clock.
		rival.Send("sendTransform", "payload", "0|1.5:10,0,20,0,90,0,10,0,20,0,90,0,idle,0.3,0,0,1,1,1,1,1,1,1234,170,50");
		Engine.Run(1f);

		Assert.Equal(MultiplayerController.eMultiplayerState.playing, MultiplayerController.LocalState);
		Assert.Equal(new Vector3(10f, 0.5f, 20f), GameObject.Find("SkatingMMPlayer").transform.position);
		Assert.Equal("1,234", Text("TOP/OPPONENT/UI_opponent_score"));
		Assert.Contains(rival.Responses, r => r.Key == "transform");

		rival.Send("sendState", "state", (int)MultiplayerController.eMultiplayerState.quitgame);
		Engine.Run(1f);
		Assert.Equal(Language.Get("mm_peer_disconnected_eng"), Text("POPUP_SMALL/BODY_TEXT").Trim());
		Assert.Equal(SkatingScore.eMultiplayerQuitType.RemoteDisconnected, SkatingScore.MULTIPLAYER_DISCONNECT_TYPE);
	}

	[Fact]
	public void ALostConnectionInTheMatchRaisesTheDisconnectPopupAndTheResultsCompareTheScores()
	{
		Opponent rival = StartMatch();
		rival.Send("sendTransform", "payload", "0|1.5:10,0,20,0,90,0,10,0,20,0,90,0,idle,0.3,0,0,1,1,1,1,1,1,1234,170,50");

		Engine.Run(0.5f);
		Game.KillConnection();
		Engine.Run(1f);
		Assert.Equal(MultiplayerController.eMultiplayerState.quitgame, MultiplayerController.MultiplayerState);
		Assert.Equal(Language.Get("mm_connection_lost_text"), Text("POPUP_SMALL/TITLE_TEXT"));

		Program.Run("tap POPUP_SMALL/BTN_CLOSE");
		Engine.Run(3f);
		// The lite app offers its upgrade (a screen not in src) before the results; the test goes on to them.
		Assert.Equal(CONST.UPGRADE_LITE, Application.loadedLevelName);
		Assert.Equal(CONST.SESSION_RESULT, CONST.NEXT_LEVEL);
		Program.Load(CONST.NEXT_LEVEL);
		Engine.Run(1f);
		Assert.Equal(Language.Get("result_you_lost_text"), Text("MM_RESULT/RESULT_TEXT"));
	}

	[Fact]
	public void JoiningPrivatelyNeedsTheHostsNameThenJoinsTheHostsGameAndLoadsItsLevel()
	{
		OpenLobby("TOGGLE_JOIN");
		Program.Run("tap BTN_MODE_RIGHT");
		Program.Run("tap BTN_CONTINUE");
		Engine.Run(1f);
		Assert.Equal(Language.Get("popup_mm_private_missingname_text"), Text("POPUP_LARGE/BODY_TEXT").Trim());
		Assert.Equal("The Lobby", Game.LastJoinedRoom.Name);

		Program.Run("tap POPUP_LARGE/BTN_CLOSE");
		Program.Run("tap PRIVATE_MODE/BTN_NAME");
		Engine.Run(0.1f);
		Program.Run("text rival");
		Engine.Run(0.1f);
		Program.Run("tap BTN_CONFIRM");
		Assert.Equal("RIVAL", Text("PRIVATE_MODE/UINameText"));
		Program.Run("tap BTN_CONTINUE");
		Engine.Run(1f);
		// No game is open under that name: the stand-in refuses the join and the game waits.
		Assert.Equal("The Lobby", Game.LastJoinedRoom.Name);

		Opponent host = NewOpponent();
		host.Send("host_game", "private", true, "host_id", "RIVAL");
		host.SendUserInfo("RIVAL", 0);
		Engine.Run(20f);
		Program.Run("tap BTN_YES");
		Engine.Run(1f);
		Assert.Equal(host.Joined, Game.LastJoinedRoom);
		Assert.Equal(eNetworkMode.Client, CONST.SESSION_MODE);
		Assert.NotNull(host.Payload("userinfo"));

		string level = SkateboardGameDatabase.Instance.LevelDefinitions[0].LevelSceneName;
		host.Send("loadLevel", "payload", level);
		Engine.Run(3f);
		Assert.StartsWith(level, Application.loadedLevelName);
		Assert.Equal(60, CONST.MM_GAME_TIME);
	}
}
