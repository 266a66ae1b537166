/*
 * Checks app-wide services against a booted app: UI music and sounds, keyboard navigation, profile
 * persistence across a reboot, the cloud-save conflict and its timeout, the daily reward, and the
 * quality settings a level applies. Most tests load the congrats scene as a host screen and drive
 * it with taps, keys, Engine.Run or Engine.Frame. Cloud and daily-reward behaviour is forced
 * through the plugin's ForTest hooks. Dispose returns the cloud to Disable before Engine.Reset, so
 * a forked mode set by one test does not reach the next.
 */
using System;
using System.IO;
using RRPlugin;
using UnityEngine;
using Xunit;
using static View;

/// <summary>The app-wide services: sounds, input, saved progress, cloud save and the daily reward, run from the host.</summary>
public class ServicesTests : IDisposable
{
	/// <summary>
	/// Runs before any instance, so all tests of this class share one prefs folder under the temp
	/// path.
	/// </summary>
	static ServicesTests()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "services-tests-" + Guid.NewGuid().ToString("N")));
	}

	public ServicesTests()
	{
		Engine.Reset();
		Program.RegisterScenes();
		Program.Boot();
	}

	public void Dispose()
	{
		RRPlugins.GetInstance().Cloud.SetModeForTest(RRCloud.eRRCloudMode.Disable, null);
		Engine.Reset();
	}

	[Fact]
	public void MenuMusicAndUISoundsPlayAtTheProfileLevelsAndTheMusicIsSilentWithThePlayersOwn()
	{
		// Levels are cast from ints; level 3 gives the music volume 0.75 and level 4 gives the UI
		// sound 0.8, as asserted below.
		Profile.MusicLevel = (AudioLevel)3;
		Profile.SoundLevel = (AudioLevel)4;
		Program.Load(CONST.CONGRATS);

		AudioSource music = UISoundController.GetInstance().UIMusic;
		Assert.Equal("track01_menu", music.clip.name);
		Assert.True(music.isPlaying && music.loop);
		Assert.Equal(0.75f, music.volume);

		Program.Run("tap BTN_CONTINUE");
		AudioSource sfx = UISoundController.GetInstance().GetComponent<AudioSource>();
		// Assert.Same requires the very clip object that Resources.Load returns for that path.
		Assert.Same(Resources.Load("Audio/UI/ui_skate_02"), sfx.clip);
		Assert.True(sfx.isPlaying);
		Assert.Equal(0.8f, sfx.volume);

		// Stopping first means the null clip below comes from the own-music choice, not from music
		// still playing.
		UISoundController.GetInstance().StopUIMusic();
		Profile.IsUsingOwnMusic = ToggleValue.ON;
		Program.Load(CONST.CONGRATS);
		// This is the same AudioSource captured earlier; loading with own music on leaves it with
		// no clip and not playing.
		Assert.Null(music.clip);
		Assert.False(music.isPlaying);
	}

	[Fact]
	public void KeysNavigateConfirmCancelAndGoBackOnTheScreens()
	{
		Program.Load(CONST.ACHIEVEMENTS);
		// The highlighted button is the one in the OVER state; Array.Find returns null when none
		// is.
		Func<UIButton> highlighted = () => Array.Find(UnityEngine.Object.FindObjectsOfType<UIButton>(), b => b.controlState == UIButton.CONTROL_STATE.OVER);

		// The first arrow key switches input to the keyboard and highlights a button.
		Program.Run("key DownArrow");
		Assert.Equal(eControllerType.Keyboard, RRInput.Instance.CurrentController.Type());
		UIButton first = highlighted();
		Assert.NotNull(first);
		Program.Run("key RightArrow");
		Assert.NotSame(first, highlighted());

		// Backspace and, below, Escape both go back; three seconds let the scene change finish.
		Program.Run("key Backspace");
		Engine.Run(3f);
		Assert.Equal(CONST.MAIN_MENU, Application.loadedLevelName);

		Program.Load(CONST.ACHIEVEMENTS);
		Program.Run("key Escape");
		Engine.Run(3f);
		Assert.Equal(CONST.MAIN_MENU, Application.loadedLevelName);

		// With no target set, confirming on congrats leads to the main menu.
		CongratsHandler.NEXT_SCENE = string.Empty;
		Program.Load(CONST.CONGRATS);
		Engine.Run(0.5f);
		Program.Run("key Return");
		Engine.Run(3f);
		Assert.Equal(CONST.MAIN_MENU, Application.loadedLevelName);
	}

	[Fact]
	public void TheProfileSavedOnASceneChangeComesBackOnTheNextStartAndAResetKeepsTheFullFlagCloudChoiceAndRunCount()
	{
		Program.Load(CONST.CONGRATS);
		Profile.ProfileEXP = 4242;
		// The scene change started by this tap saves the profile with the new EXP.
		Program.Run("tap BTN_CONTINUE");
		Engine.Run(3f);

		// Simulates a restart: engine objects are dropped and prefs are read back from disk.
		Engine.Reset();
		PlayerPrefs.Reload();
		Program.Boot();
		Assert.Equal(4242, Profile.ProfileEXP);

		Profile.IsFullPurchased = true;
		Profile.SetUserCloudSaveChoice(SkateboardPlayerProfile.SkateboardPlayerCloudData.eUserCloudSaveChoice.yes);
		// Read before the reset; the boot after it must raise the count by exactly one.
		int runs = PlayerPrefsExt.GetInt(CONST.KEY_APP_RUN_COUNT, 0);
		Profile.ResetProfile();

		Engine.Reset();
		PlayerPrefs.Reload();
		Program.Boot();
		// A new profile's default EXP shows that the reset dropped the 4242.
		Assert.Equal(SkateboardPlayerProfile.Create().ProfileEXP, Profile.ProfileEXP);
		Assert.True(Profile.IsFullPurchased);
		Assert.Equal(SkateboardPlayerProfile.SkateboardPlayerCloudData.eUserCloudSaveChoice.yes, Profile.GetUserCloudSaveChoice());
		Assert.Equal(runs + 1, PlayerPrefsExt.GetInt(CONST.KEY_APP_RUN_COUNT, 0));
	}

	[Fact]
	public void ACloudConflictLetsThePlayerKeepTheCloudSaveAfterBackingOutOfTheConfirmation()
	{
		long localEXP = Profile.ProfileEXP;
		// Serialises the profile while its EXP is 98765, then restores the local value, so the
		// cloud copy differs from the local one in EXP.
		Profile.ProfileEXP = 98765;
		RRCloudSave cloudSave = new RRCloudSave { PlayerName = "CLOUDRIDER", DeviceName = "Tablet", SomeDate = new DateTime(2026, 3, 4, 15, 7, 0), GameProgress = 0.5f, TotalSecondsPlayed = 3700, GameDataXML = Profile.Data.ToXML() };
		Profile.ProfileEXP = localEXP;
		RRPlugins.GetInstance().Cloud.SetModeForTest(RRCloud.eRRCloudMode.FORK, cloudSave);
		Program.Load(CONST.CONGRATS);

		// As UIController.CheckCloudConflict does on a screen that finds the cloud in FORK mode.
		GameObject.Find("CongratsHandler").AddComponent<CloudSaveHandler>();
		Engine.Frame();
		Assert.Equal("CLOUDRIDER", Text("CONFLICT/CLOUD_SAVE/PLAYER_NAME/VALUE"));
		Assert.Equal("3/4/2026 3:07 PM", Text("CONFLICT/CLOUD_SAVE/LAST_MODIFIED/VALUE"));
		// 3700 seconds is 1 hour, 1 minute and 40 seconds; the shown text drops the seconds.
		Assert.Equal("1 hour 1 minute", Text("CONFLICT/CLOUD_SAVE/TOTAL_TIME_PLAYED/VALUE"));
		Assert.Equal(Profile.ProfileName, Text("CONFLICT/LOCAL_SAVE/PLAYER_NAME/VALUE"));

		Program.Run("tap CONFLICT/CLOUD_SAVE/BUTTON");
		Assert.True(PopUpController.GetInstance().IsPopupActive());
		// Escape closes the confirmation without applying, so the local EXP stays.
		Program.Run("key Escape");
		Assert.False(PopUpController.GetInstance().IsPopupActive());
		Assert.Equal(localEXP, Profile.ProfileEXP);

		Program.Run("tap CONFLICT/CLOUD_SAVE/BUTTON");
		// Confirming applies the cloud save: EXP becomes 98765, the mode becomes SYNCED, and a
		// second later the main menu loads.
		Program.Run("tap BTN_YES");
		Engine.Run(1f);
		Assert.Equal(98765, Profile.ProfileEXP);
		Assert.Equal(RRCloud.eRRCloudMode.SYNCED, RRPlugins.GetInstance().Cloud.Mode);
		Assert.Equal(CONST.MAIN_MENU, Application.loadedLevelName);
	}

	[Fact]
	public void WithTheCloudOutOfReachTheSynchronisingScreenEndsAtItsTimeout()
	{
		// FORK with no save means the sync never completes.
		RRPlugins.GetInstance().Cloud.SetModeForTest(RRCloud.eRRCloudMode.FORK, null);
		Program.Load(CONST.CONGRATS);
		GameObject.Find("CongratsHandler").AddComponent<CloudSaveHandler>();

		// After exactly the timeout, the cloud is still operating and the sync screen is still up
		// on congrats; two more seconds end on the main menu.
		Engine.Run(CloudSaveHandler.SYNCHRONIZE_TIMEOUT);
		Assert.Equal(RRCloud.eRRCloudState.OPERATING, RRPlugins.GetInstance().Cloud.State);
		Assert.NotNull(GameObject.Find("CLOUDSAVE_1280(Clone)"));
		Assert.Equal(CONST.CONGRATS, Application.loadedLevelName);
		Engine.Run(2f);
		Assert.Equal(CONST.MAIN_MENU, Application.loadedLevelName);
	}

	[Fact]
	public void TheDailyRewardStepsUpOnConsecutiveDaysAndStartsAgainAfterAMissedDay()
	{
		Program.Load(CONST.CONGRATS);
		MonoBehaviour screen = GameObject.Find("CongratsHandler").GetComponent<CongratsHandler>();
		RRDailyReward service = RRPlugins.GetInstance().DailyReward;
		int[] steps = SkateboardGameplayDatabase.Instance.DailyRewardsEXP;

		// Five days since the last claim starts the streak at the first step.
		service.PassDaysForTest(5);
		Assert.Equal(steps[0], SkateboardDailyReward.TryConsumeReward(screen, "NextPopup"));
		// EndsWith because the popup text may hold more before the formatted body.
		Assert.EndsWith(string.Format(Language.Get("daily_reward_consume_body"), steps[0]), Text("POPUP_SMALL/BODY_TEXT"));
		// A second claim on the same day yields 0.
		Assert.Equal(0, SkateboardDailyReward.TryConsumeReward(screen, "NextPopup"));

		service.PassDaysForTest(1);
		Assert.Equal(steps[1], SkateboardDailyReward.TryConsumeReward(screen, "NextPopup"));
		service.PassDaysForTest(1);
		Assert.Equal(steps[2], SkateboardDailyReward.TryConsumeReward(screen, "NextPopup"));
		// A two-day gap misses a day, so the reward drops back to steps[0].
		service.PassDaysForTest(2);
		Assert.Equal(steps[0], SkateboardDailyReward.TryConsumeReward(screen, "NextPopup"));
	}

	[Fact]
	public void ALevelTakesTheFrameRateAntiAliasingTextureLimitFogAndEffectsOfTheCurrentQualityLevel()
	{
		SkateboardQualityLevelDefinition quality = SkateboardQualitySettings.Instance.GetCurrentQuality();
		// Each setting is preset so the assertions below show that the level overwrote it; fog is
		// set to the opposite of the expected value.
		Application.targetFrameRate = 60;
		QualitySettings.antiAliasing = 8;
		QualitySettings.masterTextureLimit = 3;
		RenderSettings.fog = !quality.Fog.GetValue(CONST.GAME_MODE);

		// The objects of a level scene that SkateLevelInfo looks for, and the level info itself.
		new GameObject("SFX");
		new GameObject("ParticleTriggers");
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		new GameObject("SFX_snow").transform.parent = camera.transform;
		SkateLevelInfo level = new GameObject("Level").AddComponent<SkateLevelInfo>();
		// One frame runs SkateLevelInfo's startup, which applies the quality settings.
		Engine.Frame();

		Assert.Equal(quality.Framerate.GetValue(CONST.GAME_MODE), Application.targetFrameRate);
		Assert.Equal(quality.AntiAliasing.GetValue(CONST.GAME_MODE), QualitySettings.antiAliasing);
		Assert.Equal(quality.TextureSize.GetValue(CONST.GAME_MODE), QualitySettings.masterTextureLimit);
		Assert.Equal(quality.Fog.GetValue(CONST.GAME_MODE), RenderSettings.fog);
		Assert.Equal(quality.LevelSFX.GetValue(CONST.GAME_MODE), GameObject.Find("SFX") != null);
		// The weather effect counts as on only if both the triggers and the camera's snow child
		// survive.
		Assert.Equal(quality.WeatherEffect.GetValue(CONST.GAME_MODE), GameObject.Find("ParticleTriggers") != null && camera.transform.Find("SFX_snow") != null);
		Assert.Equal(quality.PickupVanishEffect.GetValue(CONST.GAME_MODE), level.vanishParticlesParent != null);
		Assert.Same(level, SkateLevelInfo.Instance);
	}
}
