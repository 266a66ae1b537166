/*
 * Reads an HID joystick or gamepad through Unity's Input manager and turns its input into the base
 * controller's events. Update runs once per frame. It checks for a connected pad every 120 calls
 * and reports connection changes to RRInput. It then maps button releases to Ok, Cancel and Start,
 * and maps stick or D-pad pushes to navigation. Navigation uses a per-axis state array that
 * ProcessAxisInput advances each frame, so one push raises one navigation event instead of one per
 * frame. Button queries map game actions to fixed joystick button names instead of using the base
 * class table.
 */
using UnityEngine;

/// <summary>
/// Human Interface device (HID) Joystick / Gamepad controller.
/// </summary>
public class RRControllerHIDJoystick : RRControllerBase
{
    eInputEvent evtHID;//因為每幀會重複call, 所以重複配置聞所以放在全局
    /// <summary>
    /// Number of Update calls between joystick name polls. m_updateCnt starts at 0, so the first
    /// Update polls at once and later polls happen every 120th call.
    /// </summary>
    private const int m_updateTotalCnt = 120;

    //HID Joystick Gamepad 
    private const string c_szJump = "joystick button 0"; // A - Xbox 360 Gamepad
    private const string c_szGrind = "joystick button 3"; // Y - Xbox 360 Gamepad
    private const string c_szGrabFront = "joystick button 2"; // X - Xbox 360 Gamepad
    private const string c_szGrabBack = "joystick button 1"; // B - Xbox 360 Gamepad
    private const string c_szStart = "joystick button 7"; // Start - Xbox 360 Gamepad

    private const string c_szUpperLeftAxisHor = "Horizontal";
    private const string c_szUpperLeftAxisVert = "Vertical";

    private const string c_szDpadAxisHor = "5th_Axis";
    private const string c_szDpadAxisVert = "6th_Axis";

    private const string c_szTriggerLeft_7th = "7th_Axis";
    private const string c_szTriggerRight_8th = "8th_Axis";

    private const string c_szTriggerLeft_12th = "12th_Axis";
    private const string c_szTriggerRight_13th = "13th_Axis";

    /// <summary>
    /// Per-axis edge state set by ProcessAxisInput: DOWN is the first frame past the dead zone,
    /// HOLD covers the frames after it, UP is the frame the axis returns to zero, and UNDEFINE is
    /// idle.
    /// </summary>
    public enum eJoyStickAxisState
    {
        AXIS_UP,
        AXIS_HOLD,
        AXIS_DOWN,
        AXIS_UNDEFINE,
    }
    private bool m_isConnected;
    private int m_updateCnt;
    /// <summary>
    /// Entries other than Axis0 and Axis1 keep AXIS_UP, the enum's zero value, and ProcessAxisInput
    /// is not called for them.
    /// </summary>
    private eJoyStickAxisState[] m_AxisList = new eJoyStickAxisState[(int)RRInput.eAxis.Max];

    public RRControllerHIDJoystick() :
        base()
    {
        // Starting in UNDEFINE lets the very first push past the dead zone register as DOWN on
        // that frame.
        m_AxisList[(int)RRInput.eAxis.Axis0] = eJoyStickAxisState.AXIS_UNDEFINE;
        m_AxisList[(int)RRInput.eAxis.Axis1] = eJoyStickAxisState.AXIS_UNDEFINE;
    }
    /// <summary>
    /// Counts every entry Unity reports, empty names included, whereas the polling in Update needs
    /// at least one non-empty name.
    /// </summary>
    public static bool IsJoystickConnected()
    {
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
        return eControllerType.HID;
    }

    /// <summary>
    /// Unlike the base version, this returns false whenever the pad is not connected, whatever the
    /// buttons report.
    /// </summary>
    public override bool HasActivity()
    {
        return IsAvailable() && (HasKeyActivity() || HasAxisActivity());
    }

    public override void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))//從android back事件觸發
        {
            OnDeviceBack(Type());
        }

        // The counter drops on every call; once it reaches zero or below, it is refilled and the
        // joystick names are read.
        if (--m_updateCnt <= 0)     // detect whether joystick is connected every frame might take too much time 
        {
            m_updateCnt = m_updateTotalCnt;
            // Check if joystick is connected
            string[] controllerNames = Input.GetJoystickNames();
            // Acts only on a change of state: a newly seen named joystick makes HID the current
            // controller through RRInput and fires OnActive.
            if (!m_isConnected && controllerNames != null && HasNamedJoystick(controllerNames))
            {
                m_isConnected = true;
                RRInput.Instance.SetController(Type());
                OnActive(Type());
            }
            //user disnonnect the controller, but has plug-in keyboard or using touch pad
            else if (m_isConnected && controllerNames != null && !HasNamedJoystick(controllerNames))
            {
                // Losing every named joystick hands control to another controller through RRInput;
                // OnInactive is not raised here.
                m_isConnected = false;
                RRInput.Instance.SetAnotherController(Type());
            }
        }
        // Escape is handled above this check, so the device-back event is raised even with no pad
        // connected.
        if (!m_isConnected)
        {
            return;
        }
        // Actions fire on release. If Jump and GrabBack are released in the same frame, only Ok is
        // raised. Start is checked separately and can fire alongside either.
        if (Input.GetKeyUp(c_szJump))
        {
            OnOk(Type());
        }
        else if (Input.GetKeyUp(c_szGrabBack))
        {
            OnCancel(Type());
        }
        // GetKeyUp for Action8 is also true when Pause or Return is released, so keyboard keys can
        // raise Start.
        if (GetKeyUp(RRInput.eKey.Action8))
        {
            OnStart(Type());
        }
        // Both axis states must be advanced before the checks below, which pass only on the frame
        // an axis enters AXIS_DOWN. GetAxis is read again afterwards, but Unity returns the same
        // value within a frame.
        ProcessAxisInput(RRInput.eAxis.Axis0, GetAxis(RRInput.eAxis.Axis0), m_axisButtonDeadZone);
        ProcessAxisInput(RRInput.eAxis.Axis1, GetAxis(RRInput.eAxis.Axis1), m_axisButtonDeadZone);
        // With the default dead zone of 0.5, AXIS_DOWN already means the magnitude passed 0.5, so
        // the sign picks the direction. evtHID is reset before each call because handlers receive
        // it by reference. For example, Axis0 going 0, 0.8, 0.9 raises Right once, on the 0.8
        // frame.
        if (GetAxisKeyDown(RRInput.eAxis.Axis0) && GetAxis(RRInput.eAxis.Axis0) < -0.5f)
        {
            evtHID.isDirty = false;
            evtHID.controllerType = Type();
            OnNavigationChange(RRInput.eInputNavigation.Left, ref evtHID);
        }
        else if (GetAxisKeyDown(RRInput.eAxis.Axis0) && GetAxis(RRInput.eAxis.Axis0) > 0.5f)
        {
            evtHID.isDirty = false;
            evtHID.controllerType = Type();
            OnNavigationChange(RRInput.eInputNavigation.Right, ref evtHID);
        }
        // For Axis1 a positive value means Up; GetAxis has already flipped the D-pad's vertical
        // sign.
        if (GetAxisKeyDown(RRInput.eAxis.Axis1) && GetAxis(RRInput.eAxis.Axis1) > 0.5f)
        {
            evtHID.isDirty = false;
            evtHID.controllerType = Type();
            OnNavigationChange(RRInput.eInputNavigation.Up, ref evtHID);
        }
        else if (GetAxisKeyDown(RRInput.eAxis.Axis1) && GetAxis(RRInput.eAxis.Axis1) < -0.5f)
        {
            evtHID.isDirty = false;
            evtHID.controllerType = Type();
            OnNavigationChange(RRInput.eInputNavigation.Down, ref evtHID);
        }
    }

    /// <summary>
    /// Only Action4 to Action8 map to buttons; any other key returns false instead of falling back
    /// to the base name table.
    /// </summary>
    public override bool GetKey(RRInput.eKey nKey)
    {
        switch (nKey)
        {
            case RRInput.eKey.Action4: // jump
                return Input.GetKey(c_szJump);

            case RRInput.eKey.Action5: // grab (comb)
                return Input.GetKey(c_szGrabFront);

            case RRInput.eKey.Action7: // grab
                return Input.GetKey(c_szGrabBack);

            case RRInput.eKey.Action6: // grind
                return Input.GetKey(c_szGrind);

            case RRInput.eKey.Action8: // pause menu
                return Input.GetKey(c_szStart) || Input.GetKey(KeyCode.Pause) || Input.GetKey(KeyCode.Return);

            default:
                return false;
        }
    }

    public override bool GetKeyUp(RRInput.eKey nKey)
    {
        switch (nKey)
        {
            case RRInput.eKey.Action4://jump
                return Input.GetKeyUp(c_szJump);

            case RRInput.eKey.Action5://grab comb
                return Input.GetKeyUp(c_szGrabFront);

            case RRInput.eKey.Action7://grab
                return Input.GetKeyUp(c_szGrabBack);
            case RRInput.eKey.Action6://grind
                return Input.GetKeyUp(c_szGrind);
            case RRInput.eKey.Action8://pause menu
                return Input.GetKeyUp(c_szStart) || Input.GetKeyUp(KeyCode.Pause) || Input.GetKeyUp(KeyCode.Return);
            default:
                return false;
        }
    }

    public override bool GetKeyDown(RRInput.eKey nKey)
    {
        switch (nKey)
        {
            case RRInput.eKey.Action4://jump
                return Input.GetKeyDown(c_szJump);

            case RRInput.eKey.Action5://grab comb
                return Input.GetKeyDown(c_szGrabFront);

            case RRInput.eKey.Action7://grab
                return Input.GetKeyDown(c_szGrabBack);
            case RRInput.eKey.Action6://grind
                return Input.GetKeyDown(c_szGrind);
            case RRInput.eKey.Action8://pause menu
                return Input.GetKeyDown(c_szStart) || Input.GetKeyDown(KeyCode.Pause) || Input.GetKeyDown(KeyCode.Return);
            default:
                return false;
        }
    }

    /// <summary>
    /// Adds the left stick and the D-pad for the same direction and clamps the sum to -1..1. For
    /// example, stick 0.7 plus D-pad 1 gives 1.7, which is clamped to 1. Other axes use the base
    /// table.
    /// </summary>
    public override float GetAxis(RRInput.eAxis nAxis)
    {
        if (nAxis == RRInput.eAxis.Axis0)
        {
            float value = Input.GetAxis(c_szUpperLeftAxisHor);
            float valueRightDpad = Input.GetAxis(c_szDpadAxisHor);
            value += (valueRightDpad);
            return Mathf.Clamp(value, -1.0f, 1.0f);
        }
        if (nAxis == RRInput.eAxis.Axis1)
        {
            float value = Input.GetAxis(c_szUpperLeftAxisVert);

            // The D-pad vertical value is negated before it is added, so it counts with the
            // opposite sign to its raw axis.
            float valueRightDpad = Input.GetAxis(c_szDpadAxisVert) * -1.0f;

            value = value + valueRightDpad;
            return Mathf.Clamp(value, -1.0f, 1.0f);
        }


        return base.GetAxis(nAxis);
    }

    #region Axis : key down , key hold , key up
    private bool GetAxisKey(RRInput.eAxis axis)
    {
        if (m_AxisList[(int)axis] == eJoyStickAxisState.AXIS_HOLD)
        {
            return true;
        }
        return false;
    }

    private bool GetAxisKeyDown(RRInput.eAxis axis)
    {
        if (m_AxisList[(int)axis] == eJoyStickAxisState.AXIS_DOWN)
        {
            return true;
        }
        return false;
    }

    private bool GetAxisKeyUp(RRInput.eAxis axis)
    {
        if (m_AxisList[(int)axis] == eJoyStickAxisState.AXIS_UP)
        {
            return true;
        }
        return false;
    }
    #endregion


    /// <summary>
    /// Advances one axis by one step per call. With a dead zone of 0.5, values 0.8, 0.9, 0.9, 0
    /// give DOWN, HOLD, HOLD, UP, and the next call returns to UNDEFINE, so DOWN lasts exactly one
    /// frame per push.
    /// </summary>
    private void ProcessAxisInput(RRInput.eAxis axis, float value, float deadZone)
    {
        if (Mathf.Abs(value) > deadZone && m_AxisList[(int)axis] == eJoyStickAxisState.AXIS_DOWN)
        {
            m_AxisList[(int)axis] = eJoyStickAxisState.AXIS_HOLD;
        }
        else if (Mathf.Abs(value) > deadZone && m_AxisList[(int)axis] == eJoyStickAxisState.AXIS_UNDEFINE)
        {
            m_AxisList[(int)axis] = eJoyStickAxisState.AXIS_DOWN;
        }
        else if (Mathf.Approximately(value, 0f) && m_AxisList[(int)axis] == eJoyStickAxisState.AXIS_HOLD)
        {
            m_AxisList[(int)axis] = eJoyStickAxisState.AXIS_UP;
        }
        else if (m_AxisList[(int)axis] == eJoyStickAxisState.AXIS_HOLD && Mathf.Abs(value) > deadZone)
        {
            m_AxisList[(int)axis] = eJoyStickAxisState.AXIS_HOLD;
        }
        else
        {
            // Anything else resets the axis to UNDEFINE. This includes a held axis easing to a
            // nonzero value inside the dead zone, which skips UP. A fresh push past the dead zone
            // then becomes DOWN again.
            m_AxisList[(int)axis] = eJoyStickAxisState.AXIS_UNDEFINE;
        }
    }
}
