/*
 * Secret area that completes after a grind started inside it ends. Update latches isGrinding when
 * a grind is seen inside the trigger while the objective is still locked. Completion fires on the
 * first frame the trick type is no longer grind, even if the player has left the trigger by then.
 */
using UnityEngine;

public class SkateboardObjectiveSpecialGrind : SkateboardObjectiveSecretArea
{
    bool isInsideTrigger;
    bool isGrinding;

    void Update()
    {
        if (isInsideTrigger)
        {
            if (CompleteObjective())
            {
                isGrinding = true;
            }
        }

        // Checked every frame, independent of isInsideTrigger, so a grind that carries the player
        // out of the area still completes.
        if (isGrinding)
        {
            if (skateEngine.TrickType != eTrickType.grind)
            {
                currentProfile.UnlockObjective(levelIndex, objectiveIndex);

                if (SkateboardObjectiveManager.SpecialGrindCompleted != null)
                    SkateboardObjectiveManager.SpecialGrindCompleted();

                AddPendingObjective();

                // Cleared after completion; because the objective is now unlocked,
                // CompleteObjective returns false and the latch will not be set again.
                isGrinding = false;
            }
        }
    }

    bool CompleteObjective()
    {
        if (!currentProfile.IsObjectiveUnlocked(levelIndex, objectiveIndex))
        {
            if (skateEngine.TrickType == eTrickType.grind)
                return true;
        }

        return false;
    }

    protected override void SecretAreaTriggerEntered()
    {
        isInsideTrigger = true;
    }

    protected override void SecretAreaTriggerExited()
    {
        isInsideTrigger = false;
    }
}
