/// <summary>
/// Score data of one trick, as TRICKS.GetPoints fills it.
/// </summary>
public class TrickSpecs
{
	public int points;
	public int spinPoints;
	/// <summary>
	/// Seconds the trick must be held before it scores; 0 scores at once.
	/// </summary>
	public float delay;
	public string localizedName;
	public eTrickType trickType;
	public eSpecialTrick specialTrick;
}
