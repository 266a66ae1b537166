/// <summary>
/// Completes a level objective when a NoBailCheck report carries a bail count of zero; any non-zero
/// count is ignored, and later reports can still succeed. The first zero unlocks the objective,
/// raises NoBailComplete and queues it as pending, and the isComplete latch stops any repeat.
/// </summary>
public class SkateboardObjectiveNoBail : SkateboardObjective
{
    bool isComplete = false;

    protected override void OnEnable()
    {
        SkateboardObjectiveManager.NoBailCheck += OnNoBailCheck;
    }

    protected override void OnDisable()
    {
        SkateboardObjectiveManager.NoBailCheck -= OnNoBailCheck;
    }

    void OnNoBailCheck(int bail)
    {
        if (!isComplete && bail == 0)
        {
            isComplete = true;

            currentProfile.UnlockObjective(levelIndex, objectiveIndex);

            if (SkateboardObjectiveManager.NoBailComplete != null)
                SkateboardObjectiveManager.NoBailComplete();

            AddPendingObjective();
        }
    }

    public override string ObjectiveDescription(string aLocalizedText, int aLevelIndex)
    {
        return string.Format(Language.Get("global_objective_bail"));        
    }
}
