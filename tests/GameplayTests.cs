/*
 * Drives whole play sessions through the program's command interface: each test resets the engine
 * and clears saved preferences, boots, opens level 0 in a mode, lets the 5 s intro pass, then
 * feeds keys and taps and steps the clock before checking game state, HUD texts, score events and
 * the saved profile. Play, PushAndOllie, Hud and Quit are the shared steps. Tests that change the
 * app type or game mode rely on Dispose to put them back, because both live in static CONST
 * fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Gameplay in a level scene: the boot, then the level opened as the level selection opens it, the
/// intro, and the player's keys through the game's keyboard driver (W pushes, the down arrow ollies,
/// the right arrow kicks).
/// </summary>
public class GameplayTests : IDisposable
{
	/// <summary>
	/// Read when the test instance is built, before the test changes CONST.APP_TYPE, so Dispose can
	/// put that value back.
	/// </summary>
	readonly AppType m_appType = CONST.APP_TYPE;

	static GameplayTests()
	{
		// A new folder under the temp path keeps this class's saved preferences apart from other
		// runs and from the other test classes.
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "gameplay-tests-" + Guid.NewGuid().ToString("N")));
	}

	/// <summary>Each test is a first run: no profile is saved yet, so nothing is picked up or unlocked.</summary>
	public GameplayTests()
	{
		Engine.Reset();
		PlayerPrefs.DeleteAll();
	}

	public void Dispose()
	{
		Engine.Reset();
		CONST.APP_TYPE = m_appType;
		// Play opens a mode and some tests set the app type; both are statics, so they are reset
		// here for the next test.
		CONST.GAME_MODE = GameMode.UnDefine;
	}

	/// <summary>Boots, opens the first level in the mode as the level selection does and runs the intro (3 s and its fade).</summary>
	static SkatingEngine Play(GameMode mode)
	{
		Program.RegisterScenes();
		Program.Boot();
		// The command names the mode by its enum name and opens level index 0.
		Program.Run("level " + mode + " 0");
		Engine.Run(5f);
		return GameController.INSTANCE.engine;
	}

	/// <summary>Pushes off for a second and ollies.</summary>
	static void PushAndOllie()
	{
		Program.Run("key W 1");
		Program.Run("key DownArrow 0.2");
	}

	static string Hud(string path)
	{
		return SkatingGUIHandler.INSTANCE.HUD_GO.transform.FindChild(path).GetComponent<SpriteText>().Text;
	}

	[Fact]
	public void CareerSessionStartsAfterTheIntroAndPausesByTapAndByKey()
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		// Console output is captured during the boot so that the log lines written at session
		// start can be checked, and it is restored in finally even if Play throws.
		Console.SetOut(log);
		try
		{
			Play(GameMode.Career);
		}
		finally
		{
			Console.SetOut(console);
		}
		// The start logs the rider's shoe and outfit by their own names.
		Assert.Contains("ShoeSelect ShoeName=SHOE_DEFAULT", log.ToString());
		Assert.Contains("OutfitSelect OutfitName=ZOEY_A", log.ToString());
		Assert.Equal(GameState.PLAYING, CONST.GAME_STATE);
		Assert.Equal("0", Hud("TOP/SCORE/UI_score"));
		string time = Hud("TOP/UI_timer");
		Engine.Run(2f);
		// The texts are compared character by character, so a lower clock with the same layout
		// sorts first.
		Assert.True(string.CompareOrdinal(Hud("TOP/UI_timer"), time) < 0, "the career clock runs down");

		Program.Run("tap TOP/UI_timer_hud");
		// Half a second lets the pause take hold before the state is read; the clock text then
		// stays the same over the next 2 s.
		Engine.Run(0.5f);
		Assert.Equal(GameState.PAUSED, CONST.GAME_STATE);
		time = Hud("TOP/UI_timer");
		Engine.Run(2f);
		Assert.Equal(time, Hud("TOP/UI_timer"));
		Program.Run("tap BTN_RESUME");
		Assert.Equal(GameState.PLAYING, CONST.GAME_STATE);
		Assert.Null(GameObject.Find("BTN_RESUME"));

		Program.Run("key W 1");
		Program.Run("key Escape");
		Engine.Run(0.5f);
		Assert.Equal(GameState.PAUSED, CONST.GAME_STATE);
		Assert.NotNull(GameObject.Find("BTN_RESUME"));
		// Backspace resumes at once: no clock step comes before the check.
		Program.Run("key Backspace");
		Assert.Equal(GameState.PLAYING, CONST.GAME_STATE);
	}

	[Fact]
	public void TricksScoreTheirPointsAndASecondTrickInTheAirDoublesTheCombo()
	{
		Play(GameMode.FreeSkate);
		List<KeyValuePair<string, long>> started = new List<KeyValuePair<string, long>>();
		List<long> banked = new List<long>();
		// Each started trick is recorded as its trimmed localized name and its points.
		Action<SkatingScoreHandler.SkatingTrick> onStart = t => started.Add(new KeyValuePair<string, long>(t.LocalizedText.Trim(), t.GetPoints()));
		Action<long> onBank = b => banked.Add(b);
		// Both events are static, so the handlers are removed in finally even when an assertion
		// inside fails.
		SkatingScoreHandler.OnTrickStart += onStart;
		SkatingScoreHandler.OnComboBank += onBank;
		try
		{
			PushAndOllie();
			Program.Run("key RightArrow");
			Engine.Run(0.5f);
			Assert.Equal("Kickflip", Hud("TOP/TRICKS/UI_trickname_new").Trim());
			Engine.Run(3f);
		}
		finally
		{
			SkatingScoreHandler.OnTrickStart -= onStart;
			SkatingScoreHandler.OnComboBank -= onBank;
		}
		Assert.Equal(new[] { "Ollie", "Kickflip" }, started.Select(t => t.Key));
		Assert.True(started.All(t => t.Value > 0));
		// The single banked value is the sum of both tricks doubled: an ollie of 100 and a
		// kickflip of 500 would bank (100 + 500) × 2 = 1,200.
		Assert.Equal(new[] { (started[0].Value + started[1].Value) * 2 }, banked);
		Assert.Equal(banked[0], SkatingScoreHandler.INSTANCE.TotalScore);
		// The HUD shows the total grouped by the current language's culture, as N0 formats it.
		Assert.Equal(banked[0].ToString("N0", Language.GetCultureForCurrentLanguage()), Hud("TOP/SCORE/UI_score"));
	}

	[Fact]
	public void ABankedComboIsNotBankedAgainWhenALaterDelayedTrickIsDropped()
	{
		Play(GameMode.FreeSkate);
		PushAndOllie();
		Program.Run("key RightArrow");
		// Three seconds let the first combo land and bank before the delayed trick is started.
		Engine.Run(3f);
		long total = SkatingScoreHandler.INSTANCE.TotalScore;
		Assert.True(total > 0);

		// The kickflip's delay ends with the skater no longer in it, so it gives nothing.
		SkatingScoreHandler.INSTANCE.compute_base_score("trick3");
		Engine.Run(2f);
		Assert.Equal(total, SkatingScoreHandler.INSTANCE.TotalScore);
	}

	[Fact]
	public void AnOllieWithTheLeftKeyIsTheBacksideShoveIt()
	{
		Play(GameMode.FreeSkate);
		Program.Run("key W 1");
		Input.PressKey(KeyCode.DownArrow, 12);
		Input.PressKey(KeyCode.A, 16);
		Engine.Run(0.7f);
		// The down arrow held together with A gives trick4L in MyStat instead of a plain ollie.
		Assert.Equal("trick4L", GameController.INSTANCE.engine.MyStat);
	}

	[Fact]
	public void AFullMessageQueueDropsItsLowestPriorityMessage()
	{
		Play(GameMode.Career);
		SkateboardScoringMessageManager messages = SkatingScoreHandler.INSTANCE.MessageManager;
		// The queue is cleared first, so only the eight messages queued here compete: one
		// achievement, one objective and six pickups.
		messages.ClearAllMessages();
		messages.QueueMessage(new SkateboardScoringMessage("ACHIEVEMENT", SkateboardScoringMessage.eMessageType.achievement, 0, SkateboardScoringMessage.eMessageEffect.none));
		messages.QueueMessage(new SkateboardScoringMessage("OBJECTIVE", SkateboardScoringMessage.eMessageType.objective, 0, SkateboardScoringMessage.eMessageEffect.none));
		for (int i = 0; i < 6; i++)
			messages.QueueMessage(new SkateboardScoringMessage("PICKUP" + i, SkateboardScoringMessage.eMessageType.pickup, 0, SkateboardScoringMessage.eMessageEffect.none));
		HashSet<string> shown = new HashSet<string>();
		// Sixty half-second runs sample 30 s of screen texts and keep what follows "LARGE_MESSAGE:
		// ", so a message shown only briefly is still caught.
		for (int i = 0; i < 60; i++)
		{
			Engine.Run(0.5f);
			shown.UnionWith(Program.Texts().Where(t => t.Contains("LARGE_MESSAGE: ")).Select(t => t.Substring(t.IndexOf(": ") + 2)));
		}
		Assert.Contains("OBJECTIVE", shown);
	}

	[Fact]
	public void AKickflipStillTurningWhenTheBoardLandsBailsAndTheComboIsLost()
	{
		Play(GameMode.FreeSkate);
		PushAndOllie();
		Engine.Run(0.3f);
		// The kickflip starts 0.3 s after the ollie, late enough that the board is still turning
		// when it lands, as the bail checks below show.
		Program.Run("key RightArrow");
		Assert.True(SkatingScoreHandler.INSTANCE.CurrentComboTotal > 0);
		Engine.Run(2f);
		// The bail sets TRICK_BAILED to 1 and empties the combo, and nothing reaches the total.
		Assert.Equal(1, SkatingScore.TRICK_BAILED);
		Assert.Equal(0, SkatingScoreHandler.INSTANCE.CurrentComboTotal);
		Assert.Equal(0, SkatingScoreHandler.INSTANCE.TotalScore);
		Assert.Contains(Program.Texts(), t => t.EndsWith("LARGE_MESSAGE: " + Language.Get("ingame_msg_PointsLost")));
	}

	[Fact]
	public void RidingThroughAPickupAndAPartyLetterRecordsThemOnTheProfileAndTheHud()
	{
		Play(GameMode.Career);
		SkateboardPlayerProfile profile = SkateboardPlayerProfileManager.Instance.GetCurrentProfile();
		SkateboardLevelDefinition level = SkateboardGameDatabase.Instance.LevelDefinitions[0];
		int truck = level.PickupDefinitions.FindIndex(p => p.PickupType == ePickupType.TRUCK);
		// The truck pickup's UnlockID names a truck definition, and that definition's index is
		// what the profile reports as unlocked.
		int fkd = SkateboardGameDatabase.Instance.TruckDefinitions.FindIndex(t => t.Name == level.PickupDefinitions[truck].UnlockID);
		Assert.False(profile.GetPickupProgress(0, truck).isPickedUp);

		// The first party letter lies 20 ahead of the start, the truck pickup 40 ahead.
		Program.Run("key W 2");
		Engine.Run(0.5f);
		// Holding W for 2 s and then half a second more carries the skater through both the letter
		// and the truck.
		Assert.True(profile.GetPickupProgress(0, truck).isPickedUp);
		Assert.Equal(1, profile.TotalItemsPickedUpForLevel(0));
		Assert.True(profile.IsTruckUnlocked(fkd));
		Assert.Equal(1, SkatingScore.PARTY_LETTER_COUNT);
		// Exactly one HUD toggle shows state 1: the party letter just taken.
		Assert.Single(SkatingGUIHandler.INSTANCE.HUD_GO.GetComponentsInChildren<UIStateToggleBtn>(), b => b.StateNum == 1);
	}

	[Fact]
	public void WhenTheCareerTimeRunsOutTheNoBailObjectiveIsRecordedAndTheLiteAppLeavesForTheUpgrade()
	{
		Play(GameMode.Career);
		PushAndOllie();
		Engine.Run(3f);
		long score = SkatingScoreHandler.INSTANCE.TotalScore;
		Assert.True(score > 0);
		SkateboardPlayerProfile profile = SkateboardPlayerProfileManager.Instance.GetCurrentProfile();
		// The no-bail objective is the one whose prefab has a SkateboardObjectiveNoBail component.
		int noBail = SkateboardGameDatabase.Instance.LevelDefinitions[0].ObjectiveDefinitions.FindIndex(d => d.Prefab.GetComponent<SkateboardObjectiveNoBail>() != null);
		Assert.False(profile.IsObjectiveUnlocked(0, noBail));

		// Running past the whole career time plus 5 s ends the session.
		Engine.Run(CONST.GAME_TIME + 5f);
		// In the lite app the session leaves for the upgrade screen, with the results scene stored
		// as the next level.
		Assert.Equal(CONST.UPGRADE_LITE, Application.loadedLevelName);
		Assert.Equal(CONST.SESSION_RESULT, CONST.NEXT_LEVEL);
		Assert.True(profile.IsObjectiveUnlocked(0, noBail));
		Assert.Equal(score, SkatingScore.TOTAL_SCORE.Data);
		// Career experience is the score times ExpGainPercentOther, rounded, plus
		// MinExpGainCareer.
		Assert.Equal(Mathf.RoundToInt(score * SkateboardGameplayDatabase.Instance.ExpGainPercentOther) + SkateboardGameplayDatabase.Instance.MinExpGainCareer, SkatingScore.EXP_GAIN.Data);
	}

	/// <summary>Pauses with the timer button and takes the pause menu's quit button.</summary>
	static void Quit()
	{
		Program.Run("tap TOP/UI_timer_hud");
		Engine.Run(0.5f);
		Program.Run("tap BTN_QUIT");
	}

	[Fact]
	public void QuittingTheFullAppGoesToTheResultsWithTheExpOfTheMode()
	{
		Play(GameMode.Career);
		// The app type is set after Play, so the boot ran as the default type and only the quit
		// takes the full-app path; Dispose restores it.
		CONST.APP_TYPE = AppType.full;
		Quit();
		Assert.Equal(CONST.SESSION_RESULT, Application.loadedLevelName);
		// The career half scored nothing, so only the career minimum is gained.
		Assert.Equal(SkateboardGameplayDatabase.Instance.MinExpGainCareer, SkatingScore.EXP_GAIN.Data);

		// The reset between the two halves lets the free-skate session boot on an empty engine.
		Engine.Reset();
		Play(GameMode.FreeSkate);
		CONST.APP_TYPE = AppType.full;
		PushAndOllie();
		Engine.Run(3f);
		long score = SkatingScoreHandler.INSTANCE.TotalScore;
		Quit();
		Assert.Equal(CONST.SESSION_RESULT, Application.loadedLevelName);
		// Free skate uses its own percentage and minimum in the same rounded formula.
		Assert.Equal(Mathf.RoundToInt(score * SkateboardGameplayDatabase.Instance.ExpGainPercentFreeskate) + SkateboardGameplayDatabase.Instance.MinExpGainFreeSkate, SkatingScore.EXP_GAIN.Data);
	}
}
