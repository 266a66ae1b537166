/// <summary>
/// Video recording of a quality level: OFF turns recording off, EnabledByDefault also starts a new
/// profile with video sharing on.
/// </summary>
public enum eVideoRecordingSetting
{
	OFF,
	EnabledByDefault
}
