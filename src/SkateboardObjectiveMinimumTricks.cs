/*
 * Completes a level objective once the reported trick count reaches the configured minimum. It
 * subscribes to MinimumTrickCheck while enabled; the first qualifying count unlocks the objective,
 * raises MinimumTrickCompleted and queues it as pending.
 */
using UnityEngine;

public class SkateboardObjectiveMinimumTricks : SkateboardObjective
{
    [SerializeField]
    private long minimumTricks;

    public long MinimumTricks { get { return minimumTricks; } }

    /// <summary>
    /// Latch that stops repeat unlocks once the count has been reached; it is never reset.
    /// </summary>
    bool isComplete;

    protected override void OnEnable()
    {
        SkateboardObjectiveManager.MinimumTrickCheck += OnMinimumTrickCheck;
    }

    protected override void OnDisable()
    {
        SkateboardObjectiveManager.MinimumTrickCheck -= OnMinimumTrickCheck;
    }

    void OnMinimumTrickCheck(int aMinimumTricks)
    {
        if (!isComplete)
        {
            // The int count is widened to long and compared inclusively, so a minimum of 20 is met
            // by a count of 20.
            if (aMinimumTricks >= minimumTricks)
            {
                isComplete = true;
                currentProfile.UnlockObjective(levelIndex, objectiveIndex);

                if (SkateboardObjectiveManager.MinimumTrickCompleted != null)
                    SkateboardObjectiveManager.MinimumTrickCompleted();

                AddPendingObjective();
            }
        }
    }

    public override string ObjectiveDescription(string aLocalizedText, int aLevelIndex)
    {
        return string.Format(Language.Get("global_objective_tricks"), minimumTricks.ToString("N0", Language.GetCultureForCurrentLanguage()));
    }
}
