/// <summary>
/// Completes once every pickup of the level is picked up.
/// </summary>
public class SkateboardObjectiveFindAllPickups : SkateboardObjective
{
    protected override void OnEnable()
    {
        SkateboardObjectiveManager.FindAllPickupsCheck += OnFindAllPickupsCheck;
    }

    protected override void OnDisable()
    {
        SkateboardObjectiveManager.FindAllPickupsCheck -= OnFindAllPickupsCheck;
    }

    /// <summary>
    /// The pickup code raises the check with (-1, -1): the level and objective given to Initialize.
    /// The profile calls it on the level's objective prefab with the real indexes and no
    /// Initialize, for pickups unlocked from the shop; then the current profile is used.
    /// </summary>
    public void OnFindAllPickupsCheck(int aLevelIndex = -1, int aObjectiveIndex = -1)
    {
        if (aLevelIndex >= 0)
        {
            levelIndex = aLevelIndex;
            objectiveIndex = aObjectiveIndex;
        }

        SkateboardPlayerProfile profile = currentProfile != null ? currentProfile : SkateboardPlayerProfileManager.Instance.GetCurrentProfile();

        if (profile.IsObjectiveUnlocked(levelIndex, objectiveIndex))
            return;

        if (profile.TotalItemsPickedUpForLevel(levelIndex) < SkateboardGameDatabase.Instance.LevelDefinitions[levelIndex].PickupDefinitions.Count)
            return;

        profile.UnlockObjective(levelIndex, objectiveIndex);

        if (SkateboardObjectiveManager.FindAllPickupsCompleted != null)
            SkateboardObjectiveManager.FindAllPickupsCompleted();

        AddPendingObjective();
    }
}
