/*
 * Camera that either stays where it is placed or, in lookat mode, turns each LateUpdate toward a
 * target offset upward, by default 10 units.
 */
using UnityEngine;

[RequireComponent( typeof(Camera) ) ]
public class TrailerCamera : UnityEngine.MonoBehaviour 
{
    public enum eType
    {
        static_camera,
        lookat_camera
    }

    [SerializeField]
    private eType m_cameraType;
    [SerializeField]
    private GameObject m_traget;
    private Camera m_camera;
    
    [SerializeField]
    private Vector3 m_lookgAtTargetOffset = Vector3.up * 10;


    void Awake()
    {
        m_camera = GetComponent<Camera>();
        SkatingEngine engine = GameObject.FindObjectOfType<SkatingEngine>();
        // With no target assigned in the inspector, the GameObject of the first SkatingEngine
        // found becomes the target.
        if( engine != null && m_traget == null )
        {
            m_traget = engine.gameObject;
        }
    }

	void LateUpdate () 
    {
        switch (m_cameraType)
        {
            case eType.lookat_camera:
                UpdateLookAt();
                break;
            default:
                break;
        }
	}

    void UpdateLookAt()
    {
        if (m_traget != null)
        {
            m_camera.transform.LookAt(m_traget.transform.position + m_lookgAtTargetOffset);
        }
    }
}
