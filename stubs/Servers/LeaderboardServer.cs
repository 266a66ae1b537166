// Stand-in for the game's leaderboard web server: keeps the scores posted to it in this process and answers the engine stand-in's WWW.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// A request carries in its "data" parameter the fields SCORE builds, joined by '#':
/// uuid, device, name, track, score, combo, career, board (score/career/combo), type (getdata/postdata),
/// phone, token, date, rider. A post enters its score, combo and career in the track, combo and career
/// boards (best score per player); every request is answered with the asked board, best first, and the
/// asking player's rank in it ("0" when not on it): {"rank":"1","payload":[{"name","score","date","char_name"}]}.
/// </summary>
public class LeaderboardServer
{
	class Entry
	{
		public string player;
		public string name;
		public long score;
		public string date;
		public string char_name;
	}

	readonly Dictionary<string, List<Entry>> m_boards = new Dictionary<string, List<Entry>>();

	/// <summary>An empty board answers the addresses that start with aPrefix.</summary>
	public static void Register(string aPrefix)
	{
		WWW.Servers[aPrefix] = new LeaderboardServer().Answer;
	}

	string Answer(string aUrl, byte[] aPostBody)
	{
		string[] f = Query(aUrl, "data").Split('#');
		string player = f[0] + "#" + f[2];
		string track = "track " + f[3];

		if (f[8] == "postdata")
		{
			Post(track, player, f[2], long.Parse(f[4]), f[11], f[12]);
			Post("combo", player, f[2], long.Parse(f[5]), f[11], f[12]);
			Post("career", player, f[2], long.Parse(f[6]), f[11], f[12]);
		}

		List<Entry> board = Board(f[7] == "score" ? track : f[7]);
		int rank = board.FindIndex(e => e.player == player) + 1;
		return JsonSerializer.Serialize(new
		{
			rank = rank.ToString(),
			payload = board.Select(e => new { e.name, score = e.score.ToString(), e.date, e.char_name }),
		});
	}

	void Post(string aBoard, string aPlayer, string aName, long aScore, string aDate, string aCharName)
	{
		List<Entry> board = Board(aBoard);
		Entry entry = board.Find(e => e.player == aPlayer);
		if (entry == null)
		{
			entry = new Entry { player = aPlayer, score = long.MinValue };
			board.Add(entry);
		}
		if (aScore > entry.score)
		{
			entry.name = aName;
			entry.score = aScore;
			entry.date = aDate;
			entry.char_name = aCharName;
		}
		// A stable sort: of equal scores, the one posted first stays ahead.
		m_boards[aBoard] = board.OrderByDescending(e => e.score).ToList();
	}

	List<Entry> Board(string aName)
	{
		List<Entry> board;
		if (!m_boards.TryGetValue(aName, out board))
		{
			board = new List<Entry>();
			m_boards[aName] = board;
		}
		return board;
	}

	static string Query(string aUrl, string aKey)
	{
		string query = aUrl.Substring(aUrl.IndexOf('?') + 1);
		foreach (string pair in query.Split('&'))
		{
			if (pair.StartsWith(aKey + "="))
			{
				return Uri.UnescapeDataString(pair.Substring(aKey.Length + 1));
			}
		}
		return string.Empty;
	}
}
