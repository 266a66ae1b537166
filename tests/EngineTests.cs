using System;
using DalraTix;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The game's timers run from the engine's frame loop.</summary>
public class EngineTests : IDisposable
{
	public EngineTests() { Engine.Reset(); }

	public void Dispose() { Engine.Reset(); }

	[Fact]
	public void TheTimerManagerFiresATimerFromTheEngineUpdate()
	{
		int fired = 0;
		Timer timer = new Timer(0.5f, () => fired++);

		Engine.Run(0.4f);
		Assert.Equal(0, fired);
		Engine.Run(0.2f);
		Assert.Equal(1, fired);
		Assert.False(timer.bActive);

		// The timers' object goes with a scene; a timer made after that still runs.
		UnityEngine.Object.Destroy(TimerManager.Instance.gameObject);
		Engine.Frame();
		new Timer(0.5f, () => fired++);
		Engine.Run(0.6f);
		Assert.Equal(2, fired);
	}
}
