/// <summary>
/// A controller event handed by ref to every listener in turn; a listener that handles it sets
/// isDirty so the later ones leave it alone.
/// </summary>
public struct eInputEvent
{
	public eControllerType controllerType;
	public bool isDirty;
}
