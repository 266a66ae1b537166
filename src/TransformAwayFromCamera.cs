/*
 * Each LateUpdate places this object m_distanceFromPivot units beyond m_pivot on the line running
 * from the main camera through the pivot, 4 units by default.
 */
using UnityEngine;

public class TransformAwayFromCamera : MonoBehaviour 
{
	public Transform m_pivot;
	public float m_distanceFromPivot = 4.0f;
	
	void LateUpdate() 
	{
		if ( m_pivot != null && Camera.main != null )
		{
			//Calculate position to move transform.
			Vector3 pos = m_pivot.position + ( ( m_pivot.position - Camera.main.transform.position ).normalized * m_distanceFromPivot );
			transform.position = pos;
		}
	}
}
