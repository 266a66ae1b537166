using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static View;

/// <summary>The leaderboards and achievements screens, opened through the host after the boot.</summary>
public class BoardsTests : IDisposable
{
	/// <summary>
	/// Read when each test's instance is built, before the test can switch to lite, so Dispose can
	/// put the app type back.
	/// </summary>
	readonly AppType m_appType = CONST.APP_TYPE;

	static BoardsTests()
	{
		// Runs once, before the first instance; the GUID gives each run of this class its own
		// directory name under the temp folder.
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "boards-tests-" + Guid.NewGuid().ToString("N")));
	}

	public BoardsTests()
	{
		// Every test starts from a reset engine, then registered scenes, then a finished boot, in
		// that order.
		Engine.Reset();
		Program.RegisterScenes();
		Program.Boot();
	}

	public void Dispose()
	{
		Engine.Reset();
		// The local and achievement tests switch to lite and the online test goes offline, so both
		// are restored here.
		CONST.APP_TYPE = m_appType;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	[Fact]
	public void LocalTabListsTheSavedScoresOfEachPageBestFirst()
	{
		// Local scores are saved under the current level's upload ID, the same key the screen's
		// first page reads.
		string track = SkateboardGameDatabase.Instance.LevelDefinitions[Profile.CurrentLevelIndex].LeaderboardUploadID;
		SkateboardLocalLeaderboard.SaveLocalScore("ANNA", track, 12000, "RIDER A");
		SkateboardLocalLeaderboard.SaveLocalScore("BEN", track, 45000, "RIDER B");
		SkateboardLocalLeaderboard.SaveLocalCareerScore("ANNA", 57000);
		SkateboardLocalLeaderboard.SaveLocalCombo("ANNA", 800, "RIDER A");
		SkateboardLocalLeaderboard.SaveLocalCombo("BEN", 3000, "RIDER B");
		// Set after the saves and before the screen loads, so the screen pages as the lite app
		// does.
		CONST.APP_TYPE = AppType.lite;

		Program.Load("leader_board");
		Program.Run("tap BUTTONS/TOGGLE_LOCAL");
		Assert.Equal("LOCAL", Text("LB_INFO/TYPE_TITLE_TEXT"));
		// BEN was saved second but comes first because his 45000 beats 12000; scores show with
		// thousands separators.
		Assert.Equal(new[] { "BEN", "45,000", "RIDER B" }, new[] { Text("TOP_LIST/1/2_NAME"), Text("TOP_LIST/1/3_HIGH_SCORE_SHIFT"), Text("TOP_LIST/1/5_CHAR_NAME") });
		Assert.Equal(new[] { "ANNA", "12,000" }, new[] { Text("TOP_LIST/2/2_NAME"), Text("TOP_LIST/2/3_HIGH_SCORE_SHIFT") });
		// Only two scores were saved for the track, so the third row has no name text.
		Assert.Null(Text("TOP_LIST/3/2_NAME"));

		// Lite pages from the lite track straight to best combo, then wraps to career, which shows the
		// plain score column and no rider.
		Program.Run("tap BUTTONS/BTN_RIGHT_ARROW");
		Assert.Equal(Language.Get(EN_LANG.BEST_COMBO_TEXT), Text("LB_INFO/TEXT_LEVEL_TITLE"));
		Assert.Equal(new[] { "BEN", "3,000", "ANNA", "800" }, new[] { Text("TOP_LIST/1/2_NAME"), Text("TOP_LIST/1/3_HIGH_SCORE_SHIFT"), Text("TOP_LIST/2/2_NAME"), Text("TOP_LIST/2/3_HIGH_SCORE_SHIFT") });
		Program.Run("tap BUTTONS/BTN_RIGHT_ARROW");
		// Career uses the plain score column, so the shifted column and the rider text are both
		// null.
		Assert.Equal(new[] { "ANNA", "57,000", null, null }, new[] { Text("TOP_LIST/1/2_NAME"), Text("TOP_LIST/1/3_HIGH_SCORE"), Text("TOP_LIST/1/3_HIGH_SCORE_SHIFT"), Text("TOP_LIST/1/5_CHAR_NAME") });
	}

	[Fact]
	public void OnlineTabFillsFromTheServerAnswerAndTakesItsErrorPathsOnAFailedRequestAndOffline()
	{
		string track = SkateboardGameDatabase.Instance.LevelDefinitions[Profile.CurrentLevelIndex].LeaderboardUploadID;
		ServerManager.INSTANCE.UpdateLeaderBoard(SCORE.FormattedPostDataForTrack(Profile.ProfileName, track, 33000, 2500, 33000, "RIDER C"), r => { }, KEYS.SCORE_URL_LIVE, "YOUR_API_KEY", "YOUR_HMAC_KEY");
		Engine.Run(0.1f);

		Program.Load("leader_board");
		Engine.Run(0.1f);
		Assert.Equal("ONLINE", Text("LB_INFO/TYPE_TITLE_TEXT"));
		Assert.Equal(new[] { Profile.ProfileName, "33,000", "RIDER C" }, new[] { Text("TOP_LIST/1/2_NAME"), Text("TOP_LIST/1/3_HIGH_SCORE_SHIFT"), Text("TOP_LIST/1/5_CHAR_NAME") });
		// The player's is the only score posted, so the rank is 1.
		Assert.Equal("1", Text("LB_INFO/TEXT_RANK"));

		// The server cannot be reached: the reply carries an error, the list stays hidden and the rank at 0.
		WWW.Servers.Remove(KEYS.SCORE_URL_LIVE);
		// The console is swapped for a writer so the logged error can be checked, and put back in
		// finally even if the tap throws.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			Program.Run("tap BUTTONS/BTN_LEFT_ARROW");
			Engine.Run(0.1f);
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Contains("ERROR:\n------------------\nCannot resolve destination host", log.ToString());
		// Reached through Transform.Find, which finds a child whether it is active or not, since
		// the list is expected to be inactive.
		Assert.False(GameObject.Find("SCORES").transform.Find("TOP_LIST").gameObject.activeSelf);
		Assert.Equal("0", Text("LB_INFO/TEXT_RANK"));

		// Offline, no request is sent: a popup says so.
		Application.internetReachability = NetworkReachability.NotReachable;
		// With reachability set to none, paging asks the server again and gets the offline popup
		// instead.
		Program.Run("tap BUTTONS/BTN_RIGHT_ARROW");
		Assert.Contains(Program.Texts(), t => t.EndsWith(Language.Get("popup_offline_error_text")));
	}

	[Fact]
	public void AchievementPageMarksTheUnlockedAchievementAndGraysTheFullOnlyOnesInLite()
	{
		SkateboardAchievementManager manager = SkateboardAchievementManager.Instance;
		// Unlocked before the page loads, so the page builds its rows with it already marked.
		manager.UnlockAchievement(manager.GetAchievement("Special_Trick"));
		CONST.APP_TYPE = AppType.lite;

		Program.Load("achievements");
		// The first page shows rows 1 to 4, matched in order to the first four achievements.
		GameObject[] rows = Enumerable.Range(1, 4).Select(i => GameObject.Find("ACHIEVEMENTS/" + i)).ToArray();
		// If the unlocked achievement is not on the first page, this index is past every row and
		// every row is expected to be OFF.
		int row = manager.Achievements.IndexOf(manager.GetAchievement("Special_Trick"));
		for (int i = 0; i < rows.Length; i++)
		{
			SkateboardAchievement a = manager.Achievements[i];
			Assert.Equal(a.LocalizedDescription, rows[i].transform.Find("DESC").GetComponent<SpriteText>().Text);
			Assert.Equal(i == row ? "ON" : "OFF", rows[i].GetComponent<UIStateToggleBtn>().StateName);
			// IsAvailable(true) asks about the lite app; an achievement it rules out is drawn
			// gray.
			Assert.Equal(a.IsAvailable(true) ? Color.white : Color.gray, rows[i].GetComponent<Renderer>().material.color);
		}
		// Makes sure the lite graying is really exercised: at least one of the four rows is gray.
		Assert.Contains(rows, r => r.GetComponent<Renderer>().material.color == Color.gray);

		// The second page holds the rest; the rows past the last achievement are hidden.
		Program.Run("tap BUTTONS/RIGHT_ARROW_BTN");
		// The second page reuses the same four rows; with seven achievements, for example, three
		// rows stay active and one is hidden.
		Assert.Equal(manager.Achievements.Count - rows.Length, rows.Count(r => r.activeSelf));
	}
}
