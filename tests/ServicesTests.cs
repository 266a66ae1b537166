using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ServicesTests : IDisposable
{
	static ServicesTests()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "services-tests-" + Guid.NewGuid().ToString("N")));
	}

	public ServicesTests() { Engine.Reset(); }

	public void Dispose() { Engine.Reset(); }

	[Fact]
	public void Exp1()
	{
		Program.RegisterScenes();
		Program.Boot();
		Assert.True(RRInput.Instance);
		Engine.Reset();
		Program.Boot();
		Assert.Equal("IntroLoading", Application.loadedLevelName);
		Assert.True(RRInput.Instance, "second boot has no input");
	}
}
