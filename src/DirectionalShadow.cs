using UnityEngine;

/// <summary>
/// The projector shadow of the DirectionalShadow prefab; renderersRoot holds the renderers that
/// cast it.
/// </summary>
public class DirectionalShadow : MonoBehaviour
{
	public GameObject renderersRoot;
}
