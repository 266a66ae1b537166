/// <summary>
/// Shoe types; None is the only value, so any default is None.
/// </summary>
public enum eShoeType
{
	None
}
