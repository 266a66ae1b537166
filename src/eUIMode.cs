/// <summary>
/// UI mode, normal or edit; normal, being zero, is the default.
/// </summary>
public enum eUIMode
{
	normal,
	edit
}
