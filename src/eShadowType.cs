/// <summary>
/// Shadow kinds: none, a blob, a mesh, or one of four projector variants.
/// </summary>
public enum eShadowType
{
	None,
	Blob,
	Mesh,
	Projector128,
	Projector256,
	Projector512,
	Projector1024
}
