/// <summary>
/// Fade direction. In is 0 and Out is 1.
/// </summary>
public enum eFadeState
{
	In,
	Out
}
