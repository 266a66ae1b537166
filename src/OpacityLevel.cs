/// <summary>
/// HUD button opacity; SkatingGUIHandler.set_opacity gives alpha (value + 1) / 4, so MAX is opaque.
/// </summary>
public enum OpacityLevel
{
	MAX = 3
}
