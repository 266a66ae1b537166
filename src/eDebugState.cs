/// <summary>
/// The only named member is none, with value 0.
/// </summary>
public enum eDebugState
{
	none
}
