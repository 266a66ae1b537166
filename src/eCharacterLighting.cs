/// <summary>
/// Character lighting of a quality level. The code names no member: it only tests for 0, which puts
/// lightmap projections on the skater's parts.
/// </summary>
public enum eCharacterLighting
{
}
