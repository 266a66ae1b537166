/*
 * Completes a level objective once a reported multiplier reaches the configured minimum. It
 * subscribes to MinimumMultiplierCheck while enabled; on the first qualifying value it unlocks the
 * objective, raises MinimumMultiplierCompleted and queues it as pending, and later reports are
 * ignored.
 */
using UnityEngine;

public class SkateboardObjectiveMinimumMultiplier : SkateboardObjective
{
    [SerializeField]
    private long minimumMultiplier;

    public long MinimumMultiplier { get { return minimumMultiplier; } }

    /// <summary>
    /// Latched true on completion and never reset, so the unlock and event happen at most once per
    /// instance.
    /// </summary>
    bool isComplete;

    protected override void OnEnable()
    {
        SkateboardObjectiveManager.MinimumMultiplierCheck += OnMinimumMultiplierCheck;
    }

    protected override void OnDisable()
    {
        SkateboardObjectiveManager.MinimumMultiplierCheck -= OnMinimumMultiplierCheck;
    }

    void OnMinimumMultiplierCheck(int aMinimumMultiplier)
    {
        if (!isComplete)
        {
            // The int argument is widened to long for the comparison; an equal value counts, so a
            // minimum of 4 is met by a multiplier of 4.
            if (aMinimumMultiplier >= minimumMultiplier)
            {
                isComplete = true;
                currentProfile.UnlockObjective(levelIndex, objectiveIndex);

                if (SkateboardObjectiveManager.MinimumMultiplierCompleted != null)
                    SkateboardObjectiveManager.MinimumMultiplierCompleted();

                AddPendingObjective();
            }
        }
    }

    public override string ObjectiveDescription(string aLocalizedText, int aLevelIndex)
    {
        return string.Format(Language.Get("global_objective_multiplier"), minimumMultiplier.ToString("N0", Language.GetCultureForCurrentLanguage()));
    }
}
