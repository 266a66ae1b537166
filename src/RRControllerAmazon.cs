/*
 * Tracks whether a joystick is present by polling Unity's joystick name list every 120 Update
 * calls, and switches RRInput's active controller when that presence changes. While connected,
 * Update turns button releases into ok, cancel and start callbacks, and turns stick and d-pad
 * movement into one-shot navigation events. Axis0 and Axis1 each merge the stick and the d-pad,
 * and ProcessAxisInput keeps a small per-axis state machine in m_AxisList. Update must run
 * ProcessAxisInput on each axis before it reads GetAxisKeyDown, so that navigation sees this
 * frame's press state.
 */
using System;
using UnityEngine;

public class RRControllerAmazon : RRControllerBase
{
    public enum eJoyStickAxisState
    {
        AXIS_UP,
        AXIS_HOLD,
        AXIS_DOWN,
        AXIS_UNDEFINE
    }
    // define
    private const int   m_updateTotalCnt = 120;

    #region button def
    // button
    private const string	c_szOllie 		= "joystick button 0";
    private const string	c_szGrab  		= "joystick button 2";
    private const string	c_szGrind 		= "joystick button 3";
    private const string	c_szKick  		= "joystick button 1";
    private const string	c_szPause 		= "joystick button 7";
    private const string	c_szSelect 		= "joystick button 8";

    // axis
    private const string	c_szUpperLeftAxisHor    = "Horizontal";
    private const string	c_szUpperLeftAxisVert   = "Vertical";

    private const string	c_szDpadAxisHor         = "Horizontal3";
    private const string	c_szDpadAxisVert        = "Vertical3";

    private const string	c_szTriggerLeft_7th	  = "7th_Axis";
    private const string	c_szTriggerRight_8th   = "8th_Axis";

    private const string	c_szLeftTrigger	        = "AmazonLeftTrigger";
    private const string	c_szRightTrigger        = "AmazonRightTrigger";
    #endregion button def

    // variable
    private bool                    m_isConnected = false;
    /// <summary>
    /// Starts at 0, so the first Update call polls at once: --0 gives -1, which is &lt;= 0.
    /// </summary>
    private int                     m_updateCnt;
    /// <summary>
    /// Indexed by (int)RRInput.eAxis, so it holds 10 entries. Slots the constructor leaves alone
    /// start at AXIS_UP, the enum's zero value.
    /// </summary>
    private eJoyStickAxisState[] m_AxisList = new eJoyStickAxisState[10];

    //다른 컨트롤러와 연계로 할당
    eInputEvent evt = new eInputEvent();
    public RRControllerAmazon()
    {
        // The four axes that Update processes start as released (AXIS_UNDEFINE), so the first push
        // past the dead zone becomes AXIS_DOWN.
        m_AxisList[(int)RRInput.eAxis.Axis0] = RRControllerAmazon.eJoyStickAxisState.AXIS_UNDEFINE;
        m_AxisList[(int)RRInput.eAxis.Axis4] = RRControllerAmazon.eJoyStickAxisState.AXIS_UNDEFINE;

        m_AxisList[(int)RRInput.eAxis.Axis1] = RRControllerAmazon.eJoyStickAxisState.AXIS_UNDEFINE;
        m_AxisList[(int)RRInput.eAxis.Axis5] = RRControllerAmazon.eJoyStickAxisState.AXIS_UNDEFINE;
    }
    static public bool IsJoystickConnected()
    {
        // Counts any reported joystick name, while Update also needs HasNamedJoystick to accept
        // the list.
        return Input.GetJoystickNames().Length > 0;
    }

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
        // Reports activity only while connected. Then any key, or the base class's axis check,
        // counts.
        return IsAvailable() && (Input.anyKey || HasAxisActivity());
    }

    public override void Update()
    {
        // back
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            OnDeviceBack(Type());
        }

        // Polling is throttled: with 120 as the total, the name list is read once every 120
        // frames.
        if (--m_updateCnt <= 0)
        {
            m_updateCnt = m_updateTotalCnt;

            string[] nameList = Input.GetJoystickNames();
            // Only a change of state acts. Connecting makes this the current controller and raises
            // OnActive, and disconnecting hands control to another controller. A null list changes
            // nothing.
            if (false == m_isConnected && nameList != null && HasNamedJoystick(nameList))
            {
                m_isConnected = true;

                // change controller
                RRInput.Instance.SetController(Type());

                // call delegate
                OnActive(Type());
            }
            else if (true == m_isConnected && nameList != null && !HasNamedJoystick(nameList))
            {
                m_isConnected = false;

                // change controller
                RRInput.Instance.SetAnotherController(Type());
            }

            Debug.Log(GetType() +" isConnected =" + m_isConnected + " Type: " + Type());
        }

        // Button and axis handling below run only while connected.
        if (false == m_isConnected)
        {
            return;
        }

        // check button input
        // ok
        if (GetKeyUp(RRInput.eKey.Action4) || GetKeyUp(RRInput.eKey.Action9))
        {
            OnOk(Type());
        }
            // cancel
        else if (GetKeyUp(RRInput.eKey.Action7))
        {
            OnCancel(Type());
        }

        // start
        if (GetKeyUp(RRInput.eKey.Action8) || Input.GetKeyUp(KeyCode.Menu))
        {
            OnStart(Type());
        }
            // menu
        else if (GetKeyUp(RRInput.eKey.Action0))
        {
        }
        //axis input handle
        //X 축 액시스 처리
        ProcessAxisInput(RRInput.eAxis.Axis0, GetAxis(RRInput.eAxis.Axis0));
        ProcessAxisInput(RRInput.eAxis.Axis1, GetAxis(RRInput.eAxis.Axis1));

        ProcessAxisInput(RRInput.eAxis.Axis4, GetAxis(RRInput.eAxis.Axis4));
        ProcessAxisInput(RRInput.eAxis.Axis5, GetAxis(RRInput.eAxis.Axis5));

        // && binds tighter than ||, so each axis pairs its own down state with its own sign. Left
        // is tested first, so it wins if both sides register in one frame.
        if (GetAxisKeyDown(RRInput.eAxis.Axis0) && GetAxis(RRInput.eAxis.Axis0) < -0.5f || GetAxisKeyDown(RRInput.eAxis.Axis4) && GetAxis(RRInput.eAxis.Axis4) < -0.5f)
        {
            evt.isDirty = false;
            evt.controllerType = Type();
            OnNavigationChange(RRInput.eInputNavigation.Left, ref evt);
        }
        else if (GetAxisKeyDown(RRInput.eAxis.Axis0) && GetAxis(RRInput.eAxis.Axis0) > 0.5f || GetAxisKeyDown(RRInput.eAxis.Axis4) && GetAxis(RRInput.eAxis.Axis4) > 0.5f)
        {
            evt.isDirty = false;
            evt.controllerType = Type();
            OnNavigationChange(RRInput.eInputNavigation.Right, ref evt);
        }

        //Y 축 액시스 처리
        if (GetAxisKeyDown(RRInput.eAxis.Axis1) && GetAxis(RRInput.eAxis.Axis1) > 0.5f || GetAxisKeyDown(RRInput.eAxis.Axis5) && GetAxis(RRInput.eAxis.Axis5) > 0.5f)
        {
            evt.isDirty = false;
            evt.controllerType = Type();
            OnNavigationChange(RRInput.eInputNavigation.Up, ref evt);
        }
        else if (GetAxisKeyDown(RRInput.eAxis.Axis1) && GetAxis(RRInput.eAxis.Axis1) < -0.5f || GetAxisKeyDown(RRInput.eAxis.Axis5) && GetAxis(RRInput.eAxis.Axis5) < -0.5f)
        {
            evt.isDirty = false;
            evt.controllerType = Type();
            OnNavigationChange(RRInput.eInputNavigation.Down, ref evt);
        }
    }

    public override bool GetKey(RRInput.eKey nKey)
    {
        // Keys other than Action4 through Action9 have no button and read as false.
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

            case RRInput.eKey.Action9:
                return Input.GetKey(c_szSelect);
        }

        return false;
    }

    public override bool GetKeyUp(RRInput.eKey nKey)
    {
        // Same mapping as GetKey, but true only on the frame the button is released.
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

            case RRInput.eKey.Action9:
                return Input.GetKeyUp(c_szSelect);
        }

        return false;
    }

    public override bool GetKeyDown(RRInput.eKey nKey)
    {
        // Same mapping as GetKey, but true only on the frame the button is pressed.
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

            case RRInput.eKey.Action9:
                return Input.GetKeyDown(c_szSelect);
        }

        return false;
    }

    public override float GetAxis(RRInput.eAxis nAxis)
    {
        // The stick and the d-pad are summed, then clamped. A stick at 0.8 plus a d-pad at 1 gives
        // 1.8, which clamps to 1. A stick at 0.8 plus a d-pad at -1 gives -0.2.
        if (nAxis == RRInput.eAxis.Axis0)
        {
            float val = 0.0f;
            val = Input.GetAxis(c_szUpperLeftAxisHor);
            val += Input.GetAxis(c_szDpadAxisHor);
            return Mathf.Clamp(val, -1f, 1f);
        }
        else if (nAxis == RRInput.eAxis.Axis1)
        {
            float val = 0.0f;
            val = Input.GetAxis(c_szUpperLeftAxisVert);
            val += Input.GetAxis(c_szDpadAxisVert);
            return Mathf.Clamp(val, -1f, 1f);
        }
        else
        {
            // Every other axis is read by the base class.
            return base.GetAxis(nAxis);
        }
    }

    /// <summary>
    /// True only while the axis stays past the dead zone after its first frame.
    /// </summary>
    private bool GetAxisKey(RRInput.eAxis axis)
    {
        if (m_AxisList[(int)axis] == eJoyStickAxisState.AXIS_HOLD)
            return true;
        else
            return false;
    }

    /// <summary>
    /// True only on the single frame after ProcessAxisInput first sees the axis past the dead zone.
    /// </summary>
    private bool GetAxisKeyDown(RRInput.eAxis axis)
    {
        if (m_AxisList[(int)axis] == eJoyStickAxisState.AXIS_DOWN)
            return true;
        else
            return false;
    }

    /// <summary>
    /// True on the frame after a held axis returns to about zero.
    /// </summary>
    private bool GetAxisKeyUp(RRInput.eAxis axis)
    {
        if (m_AxisList[(int)axis] == eJoyStickAxisState.AXIS_UP)
            return true;
        else
            return false;
    }

    private void ProcessAxisInput(RRInput.eAxis axis, float value, float deadZone = 0.5f)
    {
    // Traced with the default 0.5 dead zone. From UNDEFINE, a value of 0.8 moves the axis to DOWN,
    // and on the next call it moves to HOLD. If a held value drops to about 0, the axis goes to
    // UP. If it sits at 0.3, which is neither past the dead zone nor zero, the axis falls back to
    // UNDEFINE. UP and DOWN always leave after one call. A press seen while in UP first resets to
    // UNDEFINE, so it needs one more frame to reach DOWN.
    if (Mathf.Abs(value) > deadZone && m_AxisList[(int)axis] == eJoyStickAxisState.AXIS_DOWN)
            m_AxisList[(int)axis] = eJoyStickAxisState.AXIS_HOLD;
        else if (Mathf.Abs(value) > deadZone && m_AxisList[(int)axis] == eJoyStickAxisState.AXIS_UNDEFINE)
            m_AxisList[(int)axis] = eJoyStickAxisState.AXIS_DOWN;
        else if (Mathf.Approximately(value, 0) && m_AxisList[(int)axis] == eJoyStickAxisState.AXIS_HOLD)
            m_AxisList[(int)axis] = eJoyStickAxisState.AXIS_UP;
        else if (m_AxisList[(int)axis] == eJoyStickAxisState.AXIS_HOLD && Mathf.Abs(value) > deadZone)
            m_AxisList[(int)axis] = eJoyStickAxisState.AXIS_HOLD;
        else
            m_AxisList[(int)axis] = eJoyStickAxisState.AXIS_UNDEFINE;
    }
}
