/// <summary>
/// An objective completed this session and not yet collected: an entry of
/// SkateboardObjectiveManager.PendingObjectives.
/// </summary>
public class ObjectiveInfo
{
	public int levelIndex;
	public int objectiveIndex;
}
