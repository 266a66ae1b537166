/*
 * Completes a level objective once a reported score reaches the configured minimum score. It
 * subscribes to MinimumScoreCheck while enabled; the first qualifying report unlocks the
 * objective, raises MinimumScoreCompleted and queues it as pending.
 */
using UnityEngine;

public class SkateboardObjectiveMinimumScore : SkateboardObjective
{
    [SerializeField]
    private long minimumScore;

    /// <summary>
    /// Set on the first success and never cleared, so repeated score reports after completion do
    /// nothing.
    /// </summary>
    bool isComplete;

    public long MinimumScore { get { return minimumScore; } }

    protected override void OnEnable()
    {
        SkateboardObjectiveManager.MinimumScoreCheck += OnMinimumScoreCheck;
    }

    protected override void OnDisable()
    {
        SkateboardObjectiveManager.MinimumScoreCheck -= OnMinimumScoreCheck;
    }

    void OnMinimumScoreCheck(long aMinimumScore)
    {
        if (!isComplete)
        {
            // Inclusive: a minimum of 10,000 is met by a reported score of exactly 10,000.
            if (aMinimumScore >= minimumScore)
            {
                isComplete = true;
                currentProfile.UnlockObjective(levelIndex, objectiveIndex);

                if (SkateboardObjectiveManager.MinimumScoreCompleted != null)
                    SkateboardObjectiveManager.MinimumScoreCompleted();

                AddPendingObjective();
            }
        }
    }

    public override string ObjectiveDescription(string aLocalizedText, int aLevelIndex)
    {
        return string.Format(Language.Get("global_objective_score"), minimumScore.ToString("N0", Language.GetCultureForCurrentLanguage()));
    }
}
