/*
 * Opens the extras menu, the trick list overlay and the tutorial after a boot and works them with
 * tap, key, touch and level commands, checking texts, shown pages, events and profile values. Each
 * test runs on a fresh instance that resets the engine, registers scenes and boots; Dispose resets
 * again. Two helpers read the screen: Shown checks that a sprite text is not hidden, and Printed
 * runs commands with the console captured so opened URLs and exceptions in the log can be checked.
 * The tutorial test walks every task in order, so each step depends on the popups and timers left
 * by the one before.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using static View;

/// <summary>The extras menu, the trick list overlay and the tutorial, opened from the boot as a player reaches them.</summary>
public class ExtrasTests : IDisposable
{
	static ExtrasTests()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "extras-tests-" + Guid.NewGuid().ToString("N")));
	}

	public ExtrasTests()
	{
		Engine.Reset();
		Program.RegisterScenes();
		Program.Boot();
	}

	public void Dispose()
	{
		Engine.Reset();
	}

	/// <summary>
	/// A path that finds no object makes this throw rather than count as hidden.
	/// </summary>
	static bool Shown(string path)
	{
		return !GameObject.Find(path).GetComponent<SpriteText>().IsHidden();
	}

	/// <summary>Runs the commands with the console captured, and gives what they printed.</summary>
	static string Printed(params string[] commands)
	{
		// Output from all the commands is gathered into one string; the console is put back in
		// finally even if a command throws.
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try
		{
			foreach (string command in commands) Program.Run(command);
		}
		finally
		{
			Console.SetOut(console);
		}
		return log.ToString();
	}

	[Fact]
	public void APartnerLogoConfirmedOpensItsUrlARefusedOneNoneAndAPhotoOpensFullScreen()
	{
		Program.Load(CONST.EXTRAS_MENU);
		Program.Run("tap BUTTONS/PARTNERS_BTN");
		Assert.Equal(Language.Get("extras_partners_title"), Text("BG_LAYER/TITLE_TEXT"));
		// FKD is tapped and then cancelled, OSIRIS tapped and then confirmed, so only the second
		// URL may appear in the log.
		string log = Printed("tap PARTNERS/LOGO_FKD", "tap BUTTONS/BTN_SMALL_CANCEL", "tap PARTNERS/LOGO_OSIRIS", "tap BUTTONS/BTN_SMALL_CONFIRM");
		Assert.DoesNotContain("[open url] http://links.example/sp3/gp/partners_fkd", log);
		Assert.Contains("[open url] http://links.example/sp3/gp/partners_os", log);
		// Both answers close the confirm popup.
		Assert.False(PopUpController.GetInstance().IsPopupActive());

		Program.Run("tap BUTTONS/PHOTO_BTN");
		Program.Run("tap PHOTOS/PHOTO_3");
		// Tapping a photo shows its full-screen button; tapping that button hides it again.
		Assert.False(GameObject.Find("PHOTOS/PHOTO_3_OPEN").GetComponent<UIButton>().IsHidden());
		Program.Run("tap PHOTOS/PHOTO_3_OPEN");
		Assert.True(GameObject.Find("PHOTOS/PHOTO_3_OPEN").GetComponent<UIButton>().IsHidden());
		Program.Run("tap BUTTONS/BTN_BACK");
		// One second gives the back button's scene change time to finish.
		Engine.Run(1f);
		Assert.Equal(CONST.MAIN_MENU, Application.loadedLevelName);
	}

	[Fact]
	public void TrickListPagesFollowTheInputModeAndTurnByArrowSwipeAndPanel()
	{
		// The handlers go on static events, so they are removed in finally to keep them from
		// counting in other tests.
		int opened = 0, done = 0;
		TrickListHandler.TrickListEventHandler onOpen = () => opened++, onDone = () => done++;
		TrickListHandler.onTrickListOpen += onOpen;
		TrickListHandler.onTrickListDone += onDone;
		try
		{
			Program.Load(CONST.OPTION_MENU);
			// The open event is only counted after a frame has passed.
			GameObject list = CONST.ShowTrickList();
			Engine.Frame();
			Assert.Equal(1, opened);
			Assert.True(list.transform.Find("OVERLAY_SHADE").gameObject.activeSelf);
			Assert.NotNull(GameObject.Find("TRICK_LIST_PAGE_1_1280(Clone)"));
			Assert.True(Shown("PAGES/1") && !Shown("PAGES/2") && !Shown("PAGES/1_GAMEPAD"));

			// Going back from the first page wraps to the last, 5/5, which is the controls page.
			Program.Run("tap BTN_PREV_ARROW");
			Assert.Equal("5/5", GameObject.Find("PAGE_TEXT").GetComponent<SpriteText>().Text);
			Assert.Equal(Language.Get("tutorial_controls_title"), GameObject.Find("TITLE_TEXT").GetComponent<SpriteText>().Text);
			// Tapping the panel turns forward, wrapping from 5/5 to 1/5.
			Program.Run("tap TRICKLIST_PANEL");
			Assert.Equal("1/5", GameObject.Find("PAGE_TEXT").GetComponent<SpriteText>().Text);
			// A touch that ends after moving 40 units to the left counts as a swipe to the next
			// page; the first page's instance is then destroyed, so only the current page stays
			// loaded.
			Input.SetTouches(new Touch { phase = TouchPhase.Ended, position = new Vector2(100f, 100f), deltaPosition = new Vector2(-40f, 0f) });
			Engine.Frame();
			Assert.Equal("2/5", GameObject.Find("PAGE_TEXT").GetComponent<SpriteText>().Text);
			Assert.Null(GameObject.Find("TRICK_LIST_PAGE_1_1280(Clone)"));
			Assert.True(Shown("PAGES/2") && !Shown("PAGES/1"));

			// A key of a controller (the keyboard) pressed: the next page is the controller's.
			Program.Run("key S");
			// One key press is enough to switch the input mode to gamepad.
			Assert.Equal(eUIInputMode.GAMEPAD, CONST.GetInputMode());
			Program.Run("tap BTN_NEXT_ARROW");
			// With the gamepad mode, page 3 loads its gamepad variant and the touch one stays
			// hidden.
			Assert.NotNull(GameObject.Find("TRICK_LIST_PAGE_3_GAMEPAD_1280(Clone)"));
			Assert.True(Shown("PAGES/3_GAMEPAD") && !Shown("PAGES/3") && !Shown("PAGES/2"));

			// Closing fires the done event once and removes both the overlay and its current page.
			Program.Run("tap BTN_CLOSE");
			Assert.Equal(1, done);
			Assert.Null(GameObject.Find("TRICK_LIST_1280(Clone)"));
			Assert.Null(GameObject.Find("TRICK_LIST_PAGE_3_GAMEPAD_1280(Clone)"));
		}
		finally
		{
			TrickListHandler.onTrickListOpen -= onOpen;
			TrickListHandler.onTrickListDone -= onDone;
		}
	}

	[Fact]
	public void TutorialTasksSucceedOrFailWithRetryOrSkipAndTheEndAddsTheExpAndLeaves()
	{
		SkateboardPlayerProfile profile = SkateboardPlayerProfileManager.Instance.GetCurrentProfile();
		// Set before the tutorial starts; the end of the test expects the completion to add 400
		// experience.
		profile.IAPDoubleEXP = true;
		long exp = profile.ProfileEXP;
		Program.Load(CONST.OPTION_MENU);
		// The tutorial starts from the option menu, which is where the last step returns.
		Program.Run("level Tutorial");
		// The first step turns the intro to its second page, then continues into the first task's
		// tip.
		Program.Run("tap BUTTONS/BTN_NEXT_ARROW");
		Assert.StartsWith("2/", Text("TUTORIAL_1280(Clone)/PAGE_TEXT"));
		Program.Run("tap BUTTONS/BTN_CONTINUE");
		Engine.Run(2f);
		Assert.Equal(Language.Get("tutorial_task1_tip_title"), Text("POPUP_LARGE/TITLE_TEXT"));

		// Task 1 succeeds: the rider rides into the glowing area.
		Program.Run("tap POPUP_LARGE/BTN_CLOSE");
		Program.Run("key W 2");
		Engine.Run(4f);
		Assert.Equal(Language.Get("popup_sucessful_title"), Text("POPUP_LARGE/TITLE_TEXT"));
		Assert.True(profile.TutorialTask1Complete);

		// Task 2 fails when its time runs out, is retried, and succeeds with a kickflip.
		Program.Run("tap BUTTONS/BTN_CONTINUE");
		Engine.Run(3f);
		Assert.Equal(Language.Get("tutorial_task2_tip_title"), Text("POPUP_LARGE/TITLE_TEXT"));
		Program.Run("tap POPUP_LARGE/BTN_CLOSE");
		// The task is left idle for 21 seconds, past its time limit, so the failure message shows;
		// the failed popup follows 3 seconds later.
		Engine.Run(21f);
		Assert.Equal(Language.Get("tutorial_ingame_msg_taskfailed"), Text("CENTER/BACKSPLASH_PIVOT/LARGE_MESSAGE"));
		Engine.Run(3f);
		Assert.Equal(Language.Get("popup_failed_title"), Text("POPUP_LARGE/TITLE_TEXT"));
		Program.Run("tap BUTTONS/BTN_RETRY");
		Engine.Run(3f);
		Assert.Equal(Language.Get("tutorial_task2_tip_title"), Text("POPUP_LARGE/TITLE_TEXT"));
		Program.Run("tap POPUP_LARGE/BTN_CLOSE");
		Assert.False(profile.TutorialTask2Complete);

		// The tutorial's own pause (no pause menu) is left to the tutorial by cancel, start and back.
		SkatingGUIHandler.INSTANCE.OnPauseGameTutorial();
		string log = Printed("key Backspace", "key Escape");
		Assert.DoesNotContain("[exception]", log);
		Assert.Equal(GameState.PAUSED, CONST.GAME_STATE);
		SkatingGUIHandler.INSTANCE.OnResumeGameTutorial();

		// W, then the down arrow, then the right arrow make the kickflip that completes task 2.
		Program.Run("key W 1");
		Program.Run("key DownArrow 0.2");
		Program.Run("key RightArrow");
		Engine.Run(5f);
		Assert.True(profile.TutorialTask2Complete);
		Assert.Equal(Language.Get("popup_sucessful_title"), Text("POPUP_LARGE/TITLE_TEXT"));

		// Tasks 3 to 7 run out of time and are skipped (on the large or the extra-large popup); the
		// last one ends the tutorial.
		Program.Run("tap BUTTONS/BTN_CONTINUE");
		// One entry for each of tasks 3 to 7: the time each is left to run out. Each pass waits 3
		// s for the tip, closes it on either popup size, waits the time plus 4 s, and skips on
		// either popup.
		foreach (int seconds in new[] { 20, 25, 30, 45, 45 })
		{
			Engine.Run(3f);
			Program.Run("tap POPUP_LARGE/BTN_CLOSE");
			Program.Run("tap POPUP_XLARGE/BTN_CLOSE");
			Engine.Run(seconds + 4f);
			Program.Run("tap BUTTONS/BTN_SKIP");
			Program.Run("tap BUTTONS/BTN_SKIP_XLARGE");
		}
		Engine.Run(1f);
		// The body text is trimmed before it is compared with the completion text filled in with
		// 400.
		Assert.Equal(string.Format(Language.Get("tutorial_popup_desc_completed"), 400), Text("POPUP_LARGE/BODY_TEXT").Trim());
		Assert.Equal(exp + 400, profile.ProfileEXP);
		Program.Run("tap POPUP_LARGE/BTN_CLOSE");
		// Closing the completion popup leaves the tutorial within two seconds for the option menu.
		Engine.Run(2f);
		Assert.Equal(CONST.OPTION_MENU, Application.loadedLevelName);
	}
}
