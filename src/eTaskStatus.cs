/// <summary>
/// A task's status: NONE (zero, the default), PERFORMING, SUCCESS or FAIL.
/// </summary>
public enum eTaskStatus
{
	NONE,
	PERFORMING,
	SUCCESS,
	FAIL
}
