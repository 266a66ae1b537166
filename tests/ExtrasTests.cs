using System;
using System.IO;
using UnityEngine;
using Xunit;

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

	static bool Shown(string path)
	{
		return !GameObject.Find(path).GetComponent<SpriteText>().IsHidden();
	}

	[Fact]
	public void TrickListPagesFollowTheInputModeAndTurnByArrowSwipeAndPanel()
	{
		int opened = 0, done = 0;
		TrickListHandler.TrickListEventHandler onOpen = () => opened++, onDone = () => done++;
		TrickListHandler.onTrickListOpen += onOpen;
		TrickListHandler.onTrickListDone += onDone;
		try
		{
			Program.Load(CONST.OPTION_MENU);
			GameObject list = CONST.ShowTrickList();
			Engine.Frame();
			Assert.Equal(1, opened);
			Assert.True(list.transform.Find("OVERLAY_SHADE").gameObject.activeSelf);
			Assert.NotNull(GameObject.Find("TRICK_LIST_PAGE_1_1280(Clone)"));
			Assert.True(Shown("PAGES/1") && !Shown("PAGES/2") && !Shown("PAGES/1_GAMEPAD"));

			Program.Run("tap BTN_PREV_ARROW");
			Assert.Equal("5/5", GameObject.Find("PAGE_TEXT").GetComponent<SpriteText>().Text);
			Assert.Equal(Language.Get("tutorial_controls_title"), GameObject.Find("TITLE_TEXT").GetComponent<SpriteText>().Text);
			Program.Run("tap TRICKLIST_PANEL");
			Assert.Equal("1/5", GameObject.Find("PAGE_TEXT").GetComponent<SpriteText>().Text);
			Input.SetTouches(new Touch { phase = TouchPhase.Ended, position = new Vector2(100f, 100f), deltaPosition = new Vector2(-40f, 0f) });
			Engine.Frame();
			Assert.Equal("2/5", GameObject.Find("PAGE_TEXT").GetComponent<SpriteText>().Text);
			Assert.Null(GameObject.Find("TRICK_LIST_PAGE_1_1280(Clone)"));
			Assert.True(Shown("PAGES/2") && !Shown("PAGES/1"));

			// A game pad plugged in (its first press), seen by the driver's periodic check, and pressed:
			// the next page is the game pad's.
			Program.Run("key JoystickButton3");
			Engine.Run(4.1f);
			Program.Run("key JoystickButton3");
			Assert.Equal(eUIInputMode.GAMEPAD, CONST.GetInputMode());
			Program.Run("tap BTN_NEXT_ARROW");
			Assert.NotNull(GameObject.Find("TRICK_LIST_PAGE_3_GAMEPAD_1280(Clone)"));
			Assert.True(Shown("PAGES/3_GAMEPAD") && !Shown("PAGES/3") && !Shown("PAGES/2"));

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
}
