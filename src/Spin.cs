using UnityEngine;

public class Spin : MonoBehaviour
{
    [SerializeField]
    private bool m_alwaysFaceCamera = false;

    private void Update()
    {
		// Turns around the local up axis at CONST.PICKUP_ITEM_SPEED degrees per second,
		// independent of frame rate.
		transform.Rotate ( Vector3.up * Time.deltaTime * CONST.PICKUP_ITEM_SPEED );
    }

    /// <summary>
    /// Runs for each camera that renders this object, but it always compares against Camera.main.
    /// </summary>
    void OnWillRenderObject()
    {
        if ( m_alwaysFaceCamera && Camera.main != null )
        {
            Vector3 toCam = Camera.main.transform.position - transform.position;
			
            if( Vector3.Dot( toCam, transform.forward ) > 0.0f )
			{
				//If the camera is looking at our back, flip so that it isn't.
				transform.Rotate( Vector3.up, 180.0f );
			}
        }
    }
}
