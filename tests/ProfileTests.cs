using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The profile kept by SkateboardPlayerProfileManager, and the English text of Language.</summary>
public class ProfileTests : IDisposable
{
	static ProfileTests()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "profile-tests-" + Guid.NewGuid().ToString("N")));
	}

	public ProfileTests()
	{
		Engine.Reset();
		PlayerPrefs.Reload();
	}

	public void Dispose() { Engine.Reset(); }

	[Fact]
	public void ASavedProfileKeepsItsEXPAndNameInAFreshManager()
	{
		SkateboardPlayerProfile profile = SkateboardPlayerProfileManager.Instance.GetCurrentProfile();
		profile.ProfileName = "Tester";
		profile.ProfileEXP = 4321;
		profile.Save(Guid.NewGuid(), false);

		// The app ends and starts again: the engine's objects (the manager's among them) are gone
		// and PlayerPrefs is read back from its file.
		Engine.Reset();
		PlayerPrefs.Reload();

		SkateboardPlayerProfile loaded = SkateboardPlayerProfileManager.Instance.GetCurrentProfile();
		Assert.NotSame(profile, loaded);
		Assert.Equal("TESTER", loaded.ProfileName);
		Assert.Equal(4321, loaded.ProfileEXP);
	}

	[Fact]
	public void LanguageGivesTheEnglishTrickNameAndTheKeyItselfForAnUnknownKey()
	{
		Assert.Equal("Kickflip", Language.Get("tricks_kickflip"));
		Assert.Equal("no_such_key", Language.Get("no_such_key"));
	}
}
