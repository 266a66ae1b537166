using UnityEngine;

/// <summary>
/// Base of the objective components a level spawns from its objective prefabs. GameController
/// instantiates the prefab of each objective the profile has not unlocked and calls Initialize;
/// the subclass listens to its SkateboardObjectiveManager check, unlocks the objective on the
/// profile and then calls AddPendingObjective.
/// </summary>
public abstract class SkateboardObjective : MonoBehaviour
{
    protected SkateboardPlayerProfile currentProfile;
    protected SkatingEngine skateEngine;
    protected int levelIndex;
    protected int objectiveIndex;

    public void Initialize(SkatingEngine aSkateEngine, SkateboardPlayerProfile aCurrentProfile, int aLevelIndex, int aObjectiveIndex)
    {
        skateEngine = aSkateEngine;
        currentProfile = aCurrentProfile;
        levelIndex = aLevelIndex;
        objectiveIndex = aObjectiveIndex;
    }

    /// <summary>
    /// Runs when the component is enabled, before Initialize on a freshly spawned prefab.
    /// Subclasses attach their check handlers here.
    /// </summary>
    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    /// <summary>
    /// The objective's text for the objective list; by default the localized text as it is.
    /// </summary>
    public virtual string ObjectiveDescription(string aLocalizedText, int aLevelIndex)
    {
        return aLocalizedText;
    }

    /// <summary>
    /// Called after the profile recorded the unlock (or, in the lite app, the pending unlock).
    /// Adds this objective to SkateboardObjectiveManager.PendingObjectives once, however often
    /// its check completes again.
    /// </summary>
    protected void AddPendingObjective()
    {
        for (int i = 0; i < SkateboardObjectiveManager.PendingObjectives.Count; i++)
        {
            ObjectiveInfo info = SkateboardObjectiveManager.PendingObjectives[i];
            if (info.levelIndex == levelIndex && info.objectiveIndex == objectiveIndex)
                return;
        }

        SkateboardObjectiveManager.PendingObjectives.Add(new ObjectiveInfo { levelIndex = levelIndex, objectiveIndex = objectiveIndex });
    }
}
