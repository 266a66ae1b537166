/*
 * Plays the end of a session through the real scenes. The constructor wipes PlayerPrefs, registers
 * the scenes and boots. EndSession fills SkatingScore the way a finished session does, then loads
 * the results scene. ClosePopups clears the results screen's popup queue, taps on named objects
 * press buttons, and Engine.Run advances time so roll-ups and scene loads finish. Dispose puts
 * back the static app type, game mode and congrats target.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using RRPlugin.MiraTec;
using UnityEngine;
using Xunit;
using static View;

/// <summary>The results screen after a session, the congrats screen and the local leaderboard, run from the boot.</summary>
public class ResultsTests : IDisposable
{
	/// <summary>
	/// Read when the instance is built, so Dispose can undo a test that turns the app full through
	/// the upgrade purchase.
	/// </summary>
	readonly AppType m_appType = CONST.APP_TYPE;

	static ResultsTests()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "results-tests-" + Guid.NewGuid().ToString("N")));
	}

	public ResultsTests()
	{
		Engine.Reset();
		// Deleting every key means each test boots on a fresh default profile.
		PlayerPrefs.DeleteAll();
		Program.RegisterScenes();
		Program.Boot();
	}

	public void Dispose()
	{
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		CONST.APP_TYPE = m_appType;
		CONST.GAME_MODE = GameMode.UnDefine;
		// Cleared so that a target left behind does not send the next test's congrats screen
		// elsewhere.
		CongratsHandler.NEXT_SCENE = string.Empty;
	}

	/// <summary>Ends a session with these scores as SkatingEngine.exit_game does, then opens the results screen.</summary>
	static void EndSession(GameMode mode, long score, long combo, int partyLetters)
	{
		CONST.GAME_MODE = mode;
		// Cleared first so no field from an earlier session survives into this one.
		SkatingScore.ResetRecord();
		SkatingScore.TOTAL_SCORE.Data = score;
		SkatingScore.BEST_COMBO.Data = combo;
		SkatingScore.PARTY_LETTER_COUNT = partyLetters;
		// The career total is the profile's points plus this session's score, e.g. 5000 + 9000 =
		// 14000 for a second session.
		SkatingScore.CAREER_TOTAL.Data = Profile.CareerPTS + score;
		// EXP gain is the score times ExpGainPercentOther, rounded, plus MinExpGainCareer; at 10%
		// and 50, a score of 8000 gives 800 + 50 = 850.
		SkatingScore.EXP_GAIN.Data = Mathf.RoundToInt(score * SkateboardGameplayDatabase.Instance.ExpGainPercentOther) + SkateboardGameplayDatabase.Instance.MinExpGainCareer;
		Program.Load(CONST.SESSION_RESULT);
	}

	/// <summary>Closes the popups of the results screen's queue one by one, as the player does.</summary>
	static int ClosePopups()
	{
		int closed = 0;
		// Stops after 10 taps so a popup that never closes cannot loop forever; the count tells
		// the caller how many popups were queued.
		for (; closed < 10 && PopUpController.GetInstance().IsPopupActive(); closed++) Program.Run("tap BTN_CLOSE");
		return closed;
	}

	[Fact]
	public void ACareerSessionAddsItsEXPObjectiveAndPartyLettersToTheProfileAndRollsTheCareerTotal()
	{
		Profile.HasShownSessionInfo = true;
		// Unlocked but not yet collected, so the results screen's validation adds this objective's
		// ExpValue to the profile.
		Profile.UnlockObjective(Profile.CurrentLevelIndex, 0);
		int objectiveEXP = SkateboardGameDatabase.Instance.LevelDefinitions[Profile.CurrentLevelIndex].ObjectiveDefinitions[0].ExpValue;
		long exp = Profile.ProfileEXP, career = Profile.CareerPTS;
		int sessions = Profile.CurrentCompletedSessions;

		EndSession(GameMode.Career, 8000, 1200, 3);
		Assert.Equal(1, ClosePopups());
		// Lets the screen's counters roll to their final values before the texts are read.
		Engine.Run(3f);

		// 8000 x 10% + 50 for the session, the third party letter's career points, the objective.
		Assert.Equal("+850", Text("RECORD/EXP_GAIN_ROOT_PARTY/TEXT_GAIN"));
		Assert.Equal("500", Text("RECORD/EXP_GAIN_ROOT_PARTY/TEXT_PARTY"));
		Assert.Equal(exp + 850 + 500 + objectiveEXP, Profile.ProfileEXP);
		Assert.Equal(career + 8000, Profile.CareerPTS);
		// Formatted N0 in the current language's culture, so the digit grouping matches the
		// screen.
		Assert.Equal((career + 8000).ToString("N0", Language.GetCultureForCurrentLanguage()), Text("RECORD/TEXT_CAREER_TOTAL"));
		Assert.Equal(sessions + 1, Profile.CurrentCompletedSessions);
	}

	[Fact]
	public void LeavingTheResultsGoesThroughCongratsOnceWhenItIsDueAndStraightOnWhenNot()
	{
		// Makes the app full; ClosePopups then clears whatever popup the purchase queued.
		RRPlugin.RRIAP.SucceedPurchaseForTest(CONST.GetLiteToPaidId);
		ClosePopups();
		Profile.HasShownSessionInfo = true;
		EndSession(GameMode.Career, 1000, 100, 0);
		ClosePopups();
		Program.Run("tap BUTTONS/BTN_EXIT");
		Engine.Run(1f);
		// Before completion, exiting goes straight to the main menu.
		Assert.Equal(CONST.MAIN_MENU, Application.loadedLevelName);

		// Every objective and achievement done: the game is complete and congrats is due.
		for (int level = 0; level < SkateboardGameDatabase.Instance.LevelDefinitions.Count; level++)
			for (int i = 0; i < SkateboardGameDatabase.Instance.LevelDefinitions[level].ObjectiveDefinitions.Count; i++)
				Profile.UnlockObjective(level, i);
		foreach (SkateboardAchievement achievement in RRSingleton<SkateboardAchievementManager>.Instance.Achievements)
			RRSingleton<SkateboardAchievementManager>.Instance.UnlockAchievement(achievement);
		Profile.ValidateObjectives(true);
		Profile.ValidateAchievements(true);
		Assert.True(Profile.CanShownCongratsScreen);

		// With congrats now due, the same exit stops at the congrats scene first.
		EndSession(GameMode.Career, 1000, 100, 0);
		ClosePopups();
		Program.Run("tap BUTTONS/BTN_EXIT");
		Engine.Run(1f);
		Assert.Equal(CONST.CONGRATS, Application.loadedLevelName);
		Program.Run("tap BTN_CONTINUE");
		Engine.Run(1f);
		Assert.Equal(CONST.MAIN_MENU, Application.loadedLevelName);

		// Congrats has been shown, so Continue after this session leads straight to level
		// selection.
		EndSession(GameMode.Career, 1000, 100, 0);
		ClosePopups();
		Program.Run("tap BUTTONS/BTN_CONTINUE");
		Engine.Run(3f);
		Assert.Equal(CONST.LEVEL_SELECTION, Application.loadedLevelName);
	}

	[Fact]
	public void TwoCareerSessionsAreWrittenToTheLocalLeaderboardAndReadBackBestFirst()
	{
		Profile.HasShownSessionInfo = true;
		// This level's upload ID keys its local score table.
		string level = SkateboardGameDatabase.Instance.LevelDefinitions[Profile.CurrentLevelIndex].LeaderboardUploadID;

		EndSession(GameMode.Career, 5000, 900, 0);
		ClosePopups();
		// Continue leaves the first results screen before the second session loads.
		Program.Run("tap BUTTONS/BTN_CONTINUE");
		Engine.Run(3f);
		EndSession(GameMode.Career, 9000, 400, 0);
		ClosePopups();

		ArrayList scores = SkateboardLocalLeaderboard.GetLocalScore(level);
		// Best first: 9000 comes before 5000, whatever the order played.
		Assert.Equal(new long[] { 9000, 5000 }, scores.Cast<RecordTemplate>().Select(r => r.score));
		Assert.All(scores.Cast<RecordTemplate>(), r => Assert.Equal(Profile.ProfileName, r.name));
		// Combos are ranked on their own: 900 from the first session comes before 400.
		Assert.Equal(new long[] { 900, 400 }, SkateboardLocalLeaderboard.GetLocalCombo().Cast<RecordTemplate>().Select(r => r.score));
		// Career totals are 5000 after the first session and 5000 + 9000 = 14000 after the second,
		// listed highest first.
		Assert.Equal(new long[] { 14000, 5000 }, SkateboardLocalLeaderboard.GetLocalCareer().Cast<RecordTemplate>().Select(r => r.score));
	}
}
