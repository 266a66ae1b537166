/*
 * Drives one minimum-score objective and one achievement through the game's managers and checks
 * what is recorded on the current profile. Each test starts from Engine.Reset with the app type
 * forced to full. Dispose resets again and restores the app type read when the instance was built,
 * so no test leaks that state. Event handlers are attached before acting and detached in finally
 * blocks, because the events outlive a single test. Collection runs through the profile's
 * ValidateObjectives or ValidateAchievements, called twice to show that a second pass collects
 * nothing new.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RRPlugin.MiraTec;
using UnityEngine;
using Xunit;

/// <summary>Objectives and achievements, recorded on the current profile as the game records them.</summary>
public class ObjectiveTests : IDisposable
{
	/// <summary>
	/// Read by the field initializer, which runs before the constructor sets APP_TYPE to full, so
	/// Dispose can put back the value the run had.
	/// </summary>
	readonly AppType m_appType = CONST.APP_TYPE;

	static ObjectiveTests()
	{
		// Runs once, before the first instance, so all tests of this class store prefs in one temp
		// folder named with a fresh Guid, apart from the other classes' folders.
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "objective-tests-" + Guid.NewGuid().ToString("N")));
	}

	public ObjectiveTests()
	{
		Engine.Reset();
		CONST.APP_TYPE = AppType.full;
	}

	public void Dispose()
	{
		Engine.Reset();
		CONST.APP_TYPE = m_appType;
	}

	[Fact]
	public void MinimumScoreObjectiveCompletedByTheScoreCheckIsRecordedOnTheProfile()
	{
		SkateboardPlayerProfile profile = SkateboardPlayerProfileManager.Instance.GetCurrentProfile();
		int level = 0;
		// Stops at the first level that has an objective whose prefab carries
		// SkateboardObjectiveMinimumScore.
		while (!SkateboardGameDatabase.Instance.LevelDefinitions[level].ObjectiveDefinitions.Any(d => d.Prefab.GetComponent<SkateboardObjectiveMinimumScore>() != null))
			level++;
		List<SkateboardObjectiveDefinition> definitions = SkateboardGameDatabase.Instance.LevelDefinitions[level].ObjectiveDefinitions;
		// Uses the same predicate as the loop, so index is the first such objective of that level
		// and is not -1 here.
		int index = definitions.FindIndex(d => d.Prefab.GetComponent<SkateboardObjectiveMinimumScore>() != null);
		// Precondition: the objective starts locked on this profile, so the unlock below comes
		// from the score check.
		Assert.False(profile.GetObjectiveProgress(level, index).isUnlocked);

		// As GameController spawns the objectives of the level.
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(definitions[index].Prefab);
		// Ties the spawned objective to this profile, level and index, which is where the score
		// check records its completion.
		go.GetComponent<SkateboardObjective>().Initialize(null, profile, level, index);
		long minimumScore = go.GetComponent<SkateboardObjectiveMinimumScore>().MinimumScore;

		int completed = 0;
		List<SkateboardObjectiveDefinition> collected = new List<SkateboardObjectiveDefinition>();
		SkateboardObjectiveManager.ObjectiveEventDelegate onCompleted = () => completed++;
		Action<SkateboardObjectiveDefinition> onCollected = d => collected.Add(d);
		SkateboardObjectiveManager.MinimumScoreCompleted += onCompleted;
		SkateboardObjectiveManager.OnObjectiveCollected += onCollected;
		// Counted before the checks, so the assertion below measures only the entry this test
		// adds, whatever is already queued.
		int pending = SkateboardObjectiveManager.PendingObjectives.Count;
		try
		{
			// One below the threshold: with a MinimumScore of 5000, a score of 4999 must neither
			// raise the event nor unlock the objective.
			SkateboardObjectiveManager.MinimumScoreCheck(minimumScore - 1);
			Assert.Equal(0, completed);
			Assert.False(profile.IsObjectiveUnlocked(level, index));

			// Reaching the threshold exactly completes the objective. The higher score that
			// follows must not complete it again, so completed stays 1 and only one pending entry
			// is added.
			SkateboardObjectiveManager.MinimumScoreCheck(minimumScore);
			SkateboardObjectiveManager.MinimumScoreCheck(minimumScore + 1);
			Assert.Equal(1, completed);
			Assert.True(profile.GetObjectiveProgress(level, index).isUnlocked);
			Assert.Equal(pending + 1, SkateboardObjectiveManager.PendingObjectives.Count);

			// The results screen collects the EXP of the recorded objective once.
			profile.ValidateObjectives(true);
			profile.ValidateObjectives(true);
			Assert.Single(collected, d => d == definitions[index]);
		}
		finally
		{
			// Detaching stops later tests from writing into this test's lists through the static
			// events.
			SkateboardObjectiveManager.MinimumScoreCompleted -= onCompleted;
			SkateboardObjectiveManager.OnObjectiveCollected -= onCollected;
		}
	}

	[Fact]
	public void AchievementUnlockedThroughTheManagerRaisesOnAchievementUnlockOnceAndIsUnlockedOnTheProfile()
	{
		SkateboardPlayerProfile profile = SkateboardPlayerProfileManager.Instance.GetCurrentProfile();
		SkateboardAchievementManager manager = RRSingleton<SkateboardAchievementManager>.Instance;
		// Both access paths must yield the same singleton, so handlers attached here see unlocks
		// made through either path.
		Assert.Same(manager, SkateboardAchievementManager.Instance);

		Assert.Equal(SkateboardGameDatabase.Instance.Achievements.Count, manager.Achievements.Count);
		// First throws if every achievement is already unlocked on the profile.
		SkateboardAchievement achievement = manager.Achievements.First(a => !profile.IsAchievementUnlocked(a));
		Assert.Same(achievement, manager.GetAchievement(achievement.name));

		List<SkateboardAchievement> unlocked = new List<SkateboardAchievement>();
		List<SkateboardAchievement> collected = new List<SkateboardAchievement>();
		SkateboardAchievementManager.AchievementEventDelegate onUnlock = a => unlocked.Add(a);
		SkateboardAchievementManager.AchievementEventDelegate onCollected = a => collected.Add(a);
		manager.OnAchievementUnlock += onUnlock;
		manager.OnAchievementCollected += onCollected;
		try
		{
			manager.UnlockAchievement(achievement);
			// Exactly one unlock event, carrying the achievement that was unlocked.
			Assert.Equal(new[] { achievement }, unlocked);
			Assert.True(profile.IsAchievementUnlocked(achievement));

			profile.ValidateAchievements(true);
			profile.ValidateAchievements(true);
			Assert.Single(collected, a => a == achievement);
		}
		finally
		{
			manager.OnAchievementUnlock -= onUnlock;
			manager.OnAchievementCollected -= onCollected;
		}
	}
}
