/// <summary>
/// Anti-aliasing choices. The values are 0 to 3, not sample counts, so X4 is 2.
/// </summary>
public enum eAntiAliasingLevel
{
	None,
	X2,
	X4,
	x8
}
