/// <summary>
/// Steering input choices. STICK is 0, so an unset field means stick.
/// </summary>
public enum SteeringSystem
{
	STICK,
	BUTTON,
	TILT
}
