using UnityEngine;

/// <summary>
/// Abstract controller base. To be derived from when adding new controllers.
/// Preferably abstract interfaces and classes are not included in hte RR namespace 
/// so the user doesn't have to deal with long types.
/// </summary>
public abstract class RRControllerBase
{
    /// <summary>
    /// Reused for every raise instead of building a new event each frame, since events fire
    /// repeatedly. Each raise resets its fields first, so marks left by one handler never carry
    /// into the next event.
    /// </summary>
    private eInputEvent evt;//因為每幀會重複call, 所以重複配置聞所以放在全局

    /// <summary>
    /// Lower than the 0.5 button dead zone, so a light stick push counts as activity before it
    /// counts as a press.
    /// </summary>
    private const float RRINPUT_MIN_AXIS_FOR_ACTIVITY = 0.25f;
    protected float m_axisButtonDeadZone = 0.5f; // Made this a variable so that different dead zones can be tested

    /// <summary>
    /// Applies only to navigation; OnNavigationChange records the time it is measured from.
    /// </summary>
    protected const float RRINPUT_NAVIGATE_DELAY = 0.1f; // Avoids UI controllers from activating as fast as user moves joystick
    
    /// <summary>
    /// Time.time of the last navigation that reached a listener; 0 means none since the last reset.
    /// </summary>
    protected float m_fLastNavigateTime;
    protected bool m_hadActivity;

    protected static bool HasNamedJoystick(string[] names)
    {
        for (int i = 0; i < names.Length; i++)
        {
            if (!string.IsNullOrEmpty(names[i]))
            {
                return true;
            }
        }
        return false;
    }

    #region Unity Input event declaration

    // Controller events
    public delegate void RRControllerBaiscEvent();
    public delegate void RRControllerBoolEvent(bool nBool);
    /// <summary>
    /// Handlers get the event by ref so they can set isDirty, which the raiser and the other
    /// handlers of the same event then see.
    /// </summary>
    public delegate void RRControllerEvent(ref eInputEvent evt);
    public delegate void RRControllerNavEvent(RRInput.eInputNavigation nDirection, ref eInputEvent evt);

    // Navigation
    public event RRControllerEvent onOk;
    public event RRControllerEvent onCancel;
    public event RRControllerEvent onStart;
    public event RRControllerEvent onSelect;

    // Status
    public event RRControllerEvent onActive;
    public event RRControllerEvent onInactive;
    public event RRControllerEvent onDeviceMenu;
    public event RRControllerEvent onDeviceBack;
    public event RRControllerNavEvent onNavigation;
    public event RRControllerBoolEvent onFocusChange;
    #endregion
    /// <summary>
    /// Name of the controller.
    /// </summary>
    /// <returns>The name.</returns>
    public abstract string Name();

    /// <summary>
    /// Determines whether this instance is available, e.g., HID controllers might not be plugged in
    /// </summary>
    /// <returns><c>true</c> if this instance is available; otherwise, <c>false</c>.</returns>
    public abstract bool IsAvailable();

    /// <summary>
    /// Determines whether this instance is UI dependant. UI dependant input is handled in a UI context, e.g., UI buttons can only be activated using touch.
    /// The UINJoy controller is an example of a UI dependant controller - as it uses UINJoy to do its thang :)
    /// </summary>
    /// <returns><c>true</c> if this instance is UI dependant; otherwise, <c>false</c>.</returns>
    public abstract bool IsUIDependant();
    
    /// <summary>
    /// Gets the type.
    /// </summary>
    /// <returns>The type.</returns>
    public abstract eControllerType Type();

    /// <summary>
    /// Updates the specified controller.
    /// </summary>
    public virtual void Update()
    {
    }

    
    // ****************
    // Unity Input Replacements
    // ****************

    // Default action names defined in InputManager
    protected static string[] arDefaultActionNames = {
    "joystick button 0", /* 0 */
    "joystick button 1", /* 1 */
    "joystick button 2", /* 2 */
    "joystick button 3", /* 3 */
    "joystick button 4", /* 4 */
    "joystick button 5", /* 5 */
    "joystick button 6", /* 6 */
    "joystick button 7", /* 7 */
    "joystick button 8", /* 8 */
    "joystick button 9", /* 9 */
    "joystick button 10", /* 10 */
    "joystick button 11", /* 11 */
    "joystick button 12", /* 12 */
    "joystick button 13", /* 13 */
    "joystick button 14", /* 14 */
    "joystick button 15", /* 15 */
    "joystick button 16"  /* 16 */
    
    };

    // Keys
    public virtual bool GetKey(RRInput.eKey nKey)
    {
        // Check if valid action name
        if (arDefaultActionNames[(int)nKey] .Equals(string.Empty))
            return false;

        // Grab UnityKey
        return Input.GetKey(arDefaultActionNames[(int)nKey]);
    }
    
    /// <summary>
    /// An empty action name is treated as unmapped and reads as not released. The key value must
    /// index into arDefaultActionNames (0-16) or the lookup throws.
    /// </summary>
    public virtual bool GetKeyUp(RRInput.eKey nKey)
    {
        // Check if valid action name
        if (arDefaultActionNames[(int)nKey].Equals(string.Empty))
            return false;

        // Grab UnityKey
        return Input.GetKeyUp(arDefaultActionNames[(int)nKey]);
    }

    /// <summary>
    /// Same rules as GetKeyUp: empty name means false, and the index must stay within the table.
    /// </summary>
    public virtual bool GetKeyDown(RRInput.eKey nKey)
    {
        // Check if valid action name
        if (arDefaultActionNames[(int)nKey].Equals(string.Empty))
            return false;

        // Grab UnityKey
        return Input.GetKeyDown(arDefaultActionNames[(int)nKey]);
    }

    // Axis
    protected static string[] arDefaultAxisNames = {
    "Horizontal", /* 0 */
    "Vertical", /* 1 */
    "Horizontal2", /* 2 */
    "Vertical2", /* 3 */
    "Horizontal3", /* 4 */
    "Vertical3", /* 5 */
    string.Empty, /* 6 */
    string.Empty, /* 7 */
    string.Empty, /* 8 */
    string.Empty  /* 9 */
    };

    public virtual float GetAxis(RRInput.eAxis nAxis)
    {
        // Entries 6-9 are empty, so those axes always read 0 and never count as activity.
        if (arDefaultAxisNames[(int)nAxis].Equals(string.Empty))
            return 0.0f;
        
        return Input.GetAxis(arDefaultAxisNames[(int)nAxis]);
    }
    
    // Activity Detection
    public virtual bool HasActivity()
    {
        // Key activity is tested first, so axes are polled only when no key went down this frame.
        return HasKeyActivity() || HasAxisActivity();
    }

    public virtual bool HasAxisActivity()
    {
        // Polls every axis up to eAxis.Max. Each one needs an entry in arDefaultAxisNames, or an
        // override of GetAxis, to avoid going out of range.
        for (int i = 0; i < (int)RRInput.eAxis.Max; ++i)
        {
            // Uses the absolute value, so either stick direction beyond 0.25 counts.
            if (Mathf.Abs(GetAxis((RRInput.eAxis)i)) > RRINPUT_MIN_AXIS_FOR_ACTIVITY)
            {
                return true;
            }
        }
        return false;
    }

    public virtual bool HadActivity()
    {
        return m_hadActivity;
    }

    public virtual void SetActivityState(bool value)
    {
        m_hadActivity = value;
    }

    /// <summary>
    /// Uses GetKeyDown, so only the frame a key goes down counts. A held key stops counting after
    /// that frame.
    /// </summary>
    public virtual bool HasKeyActivity()
    {
        for (int i = 0; i < (int)RRInput.eKey.Max; ++i)
        {
            if (GetKeyDown((RRInput.eKey)i))
            {
                return true;
            }
        }
        return false;
    }
    
    protected void ResetNavigationTimer()
    {
        // Zero means no navigation has been recorded since the reset.
        m_fLastNavigateTime = 0f;
    }

    // Pass on events
    protected void OnOk(eControllerType type)
    {
        // Cleared before raising, so the event does not start out marked dirty from an earlier
        // raise.
        evt.isDirty = false;
        evt.controllerType = type;

        if (onOk != null)
            onOk(ref evt);
    }
    
    protected void OnCancel(eControllerType type)
    {
        evt.isDirty = false;
        evt.controllerType = type;

        if (onCancel != null)
            onCancel(ref evt);
    }

    protected void OnStart(eControllerType type)
    {
        evt.isDirty = false;
        evt.controllerType = type;

        if (onStart != null)
            onStart(ref evt);
    }

    protected void OnSelect(eControllerType type)
    {
        evt.isDirty = false;
        evt.controllerType = type;

        if (onSelect != null)
            onSelect(ref evt);
    }

    protected void OnActive(eControllerType type)
    {
        evt.isDirty = false;
        evt.controllerType = type;

        if (onActive != null)
            onActive(ref evt);
    }
    
    protected void OnInactive(eControllerType type)
    {
        evt.isDirty = false;
        evt.controllerType = type;
        if (onInactive != null)
            onInactive(ref evt);
    }

    protected void OnDeviceMenu(eControllerType type)
    {
        evt.isDirty = false;
        evt.controllerType = type;

        if (onDeviceMenu != null)
            onDeviceMenu(ref evt);
    }

    /// <summary>
    /// Public, unlike the other raisers, so it can be called from outside the controller.
    /// </summary>
    public void OnDeviceBack(eControllerType type)
    {
        evt.isDirty = false;
        evt.controllerType = type;

        if (onDeviceBack != null)
            onDeviceBack(ref evt);
    }

    protected void OnFocusChange(bool focusState)
    {
        if (onFocusChange != null)
            onFocusChange(focusState);
    }

    protected void OnNavigationChange(RRInput.eInputNavigation nDirection, ref eInputEvent evt)
    {
        if (onNavigation != null)
        {
            // The time is stored only when someone listens, so an unheard navigation does not move
            // the timer.
            onNavigation(nDirection, ref evt);
            m_fLastNavigateTime = Time.time;
        }
    }
}
