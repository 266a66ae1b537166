/// <summary>
/// Completes a level objective when its TriggerEntered action is invoked, as long as the profile
/// does not already have the objective unlocked; this profile check, not a local flag, is what
/// keeps it to one completion. In Career mode it also marks the current level's secret area as
/// found. Handlers are attached to its own public actions on enable and removed on disable, and the
/// virtual handlers let subclasses replace the enter and exit behaviour.
/// </summary>
public class SkateboardObjectiveSecretArea : SkateboardObjective
{
    public System.Action TriggerEntered;
    public System.Action TriggerExited;

    protected override void OnEnable()
    {
        base.OnEnable();

        TriggerEntered += SecretAreaTriggerEntered;
        TriggerExited += SecretAreaTriggerExited;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        TriggerEntered -= SecretAreaTriggerEntered;
        TriggerExited -= SecretAreaTriggerExited;
    }

    protected virtual void SecretAreaTriggerEntered()
    {
        if (!currentProfile.IsObjectiveUnlocked(levelIndex, objectiveIndex))
        {
            currentProfile.UnlockObjective(levelIndex, objectiveIndex);
            if (CONST.GAME_MODE == GameMode.Career)
                currentProfile.GetLevelProgress(currentProfile.CurrentLevelIndex).isSecretAreaFound = true;

            if (SkateboardObjectiveManager.SecretAreaCompleted != null)
                SkateboardObjectiveManager.SecretAreaCompleted();

            AddPendingObjective();
        }
    }

    protected virtual void SecretAreaTriggerExited()
    {
    }
}
