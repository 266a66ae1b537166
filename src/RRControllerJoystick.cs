/*
 * Reads a game controller through Unity's Input manager and turns its buttons and sticks into the
 * game's key, axis and menu events. Update checks for a connected joystick every 120 calls. While
 * one is present, it raises ok, cancel and start from button releases, and navigation from axis
 * presses. Each frame the axes go through ProcessAxisInput, a per-axis state machine stored in
 * m_AxisList, so a stick push yields one AXIS_DOWN call before AXIS_HOLD, much like a key press.
 * GetKey, GetKeyUp and GetKeyDown map five action keys to fixed joystick buttons, and any other
 * key reads as false.
 */
using UnityEngine;

public class RRControllerJoystick : RRControllerBase {
	/// <summary>
	/// Number of Update calls between checks of Input.GetJoystickNames; a check runs on the call
	/// where the countdown reaches zero or below.
	/// </summary>
	private const int m_updateTotalCnt				= 120;
	private const string c_szOllie 					= "joystick button 0";
	private const string c_szGrab 					= "joystick button 2";
	private const string c_szGrind 					= "joystick button 3";
	private const string c_szKick 					= "joystick button 1";
	private const string c_szPause 					= "joystick button 7";
	private const string c_szUpperLeftAxisHor 		= "Horizontal";
	private const string c_szUpperLeftAxisVert 		= "Vertical";
	private const string c_szDpadAxisHor 			= "Horizontal2";
	private const string c_szDpadAxisVert 			= "Vertical2";

	private bool m_isConnected 						= false;
	/// <summary>
	/// Countdown for that check; starting at 0 makes the very first Update check at once, since --0
	/// gives -1.
	/// </summary>
	private int m_updateCnt 						= 0;

	public enum eJoyStickAxisState
	{
		AXIS_UP,
		AXIS_HOLD,
		AXIS_DOWN,
		AXIS_UNDEFINE
	}

	/// <summary>
	/// Press state per axis, indexed by (int)RRInput.eAxis. Entries the constructor does not set
	/// start at the enum's default, AXIS_UP, which the first in-dead-zone update turns into
	/// AXIS_UNDEFINE.
	/// </summary>
	private eJoyStickAxisState[] m_AxisList 		= new eJoyStickAxisState[10];

	const string c_szTriggers 						= "XboxTriggers";
	/// <summary>
	/// Shared by every navigation event; its fields are set again before each OnNavigationChange
	/// call because it is passed by ref and reused.
	/// </summary>
	eInputEvent evt 								= new eInputEvent();

	public RRControllerJoystick()
	{
		m_AxisList[(int)RRInput.eAxis.Axis0] 		= eJoyStickAxisState.AXIS_UNDEFINE;
		m_AxisList[(int)RRInput.eAxis.Axis2] 		= eJoyStickAxisState.AXIS_UNDEFINE;
		m_AxisList[(int)RRInput.eAxis.Axis1] 		= eJoyStickAxisState.AXIS_UNDEFINE;
		m_AxisList[(int)RRInput.eAxis.Axis3] 		= eJoyStickAxisState.AXIS_UNDEFINE;		
	}


	public static bool IsJoystickConnected()
	{
		// Counts any reported entry, whereas Update decides connection through HasNamedJoystick.
		return (Input.GetJoystickNames().Length > 0);
	}

	#region **************************** RRControllerBase implementation (interface IRRController) *********************************
	public override string Name()
	{
		return Type().ToString();
	}

	public override bool IsAvailable()
	{
		return m_isConnected;
	}
	
	public override bool IsUIDependant()
	{
		return false;
	}
	
	public override eControllerType Type()
	{
		return eControllerType.Joystick;
	}

	public override bool HasActivity()
	{
		// HasKeyActivity and HasAxisActivity are not overridden here, so they come from the base
		// class; nothing counts as activity while no joystick is connected.
		return IsAvailable() && (HasKeyActivity() || HasAxisActivity());
	}
	
	public override void Update()
	{
		// Pre-decrement: once the counter is reset to 120, the next check runs 120 calls later.
		if ((--m_updateCnt) <= 0)
		{
			m_updateCnt 							= m_updateTotalCnt;
			string[] arJoystickNames 				= Input.GetJoystickNames();
			// Only changes of state act. A newly found joystick makes this the current controller
			// and raises OnActive, and losing it hands control to another controller. A null names
			// array leaves the state as it is.
			if (!m_isConnected
				&& arJoystickNames != null
				&& HasNamedJoystick(arJoystickNames))
			{
				m_isConnected 						= true;
				RRInput.Instance.SetController(Type());
				OnActive(Type());
			}
			else if (m_isConnected
				&& arJoystickNames != null
				&& !HasNamedJoystick(arJoystickNames))
			{
				m_isConnected						= false;
				RRInput.Instance.SetAnotherController(Type());
			}
		}
		if (!m_isConnected)
		{
			return;
		}
		
		// Button releases, not presses, drive the menu events: Ollie (Action4) confirms and Kick
		// (Action7) cancels, and a frame with both releases only confirms.
		if (GetKeyUp(RRInput.eKey.Action4))
		{
			OnOk(Type());
		}
		else if (GetKeyUp(RRInput.eKey.Action7))
		{
			OnCancel(Type());
		}
		
		if (GetKeyUp(RRInput.eKey.Action8))
		{
			OnStart(Type());
		}
		else if (GetKeyUp(RRInput.eKey.Action0))
		{
			
		}
		
		
		// A deflection beyond 0.5 in either direction counts as pressed, both for the axis state
		// machine and for the direction tests below.
		const float m_joystickDeadZone				= 0.5f;

		// Store Joystick's axis input so it goes through the same pipeline as keys, to avoid having GetKey, GetKeyUp, GetKeyDown returning true the same frame
		ProcessAxisInput(RRInput.eAxis.Axis0, GetAxis(RRInput.eAxis.Axis0), m_joystickDeadZone);
		ProcessAxisInput(RRInput.eAxis.Axis1, GetAxis(RRInput.eAxis.Axis1), m_joystickDeadZone);
		ProcessAxisInput(RRInput.eAxis.Axis2, GetAxis(RRInput.eAxis.Axis2), m_joystickDeadZone);
		ProcessAxisInput(RRInput.eAxis.Axis3, GetAxis(RRInput.eAxis.Axis3), m_joystickDeadZone);
		ProcessAxisInput(RRInput.eAxis.Axis8, GetAxis(RRInput.eAxis.Axis8), m_joystickDeadZone);
		
		// Branch out processing to use key down messages
		if ((GetAxisKeyDown(RRInput.eAxis.Axis0) && GetAxis(RRInput.eAxis.Axis0) < -m_joystickDeadZone)
			|| (GetAxisKeyDown(RRInput.eAxis.Axis2) && GetAxis(RRInput.eAxis.Axis2) < -m_joystickDeadZone))
		{
			evt.isDirty = false;
			evt.controllerType = Type();
			OnNavigationChange(RRInput.eInputNavigation.Left, ref evt);
		}
		else if ((GetAxisKeyDown(RRInput.eAxis.Axis0) && GetAxis(RRInput.eAxis.Axis0) > m_joystickDeadZone)
				|| (GetAxisKeyDown(RRInput.eAxis.Axis2) && GetAxis(RRInput.eAxis.Axis2) > m_joystickDeadZone))
		{
			evt.isDirty = false;
			evt.controllerType = Type();
			OnNavigationChange(RRInput.eInputNavigation.Right, ref evt);
		}
		// The vertical tests run independently of the horizontal ones above, so a diagonal push
		// whose axes both enter AXIS_DOWN in the same frame raises a horizontal and a vertical
		// event. Positive Axis1 or Axis3 values mean Up.
		if ((GetAxisKeyDown(RRInput.eAxis.Axis1) && GetAxis(RRInput.eAxis.Axis1) > m_joystickDeadZone)
			|| (GetAxisKeyDown(RRInput.eAxis.Axis3) && GetAxis(RRInput.eAxis.Axis3) > m_joystickDeadZone))
		{
			evt.isDirty = false;
			evt.controllerType = Type();
			OnNavigationChange(RRInput.eInputNavigation.Up, ref evt);
		}
		else if ((GetAxisKeyDown(RRInput.eAxis.Axis1) && GetAxis(RRInput.eAxis.Axis1) < -m_joystickDeadZone)
				|| (GetAxisKeyDown(RRInput.eAxis.Axis3) && GetAxis(RRInput.eAxis.Axis3) < -m_joystickDeadZone))
		{
			evt.isDirty = false;
			evt.controllerType = Type();
			OnNavigationChange(RRInput.eInputNavigation.Down, ref evt);
		}
	}
	#endregion
	
	#region GetKey methods
	/// <summary>
	/// Fixed mapping: Action4 to button 0, Action5 to button 2, Action6 to button 3, Action7 to
	/// button 1 and Action8 to button 7; every other key returns false.
	/// </summary>
	public override bool GetKey(RRInput.eKey nKey)
	{
		switch (nKey)
		{
		case RRInput.eKey.Action4:
			return Input.GetKey(c_szOllie);
		case RRInput.eKey.Action5:
			return Input.GetKey(c_szGrab);
		case RRInput.eKey.Action6:
			return Input.GetKey(c_szGrind);	
		case RRInput.eKey.Action7:
			return Input.GetKey(c_szKick);
		case RRInput.eKey.Action8:
			return Input.GetKey(c_szPause);
		default:
			return false;
		}

	}

	/// <summary>
	/// Same button mapping as GetKey, true only in the frame the button is released.
	/// </summary>
	public override bool GetKeyUp(RRInput.eKey nKey)
	{
		switch (nKey)
		{
		case RRInput.eKey.Action4:
			return Input.GetKeyUp(c_szOllie);
		case RRInput.eKey.Action5:
			return Input.GetKeyUp(c_szGrab);
		case RRInput.eKey.Action6:
			return Input.GetKeyUp(c_szGrind);	
		case RRInput.eKey.Action7:
			return Input.GetKeyUp(c_szKick);
		case RRInput.eKey.Action8:
			return Input.GetKeyUp(c_szPause);
		default:
			return false;
		}

	}

	/// <summary>
	/// Same button mapping as GetKey, true only in the frame the button goes down.
	/// </summary>
	public override bool GetKeyDown(RRInput.eKey nKey)
	{
		switch (nKey)
		{
		case RRInput.eKey.Action4:
			return Input.GetKeyDown(c_szOllie);
		case RRInput.eKey.Action5:
			return Input.GetKeyDown(c_szGrab);
		case RRInput.eKey.Action6:
			return Input.GetKeyDown(c_szGrind);	
		case RRInput.eKey.Action7:
			return Input.GetKeyDown(c_szKick);
		case RRInput.eKey.Action8:
			return Input.GetKeyDown(c_szPause);
		default:
			return false;
		}

	}
	
	// Implements 8-way direction pad, if any of the 2 inputs available triggers
	public override float GetAxis(RRInput.eAxis nAxis)
	{
		if (nAxis == RRInput.eAxis.Axis0)
		{
			// Left stick and d-pad are summed and clamped, so either one can drive the axis: a
			// stick at 0.3 plus a d-pad at 1 gives 1.3, clamped to 1, and opposite inputs of 1 and
			// -1 cancel to 0.
			float value 							= Input.GetAxis(c_szUpperLeftAxisHor) + Input.GetAxis(c_szDpadAxisHor);
			return Mathf.Clamp(value, -1, 1);
		}
		else if (nAxis == RRInput.eAxis.Axis1)
		{
			float value 							= Input.GetAxis(c_szUpperLeftAxisVert) + Input.GetAxis(c_szDpadAxisVert);
			return Mathf.Clamp(value, -1, 1);
		}
		
		// Axis2, Axis3, Axis8 and any other axis fall back to the base implementation.
		return base.GetAxis(nAxis);
	}

	bool GetAxisKey(RRInput.eAxis axis)
	{
		// Counts AXIS_HOLD only; the first frame of a push is AXIS_DOWN and is not counted here.
		if (m_AxisList[(int)axis] == eJoyStickAxisState.AXIS_HOLD)
			return true;
		
		return false;
	}
	
	bool GetAxisKeyDown(RRInput.eAxis axis)
	{
		if (m_AxisList[(int)axis] == eJoyStickAxisState.AXIS_DOWN)
			return true;
		
		return false;
	}
	
	bool GetAxisKeyUp(RRInput.eAxis axis)
	{
		if (m_AxisList[(int)axis] == eJoyStickAxisState.AXIS_UP)
			return true;
		
		return false;
	}

	void ProcessAxisInput(RRInput.eAxis axis, float value, float deadZone = 0.5f)
	{
		// Outside the dead zone, UNDEFINE becomes DOWN and every other state becomes HOLD, so DOWN
		// lasts a single call, and a push that comes right after an UP goes straight to HOLD.
		if (Mathf.Abs(value) > deadZone)
		{
			if (m_AxisList[(int) axis] == eJoyStickAxisState.AXIS_UNDEFINE)
				m_AxisList[(int) axis] = eJoyStickAxisState.AXIS_DOWN;
			else if (m_AxisList[(int) axis] == eJoyStickAxisState.AXIS_DOWN)
				m_AxisList[(int) axis] = eJoyStickAxisState.AXIS_HOLD;
			else
				m_AxisList[(int) axis] = eJoyStickAxisState.AXIS_HOLD;
		}
		else
		{
			// Inside the dead zone, a held or just-pressed axis reports UP for one call and then
			// settles at UNDEFINE. Values 0.8, 0.8, 0.1, 0.1 starting from UNDEFINE give DOWN,
			// HOLD, UP, UNDEFINE.
			if (m_AxisList[(int) axis] == eJoyStickAxisState.AXIS_HOLD || m_AxisList[(int) axis] == eJoyStickAxisState.AXIS_DOWN)
				m_AxisList[(int) axis] = eJoyStickAxisState.AXIS_UP;
			else
				m_AxisList[(int) axis] = eJoyStickAxisState.AXIS_UNDEFINE;
		}
	}
	#endregion
}
