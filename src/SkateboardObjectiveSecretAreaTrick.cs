/*
 * Secret area that needs a trick performed inside it. The overridden handlers only track whether
 * the player is inside, so the base unlock on entry never runs. Each frame while inside, the
 * objective completes if it is not yet unlocked and the engine reports a trick.
 */
using UnityEngine;

public class SkateboardObjectiveSecretAreaTrick : SkateboardObjectiveSecretArea
{
    bool isInsideTrigger;

    void Update()
    {
        if (isInsideTrigger)
        {
            if (CompleteObjective())
            {
                currentProfile.UnlockObjective(levelIndex, objectiveIndex);

                if (SkateboardObjectiveManager.SecretAreaTrickCompleted != null)
                    SkateboardObjectiveManager.SecretAreaTrickCompleted();

                AddPendingObjective();
            }
        }
    }

    bool CompleteObjective()
    {
        // Once the profile marks the objective unlocked, this returns false, so Update stops
        // re-firing after the first completion.
        if (!currentProfile.IsObjectiveUnlocked(levelIndex, objectiveIndex))
        {
            if (skateEngine.TrickType == eTrickType.trick)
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
