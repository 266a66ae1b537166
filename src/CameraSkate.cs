/*
 * Moves the main camera after the skater through a rig of named scene transforms: a root follows
 * the skater's transform with smoothed height and rotation, and a tail eases toward one anchor
 * transform picked from the SkatingEngine's state. Update writes the uncollided pose into
 * m_realPos and m_realRot. UpdateCollisions then sphere-casts from a point above the skater toward
 * that pose and stores an offset that pulls the camera in front of blocking geometry. The
 * constructor must find every named object before Update runs. Restart snaps the rig back to the
 * skater after a respawn.
 */
using UnityEngine;

public class CameraSkate
{
	private const float colRad = 0.5f;
	/// <summary>
	/// Radius the collision sphere eases toward when the skater is nearly still; Update also uses
	/// it as the per-second rate at which the tail position closes on its anchor.
	/// </summary>
	private const float colRadIdle = 1.5f;
	
	private Camera m_cam;
	private SkatingEngine m_skatingEngine;
	
	// Transforms
	private GameObject m_cambox_root = null;
	private Transform m_cambox_tail = null;
	private Transform m_cb_tail_trans = null;
	private Transform m_campos_1 = null;
	private Transform m_campos_2 = null;
	private Transform m_campos_3 = null;
	private Transform m_campos_end = null;
	
	private Transform m_trans = null;
	
	private Vector3 m_realPos = Vector3.zero;
	private Vector3 m_realRot = Vector3.zero;
	private Vector3 m_collisionOffset = Vector3.zero;
	/// <summary>
	/// Euler angles added to the skater rotation that the root slerps toward; cleared each Update,
	/// and set to 180 degrees of yaw only when a wall sits behind the skater during trickBL or
	/// trickBR.
	/// </summary>
	private Vector3 m_rotOffset = Vector3.zero;
	
	private float curColRad= colRad;
	
	// Camera follow stuff
	private int m_followType;
	private float m_currentDistance;
	/// <summary>
	/// Progress of a non-regular follow, rising 0.01 per frame at 60 fps, so going from 0 to 1
	/// takes about 100 frames, roughly 1.7 seconds.
	/// </summary>
	private float m_timer;
	
	private Transform nodeToFollow;
	private float yOffset = 0f;

	
	/// <summary>
	/// Looks up the rig by GameObject name; GameObject.Find returns null for a missing name, so a
	/// missing proxy_main or proxy_cambox_root throws when its transform is read.
	/// </summary>
	public CameraSkate(SkatingEngine skatingEngine)
	{		
		m_skatingEngine = skatingEngine;
		
		GameObject temp = GameObject.Find("proxy_main");
		m_trans = temp.transform;
		m_cam = Camera.main;

		m_cambox_root = GameObject.Find("proxy_cambox_root");
		m_cam.nearClipPlane = 1.0f;
		
		// Camera bone transform
		m_cb_tail_trans = Utils.FindChildByName(m_cambox_root, "proxy_cambox_tail", false).transform;
		
		// Camera postions
		m_campos_1= Utils.FindChildByName(m_cambox_root, "proxy_campos_1", false).transform;
		m_campos_2= Utils.FindChildByName(m_cambox_root, "proxy_campos_2", false).transform;
		m_campos_3= Utils.FindChildByName(m_cambox_root, "proxy_campos_3", false).transform;
		m_campos_end= Utils.FindChildByName(temp, "proxy_campos_end", false).transform;
		
		m_cambox_root.transform.position = temp.transform.position;
		m_cambox_root.transform.rotation = temp.transform.rotation;
		
		m_realPos = m_cb_tail_trans.position;
		m_realRot = m_cb_tail_trans.rotation.eulerAngles;
		
		m_followType = 0;
	}
	
	public Transform CamEnd
	{
		get {
			return m_campos_end;	
		}
	}
	public int FollowType
	{
		set {
			m_followType = value;	
		}
	}
	public float Timer
	{
		set {
			m_timer = value;	
		}
	}
	
	public Camera Cam
	{
		get {
			return m_cam;	
		}
	}
	
	public GameObject CamboxRoot
	{
		get {
			return m_cambox_root;	
		}
	}
	
	/// <summary>
	/// Restart the camera when skater respawns
	/// </summary>
	public void Restart()
	{
		m_realPos = m_cb_tail_trans.position;
		m_realRot = m_cb_tail_trans.rotation.eulerAngles;
		
		// The root snaps to the skater with no easing; the tail and camera jump to the first
		// anchor only once an Update has chosen nodeToFollow.
		m_cambox_root.transform.position = m_trans.position;
		m_cambox_root.transform.rotation = m_trans.rotation;
		
		if( m_cb_tail_trans != null && nodeToFollow != null )
		{
			m_cb_tail_trans.position = m_campos_1.position;
			m_cb_tail_trans.rotation = m_campos_1.rotation;
				
			m_cam.transform.position = m_cb_tail_trans.position;
			m_cam.transform.rotation = m_cb_tail_trans.rotation;
		}
	}
	
	public void Update()
	{	
		float posSpeed = 0;
		float rotSpeed = 0;
		switch( m_followType )
		{
		// regular
		case 0:
			posSpeed = .1f;
			if(m_skatingEngine.IsSwitchJump)
			{
				rotSpeed = .03f;
			}
			else
			{
				rotSpeed = .05f;
			}
			break;
		// start	
		case 1:
			posSpeed = .05f;
			rotSpeed = .02f;
			break;
		}
		
		// ========================================
		// Check what we should look at
		// ========================================
		m_rotOffset = Vector3.zero;							// Reset offset
		if(m_skatingEngine.IsGrind)							// Grinding
		{
			// While grinding, the tail follows the side anchor, whose local x slides toward +5, or
			// -5 when switched, and stops at that limit; starting from 0, either limit is reached
			// in about 0.42 seconds.
			nodeToFollow = this.m_campos_2;
			
			// Set slide direction
			if(m_skatingEngine.IsSwitched)
			{
				// The rate here is 12 per second, as in the other branch, so the switched
				// slide drifts toward -5 at the same speed.
				nodeToFollow.localPosition = new Vector3( Mathf.Max(nodeToFollow.localPosition.x-(12.0f*1.0f)*Time.deltaTime, -5.0f), nodeToFollow.localPosition.y, nodeToFollow.localPosition.z);
			}
			else
			{
				nodeToFollow.localPosition = new Vector3( Mathf.Min(nodeToFollow.localPosition.x+(12.0f*1.0f)*Time.deltaTime, 5.0f), nodeToFollow.localPosition.y, nodeToFollow.localPosition.z);	
			}
		}
		else if(m_skatingEngine.IsSwitchJump)
		{
			if( m_skatingEngine.SwitchJumpDir == SkatingEngine.eSwitchJumpDir.up)	// Switch jump in front center
			{
				this.nodeToFollow = this.m_campos_3;
			}
			else
			{
				this.nodeToFollow = this.m_campos_1;
			}
		}
		else if(m_skatingEngine.MyStat == "roundend")		// Round end
		{
			if( m_skatingEngine.IsSwitched == true ) 
			{
				// At round end the end anchor is placed 20 units to one side, mirrored when
				// switched, and turned to face the point 10 units above the skater.
				this.m_campos_end.localPosition = new Vector3( -20.0f, m_campos_end.localPosition.y, m_campos_end.localPosition.z);
			}
			else
			{
				this.m_campos_end.localPosition = new Vector3( 20.0f, m_campos_end.localPosition.y, m_campos_end.localPosition.z);
			}
			
			Vector3 lookAt = new Vector3(this.m_trans.position.x, this.m_trans.position.y + 10.0f, this.m_trans.position.z);
			this.m_campos_end.LookAt( lookAt, Vector3.up);
			this.nodeToFollow = m_campos_end;
		}
		
		else if( m_skatingEngine.MyStat == "trickBL" || m_skatingEngine.MyStat == "trickBR")	// Behind skater aka switch trick
		{
			if(HasWallBehindSkater())
			{
				// Turns the root around, so the camera swings to the other side instead of sitting
				// against the wall.
				m_rotOffset.y += 180f;
			}
			
			this.nodeToFollow = m_campos_1;
		}
		else																				// Reset
		{
			this.nodeToFollow = m_campos_1;
        }
		// ========================================
		
		Vector3 newPosition = Vector3.Lerp(m_cambox_root.transform.position, m_trans.position, 2.0f*posSpeed*60.0f*Time.deltaTime);
		Quaternion newRotation = Quaternion.Slerp( m_cambox_root.transform.rotation, Quaternion.Euler( m_trans.rotation.eulerAngles + m_rotOffset), (rotSpeed)*60.0f*Time.deltaTime);
		
		m_cambox_root.transform.position = new Vector3(m_trans.position.x, newPosition.y, m_trans.position.z);
		m_cambox_root.transform.eulerAngles = newRotation.eulerAngles;
		
		// Position
		Vector3 heading = nodeToFollow.rotation * -Vector3.forward;
		float velocityVanish = 0.0f;
		// The velocity starts at zero on every call, so each frame damps toward PressureY ×
		// CONST.CAM_SPEED_FX_DIST without carrying speed over from the last frame.
		m_currentDistance = Mathf.SmoothDamp(m_currentDistance, m_skatingEngine.PressureY * CONST.CAM_SPEED_FX_DIST, ref velocityVanish, CONST.CAM_SPEED_FX_TIME);	
		
		// Cap it
		if(m_skatingEngine.IsGrind || m_skatingEngine.IsBalance)
		{
			m_currentDistance = 0.0f;	
		}
		
		Vector3 newCamPos = Vector3.Lerp(m_cb_tail_trans.position, nodeToFollow.position + heading * m_currentDistance, colRadIdle*Time.deltaTime);
		
		// Rotation
		Quaternion newCamRot = Quaternion.Slerp( m_cb_tail_trans.rotation, nodeToFollow.rotation, (Mathf.Max(1.0f, m_skatingEngine.MySpeed))*0.025f*60.0f*Time.deltaTime);
		
		m_cb_tail_trans.position = newCamPos;
		m_cb_tail_trans.rotation = newCamRot;
		
		m_realPos = m_cb_tail_trans.position;
		yOffset = Mathf.Clamp(yOffset, -15.0f,15.0f);
		m_realRot = new Vector3(m_cb_tail_trans.eulerAngles.x, m_cb_tail_trans.eulerAngles.y+yOffset, m_cb_tail_trans.eulerAngles.z);
		
		//============================
		// Camera follow lerp control
		//============================
		if(m_followType > 0)
		{
			if(m_timer < 1.0f)
			{
				m_timer = Mathf.Min(m_timer + 0.01f*60.0f*Time.deltaTime, 1.0f);
			}
			else
			{
				m_followType = 0;
				m_timer = 0;
			}
		}
		
		// Check collsions
		UpdateCollisions();
		
		m_cam.transform.position = m_realPos + m_collisionOffset;
		m_cam.transform.eulerAngles = m_realRot;
	}
	
	/// <summary>
	/// DEBUG RAYCAST
	/// </summary>
	public void OnDrawGizmos()
    {
		Vector3 start = GetTargetPosition();
		Vector3 targetPosition = start  - m_realPos;
    	float dist = targetPosition.magnitude;
		
		Gizmos.DrawRay( start, -targetPosition );
		Gizmos.color = Color.red;
		Gizmos.DrawSphere( m_realPos, curColRad );
		Gizmos.color = Color.green;
		Gizmos.DrawSphere( Camera.main.transform.position, curColRad );
	}
	
	// ============ Collision helper functions =========
	
	private Vector3 GetTargetPosition()
	{
		return new Vector3(m_trans.position.x, m_trans.position.y + 10.0f, m_trans.position.z);;
	}
	
	/// <summary>
	/// Linecasts 30 units backward from the point above the skater, against layer 8 only (mask
	/// 256); a hit counts unless its GameObject name starts with rail, vert or switch.
	/// </summary>
	private bool HasWallBehindSkater()
	{
		RaycastHit hitInfo;
		if( Physics.Linecast(GetTargetPosition(), GetTargetPosition()-m_trans.forward*30.0f, out hitInfo, 256) )
		{
			if( hitInfo.collider != null && !hitInfo.collider.gameObject.name.StartsWith("rail") && !hitInfo.collider.gameObject.name.StartsWith("vert") && !hitInfo.collider.gameObject.name.StartsWith("switch") )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Sphere-casts from the point above the skater toward m_realPos over their full distance and
	/// keeps the nearest hit that passes the same name filter as HasWallBehindSkater. The offset
	/// moves the camera to that hit, pushed out along the surface normal by the sphere radius.
	/// </summary>
	private void UpdateCollisions()
	{
		Vector3 start = GetTargetPosition();
		Vector3 targetPosition = start  - m_realPos;
    	float dist = targetPosition.magnitude;
		
		float velocityColRad = 0.0f;
		// Below speed 0.3 the radius eases toward 1.5 with a 0.15 second smoothing time; at any
		// other speed it snaps back to 0.5.
		if( m_skatingEngine.MySpeed < 0.3f )
		{
			curColRad = Mathf.SmoothDamp(curColRad, colRadIdle, ref velocityColRad, 0.15f);
		}
		else
		{
			curColRad = colRad;	
		}
		
		float minDistance = float.MaxValue;
		m_collisionOffset = Vector3.zero;
		RaycastHit[] hitInfos = Physics.SphereCastAll( start, curColRad, -targetPosition, dist, (int)SkateboardGameplayDatabase.Instance.CameraCollisionLayerMask);
		if( hitInfos != null )
        {
			foreach( RaycastHit hitInfo in hitInfos )
			{
				if( hitInfo.collider != null && !hitInfo.collider.gameObject.name.StartsWith("rail") && !hitInfo.collider.gameObject.name.StartsWith("vert") && !hitInfo.collider.gameObject.name.StartsWith("switch") )
				{
					if( hitInfo.distance < minDistance )
					{
	                   Vector3 hitPoint = hitInfo.point;
	                   Vector3 hitNormal = hitInfo.normal;
						float hitDistance = hitInfo.distance;
						
						// sphere cast does not provide point or normal data if the hit block withiin the parameter's initial volume (it's already ovelapping with it), 
						// so we have to find them through a regular ray cast call
						if( hitPoint == Vector3.zero )
						{
							RaycastHit rayHitInfo;
							if( Physics.Raycast( start, -targetPosition, out rayHitInfo, dist, (int)SkateboardGameplayDatabase.Instance.CameraCollisionLayerMask) )
							{
								// if ray cast distance is lower than the sphere cast's, means it's normal is pointing the inside, so we cannot use it
								if( rayHitInfo.distance > 0 )
								{
									hitPoint = rayHitInfo.point; 
									hitNormal = rayHitInfo.normal; 
									hitDistance = rayHitInfo.distance;
								}
								else
								{ 
									hitPoint = start;
									hitNormal = Vector3.zero; 
									hitDistance = 0;
								}
							}
							else
							{ 
								hitPoint = start;
								hitNormal = Vector3.zero; 
								hitDistance = 0;
							}
						}
						
						minDistance = hitDistance;
		                m_collisionOffset = ( hitPoint + hitNormal*curColRad) - m_realPos;
						
						// raise up the camera if hint point is 
						float hitPointDistance = (hitPoint-start).magnitude;
						// Close hits lift the camera by half the shortfall from 20 units: a hit 8
						// units from the origin leaves a shortfall of 12, so the offset rises by
						// 6.
						if( hitPointDistance < 20.0f )
						{
							float deltaDist = 20.0f - hitPointDistance; 
							m_collisionOffset.y += deltaDist / 2.0f;
						}
					}
				}
			}
        }
	}
}
