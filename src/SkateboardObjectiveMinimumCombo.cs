/*
 * Completes a level objective the first time a reported combo reaches the configured minimum.
 * While enabled it listens on MinimumComboCheck; on success it unlocks the objective in the
 * profile, raises MinimumComboCompleted and queues the objective as pending.
 */
using UnityEngine;

public class SkateboardObjectiveMinimumCombo : SkateboardObjective
{
    [SerializeField]
    private long minimumCombo;

    /// <summary>
    /// One-way latch for this instance; it is never reset, so disabling and re-enabling will not
    /// let the objective fire again.
    /// </summary>
    bool isComplete;

    public long MinimumCombo { get { return minimumCombo; } }

    protected override void OnEnable()
    {
        SkateboardObjectiveManager.MinimumComboCheck += OnMinimumComboCheck;
    }

    protected override void OnDisable()
    {
        SkateboardObjectiveManager.MinimumComboCheck -= OnMinimumComboCheck;
    }

    void OnMinimumComboCheck(long aMinimumCombo)
    {
        if (!isComplete)
        {
            // Inclusive threshold: with minimumCombo 500, a reported combo of exactly 500
            // completes the objective.
            if (aMinimumCombo >= minimumCombo)
            {
                isComplete = true;
                currentProfile.UnlockObjective(levelIndex, objectiveIndex);

                if (SkateboardObjectiveManager.MinimumComboCompleted != null)
                    SkateboardObjectiveManager.MinimumComboCompleted();

                AddPendingObjective();

            }
        }
    }

    public override string ObjectiveDescription(string aLocalizedText, int aLevelIndex)
    {
        return string.Format(Language.Get("global_objective_combo"), minimumCombo.ToString("N0", Language.GetCultureForCurrentLanguage()));
    }
}
