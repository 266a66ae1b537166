/*
 * Static event hub for skateboard objectives: objective components subscribe their handlers to the
 * check delegates, and gameplay code invokes a check with the current value (score, combo, count
 * or trick). A handler that sees its goal met raises the matching completed delegate so listeners
 * can react. CollectObjective forwards a definition to OnObjectiveCollected, and GetObjective
 * looks up a definition by name across every level in the game database. PendingObjectives is a
 * shared static list that nothing in this file adds to or clears.
 */
using System.Collections.Generic;

public static class SkateboardObjectiveManager
{
    public delegate void ObjectiveEventDelegate();
    /// <summary>
    /// Both indices default to -1; the pickup item invokes this as (-1, -1) rather than passing a
    /// specific pickup.
    /// </summary>
    public delegate void ObjectivePickupEventDelegate(int aLevelIndex = -1, int aObjectiveIndex = -1);
    public delegate void ObjectiveScoreEventDelegate(long aScore);    
    public delegate void ObjectiveCountEventDelegate(int aCount);
    public delegate void ObjectiveTrickEventDelegate(SkatingScoreHandler.SkatingTrick aTrick);
    public delegate void ObjectiveTrickCompleteEventDelegate(string objectiveKey);

    public static System.Action<SkateboardObjectiveDefinition> OnObjectiveCollected;    

    public static ObjectivePickupEventDelegate FindAllPickupsCheck;
    public static ObjectiveEventDelegate FindAllPickupsCompleted;
    public static ObjectivePickupEventDelegate FindAllLettersCheck;
    public static ObjectiveEventDelegate FindAllLettersCompleted;    

    public static ObjectiveScoreEventDelegate MinimumScoreCheck;
    public static ObjectiveEventDelegate MinimumScoreCompleted;
    public static ObjectiveScoreEventDelegate MinimumComboCheck;
    public static ObjectiveEventDelegate MinimumComboCompleted;
    public static ObjectiveCountEventDelegate MinimumMultiplierCheck;
    public static ObjectiveEventDelegate MinimumMultiplierCompleted;
    public static ObjectiveCountEventDelegate MinimumTrickCheck;
    public static ObjectiveEventDelegate MinimumTrickCompleted;    

    public static ObjectiveCountEventDelegate NoBailCheck;
    public static ObjectiveEventDelegate NoBailComplete;

    public static ObjectiveTrickEventDelegate TrickCheck;
    public static ObjectiveTrickCompleteEventDelegate TrickCompleted;
    public static ObjectiveEventDelegate SecretAreaCompleted;
    public static ObjectiveEventDelegate LocationCompleted;
    public static ObjectiveEventDelegate SecretAreaTrickCompleted;
    public static ObjectiveEventDelegate SpecialGrindCompleted;

    /// <summary>
    /// Static, so the same list is shared by every caller for as long as the class is loaded.
    /// </summary>
    public static List<ObjectiveInfo> PendingObjectives = new List<ObjectiveInfo>();

    public static void CollectObjective(SkateboardObjectiveDefinition aObjective)
    {
        // With no subscribers the delegate is null, so this check makes collecting a no-op instead
        // of a NullReferenceException.
        if (OnObjectiveCollected != null)
            OnObjectiveCollected(aObjective);
    }

    /// <summary>
    /// Linear search in level order, then objective order; the first definition whose Name equals
    /// aObjectiveName exactly (case-sensitive, ordinal) wins, so a duplicate name in a later level
    /// is never returned. Returns null when nothing matches, including when aObjectiveName is null.
    /// </summary>
    public static SkateboardObjectiveDefinition GetObjective(string aObjectiveName)
    {
        for (int levelIndex = 0; levelIndex < SkateboardGameDatabase.Instance.LevelDefinitions.Count; levelIndex++)
        {
            for (int objectiveIndex = 0; objectiveIndex < SkateboardGameDatabase.Instance.LevelDefinitions[levelIndex].ObjectiveDefinitions.Count; objectiveIndex++)
            {
                SkateboardObjectiveDefinition objectiveDefinition = SkateboardGameDatabase.Instance.LevelDefinitions[levelIndex].ObjectiveDefinitions[objectiveIndex];

                if (objectiveDefinition.Name.Equals(aObjectiveName))
                    return objectiveDefinition;
            }
        }

        return null;
    }
}
