/// <summary>
/// Older localisation entry: the resource path of the text table to use.
/// </summary>
public static class TextManager
{
	public static string LoadResource;
}
