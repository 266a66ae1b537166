/// <summary>
/// Trick categories: none (zero, the default), trick, grab, grind, manual or plant.
/// </summary>
public enum eTrickType
{
	none,
	trick,
	grab,
	grind,
	manual,
	plant
}
