/// <summary>
/// The tutorial's tasks in the order they are played.
/// </summary>
public enum eTutorialTasks
{
	None,
	Task1Nav,
	Task2Kick,
	Task3GroundGrab,
	Task4AirGrab,
	Task5Grind,
	Task6Handplant,
	Task7Manual
}
