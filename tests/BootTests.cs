/*
 * Boots the game and moves through scenes, popups and name entry with Program's commands, checking
 * the scene names, stored prefs and profile that result. Unlike the other test classes, the
 * constructor only resets the engine and registers scenes, so each test calls Boot itself. The
 * first test needs this because it reads the run count before the boot. Scene changes are followed
 * frame by frame, and the name tests go both through the input popup and straight through
 * OnConfirmSaveProfile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The start, scene changes, popups and name entry, run from the host as a player runs them.</summary>
public class BootTests : IDisposable
{
	static BootTests()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "boot-tests-" + Guid.NewGuid().ToString("N")));
	}

	public BootTests()
	{
		Engine.Reset();
		Program.RegisterScenes();
	}

	public void Dispose()
	{
		Engine.Reset();
	}

	[Fact]
	public void BootReachesIntroLoadingWithTheRunCountStoredAndAProfile()
	{
		// Read before the boot, which must raise it by exactly one.
		int runs = PlayerPrefsExt.GetInt(CONST.KEY_APP_RUN_COUNT, 0);

		Program.Boot();

		Assert.Equal(CONST.INTRO_LOADING, Application.loadedLevelName);
		Assert.Equal(runs + 1, PlayerPrefsExt.GetInt(CONST.KEY_APP_RUN_COUNT, 0));
		Assert.NotNull(SkateboardPlayerProfileManager.Instance.GetCurrentProfile());
		Assert.NotNull(PopUpController.GetInstance());
		Assert.NotNull(PluginController.INSTANCE);
	}

	[Fact]
	public void LeavingAScreenShowsTheLoadingScreenPassesDummySceneAndLandsOnTheTarget()
	{
		Program.Boot();
		Program.Load(CONST.CONGRATS);
		// Set after the congrats screen loads and before its continue button is tapped, so the tap
		// leads to the skate shop.
		CongratsHandler.NEXT_SCENE = CONST.SKATE_SHOP;

		Program.Run("tap BTN_CONTINUE");
		List<string> scenes = new List<string>();
		bool loadingShown = false;
		// Thirty frames make one second at the engine's fixed step; a scene is recorded only when
		// it differs from the last one, so the list holds each scene passed through once.
		for (int i = 0; i < 30; i++)
		{
			Engine.Frame();
			if (scenes.Count == 0 || scenes[scenes.Count - 1] != Application.loadedLevelName) scenes.Add(Application.loadedLevelName);
			// The loading screen's tips must be present while the dummy scene is loaded, not just
			// at some point.
			loadingShown |= Application.loadedLevelName == CONST.DUMMY_SCENE && GameObject.Find("LOADING_SCREEN_1280(Clone)/TIPS") != null;
		}

		Assert.Equal(new[] { CONST.DUMMY_SCENE, CONST.SKATE_SHOP }, scenes);
		Assert.True(loadingShown);
		// The scene that was left is stored as the previous scene.
		Assert.Equal(CONST.CONGRATS, PlayerPrefs.GetString(CONST.KEY_PREV_SCENE));
	}

	[Fact]
	public void TappingTheNameLabelOpensTheInputPopupWhoseConfirmSavesTheTypedName()
	{
		Program.Boot();
		Program.Load(CONST.CONGRATS);
		// The label is made at run time and given a corner and a unit size so a tap can hit it;
		// one frame passes before the tap.
		UITextTouch label = new GameObject("NAME").AddComponent<UITextTouch>();
		label.bottomLeft = label.transform;
		label.size = Vector2.one;
		Engine.Frame();

		Program.Run("tap NAME");
		Engine.Run(0.1f);
		Program.Run("text jamie");
		Engine.Run(0.1f);
		Program.Run("tap BUTTONS/BTN_CONFIRM");

		// The typed lower-case name is saved upper-case.
		Assert.Equal("JAMIE", SkateboardPlayerProfileManager.Instance.GetCurrentProfile().ProfileName);
		Assert.False(PopUpController.GetInstance().IsPopupActive());
	}

	[Fact]
	public void AnEmptyDefaultOrProfaneNameIsRefusedWithAWarningAndAValidOneIsSaved()
	{
		Program.Boot();
		Program.Load(CONST.CONGRATS);
		UIController screen = UnityEngine.Object.FindObjectOfType<CongratsHandler>();
		SkateboardPlayerProfile profile = SkateboardPlayerProfileManager.Instance.GetCurrentProfile();

		screen.OnConfirmSaveProfile("sam");
		Assert.Equal("SAM", profile.ProfileName);
		// An empty name, the default name and a name containing a profane word each leave the
		// saved name as it was and raise a warning popup, which is hidden before the next try.
		foreach (string refused in new[] { "", "player", "xdamnx" })
		{
			screen.OnConfirmSaveProfile(refused);
			Assert.Equal("SAM", profile.ProfileName);
			Assert.True(PopUpController.GetInstance().IsPopupActive());
			PopUpController.GetInstance().HidePopup();
		}
		// The dot is dropped and the rest upper-cased, so Pat.Smith is saved as PATSMITH.
		screen.OnConfirmSaveProfile("Pat.Smith");
		Assert.Equal("PATSMITH", profile.ProfileName);
	}
}
