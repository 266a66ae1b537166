/*
 * Records one position and direction sample per frame in whichever update callback is selected,
 * and draws the recorded samples as gizmo rays when the object is selected. In Physics mode the
 * samples come from the Rigidbody's position and velocity; in Custom mode they come from the two
 * delegates, and an unset delegate leaves that vector at zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class RRTimeMachine : MonoBehaviour 
{
	public delegate Vector3 CustomVector3Delegate();
	
	public enum eUpdateType
	{
		None,
		Update,
		LateUpdate,
		FixedUpdate
	}
	
	public enum eMode
	{
		Physics,
		Custom
	}
	
	private struct RRTimeCapture
	{
		public Vector3 m_position;
		public Vector3 m_direction;
	}
	
	[SerializeField]
	private eUpdateType m_updateType = eUpdateType.None;
	
	private eMode m_mode = eMode.Custom;
	
	private List<RRTimeCapture> m_array = new List<RRTimeCapture>();
	
	public eUpdateType UpdateType
	{
		set { m_updateType = value; }
	}
	
	public eMode Mode
	{
		set { m_mode = value; }
	}
	
	void Update ()
	{
		// A zero delta time, as when the time scale is 0, skips capture so a paused game adds no
		// samples.
		if (Time.fixedDeltaTime == 0.0f || Time.deltaTime == 0.0f)
			return;
		
		if (m_updateType == eUpdateType.Update)
		{
			Capture();
		}
	}
	
	void LateUpdate ()
	{
		if (Time.fixedDeltaTime == 0.0f || Time.deltaTime == 0.0f)
			return;
		
		if (m_updateType == eUpdateType.LateUpdate)
		{
			Capture();
		}
	}
	
	void FixedUpdate ()
	{
		if (Time.fixedDeltaTime == 0.0f || Time.deltaTime == 0.0f)
			return;
		
		if (m_updateType == eUpdateType.FixedUpdate)
		{
			Capture();
		}
	}
	
    void OnDrawGizmosSelected() 
	{
        float t = 0.0f;
        
        for (int i = 0; i < m_array.Count; i++)
		{
			// Colour fades from red for the oldest sample toward green; with 4 samples t is 0,
			// 0.25, 0.5 and 0.75, so the last ray is never pure green.
			t = (float)i / (float)m_array.Count;
			Color t_color = t * Color.green + (1 - t) * Color.red;
			
			Gizmos.color = t_color;
			Gizmos.DrawRay(new Ray(m_array[i].m_position, m_array[i].m_direction));
		}
    }
	
	public CustomVector3Delegate CustomPosition;
	public CustomVector3Delegate CustomDirection;
	
	void Capture ()
	{
		RRTimeCapture t_capture;
		t_capture = new RRTimeCapture();

		switch (m_mode)
		{
		case eMode.Physics:
			t_capture.m_position = GetComponent<Rigidbody>().position;
			t_capture.m_direction = GetComponent<Rigidbody>().velocity;
			break;
		case eMode.Custom:
			if (CustomPosition != null)
			{
				t_capture.m_position = CustomPosition();
			}
			if (CustomDirection != null)
			{
				t_capture.m_direction = CustomDirection();
			}
			break;
		}
		
		m_array.Add(t_capture);
	}
}
