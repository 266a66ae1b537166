using Xunit;

/// <summary>The game database, read from Resources/ as the profile and the level code read it.</summary>
public class DatabaseTests
{
	[Fact]
	public void LevelRiderAndBoardComeBackAsTheProfileAndTheLevelCodeReadThem()
	{
		SkateboardGameDatabase database = SkateboardGameDatabase.Instance;
		SkateboardPlayerProfile profile = SkateboardPlayerProfile.Create();

		// The first level is free and its scene is a level; the second opens after the first.
		Assert.True(PLAYER_CONST.IsLevel(database.LevelDefinitions[0].LevelSceneName));
		Assert.True(profile.GetLevelProgress(0).isUnlocked);
		Assert.False(profile.GetLevelProgress(1).isUnlocked);
		Assert.Equal(database.LevelDefinitions[0].Name, database.GetLevelDefinition("GHOST_TOWN").LevelConditionID);
		Assert.Equal(5000, database.LevelDefinitions[0].ObjectiveDefinitions[0].Prefab.GetComponent<SkateboardObjectiveMinimumScore>().MinimumScore);

		// The free rider starts unlocked at its default stats; the other is locked.
		Assert.True(profile.GetCharacterProgress(0).isUnlocked);
		Assert.False(profile.GetCharacterProgress(1).isUnlocked);
		Assert.Equal(40f, profile.GetCharacterSpeed(0));

		// The free board is unlocked; the pickup board is what the first level's board pickup unlocks.
		Assert.True(profile.GetBoardProgress(0).isUnlocked);
		Assert.False(profile.GetBoardProgress(1).isUnlocked);
		Assert.Equal(database.BoardDefinitions[1].Name, database.LevelDefinitions[0].PickupDefinitions[0].UnlockID);
		Assert.Equal("Textures/boards/board_nectar_GOOFY", database.BoardDefinitions[1].GetBoardGameTexturePath(true));
	}

	[Fact]
	public void TheLiteAppCountsOnlyTheLiteLevelsAndTheirObjectivesAsUnlockable()
	{
		SkateboardGameDatabase database = SkateboardGameDatabase.Instance;

		Assert.Equal(0, database.TotalUnlockableLevel(true));
		Assert.Equal(1, database.TotalUnlockableLevel(false));
		Assert.Equal(9, database.TotalUnlockableObjectives(true));
		Assert.Equal(15, database.TotalUnlockableObjectives(false));
	}
}
