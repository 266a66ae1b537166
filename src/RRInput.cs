/*
 * A MonoBehaviour hub that owns the controller drivers chosen in Awake and answers queries across
 * all of them. Each frame, Update runs the update listeners, updates every controller and promotes
 * a controller showing new key activity to current. A touch switches the mode to touchscreen, and
 * with a touch listener a touch or mouse press clears every controller's activity flag. Key, axis
 * and availability queries scan the list in order. Most Bind and Unbind calls attach a delegate to
 * each controller's event, while the activity, touch and update delegates are held here. Static
 * helpers read the secondary touch surface as two square sticks.
 */
using System;
using System.Collections.Generic;
using RRPlugin;
using UnityEngine;

public class RRInput : MonoBehaviour {

	public enum eInputMode {
		Touchscreen,
		Devices,
		Qty
	}
	
	public enum eInputNavigation {
		Up = 0,
		Down,
		Left,
		Right,
		Qty
	}
	
	public enum eKey {
		Action0 = 0,
		Action1,
		Action2,
		Action3,
		Action4,
		Action5,
		Action6,
		Action7,
		Action8,
		Action9,
		Action10,
		Action11,
		Action12,
		Action13,
		Action14,
		Action15,
		Action16,
		Max
	}
	
	public enum eAxis {
		Axis0 = 0,
		Axis1,
		Axis2,
		Axis3,
		Axis4,
		Axis5,
		Axis6,
		Axis7,
		Axis8,
		Axis9,
		Max
	}

	private List<RRControllerBase> m_arControllers = new List<RRControllerBase>();
	private RRControllerBase.RRControllerBaiscEvent onUpdate;
	private RRControllerBase.RRControllerBoolEvent onActivity;
	private RRControllerBase.RRControllerBaiscEvent onTouch;
	public RRControllerBase.RRControllerEvent onNativeDeviceBack;
	
	private RRControllerBase m_curController = null;
	private eInputMode m_nInputMode;
	
	/// <summary>
	/// Indexed by eInputMode: Touchscreen gives true and Devices false. With only two entries, Qty
	/// falls outside the range.
	/// </summary>
	public static bool[] arInputModeHasUI = { true, false };
	private bool xamlDebug = false;

	/// <summary>
	/// Set on quit so the Instance getter stops warning while objects are torn down.
	/// </summary>
	private static bool m_appIsQuitting = false;

	static RRInput INSTANCE = null;
	public static RRInput Instance {
		get {
			// Returns null before Awake runs, and logs a warning in that case unless the app is
			// quitting.
			if (INSTANCE == null && m_appIsQuitting == false) {
				Debug.LogWarning("INSTANCE NULL - Forgot to init RRCore?");
			}
			return INSTANCE;
		}
	}
		
	public RRControllerBase CurrentController {
		get { return this.m_curController; }
	}
	
	public eInputMode InputMode {
		get { return this.m_nInputMode; }
	}
	
	void OnApplicationQuit()
	{
		m_appIsQuitting = true;
	}

	void Awake () {
		// Uses the same model test as RRControllerXperia's constructor, so the driver chosen here
		// matches the flag stored there.
		INSTANCE = this;
		
		bool isSonyEricssonDevice = false;
		if((SystemInfo.deviceModel.Contains("Sony Ericsson") && SystemInfo.deviceModel.Contains("R800")) || SystemInfo.deviceModel.Contains("Z1i"))
		{
			isSonyEricssonDevice = true;
		}
		
		// The Fire TV and the Xperia Play get their own driver alone. Elsewhere a pad driver (the HID
		// axes on the phones, the engine's default axis names on the desktop players) and the
		// keyboard stand side by side: KeyboardController looks the keyboard up, and a pad's removal
		// hands input to it.
		if (RREtcetera.IsAmazonFireTV()) {
			RRControllerAmazon ctrlAmazon = new RRControllerAmazon();
			this.m_arControllers.Add(ctrlAmazon);
		} else if (isSonyEricssonDevice) {
			RRControllerXperia ctrlXperia = new RRControllerXperia();
			this.m_arControllers.Add(ctrlXperia);
		} else {
			// Mobile players get the HID joystick driver and every other platform the plain
			// joystick one. The keyboard is added after it, so the pad wins first-match queries
			// such as GetAxis.
			RRControllerBase ctrlHIDJoystick = (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) ? (RRControllerBase)new RRControllerHIDJoystick () : new RRControllerJoystick ();
			this.m_arControllers.Add(ctrlHIDJoystick);
			this.m_arControllers.Add(new RRControllerKeyboard());
		}
	}
	
	void Update () {
			
		if (onUpdate != null) {
			onUpdate();
		}
		
		foreach (RRControllerBase controller in this.m_arControllers) {
			controller.Update();
		}
		
		// New activity is tracked only while an onActivity listener exists. A controller counts as
		// new when it has activity now but not before. Listeners get what HadActivity returns
		// before the flag is set, and then the controller becomes current. Several controllers can
		// turn new in one frame, and the last one wins.
		if (this.onActivity != null) {
			foreach (RRControllerBase controller in this.m_arControllers) {
				if (controller.HasActivity() && !controller.HadActivity()) {
					Debug.Log("new controller");
					onActivity(controller.HadActivity());
					controller.SetActivityState(true);
                    m_curController = controller;
				}
			}
		}
		
		// IsTouchBlocked returns false, so this block runs every frame.
		if(!IsTouchBlocked())
		{
			if (HasAnyTouch()) {
				this.m_nInputMode = eInputMode.Touchscreen;
			}
			
			if (onTouch != null) {
				// Clearing every activity flag here means the next key press is treated as new
				// activity again and can reclaim the current controller.
				if ((Input.GetMouseButtonDown(0) || HasAnyTouch())) {
					onTouch();
					ResetEverHadActivity();
				}
			}
		}
	}

    public static bool HasAnyTouch() {
        if (IsTouchBlocked()) {
            return false;
        } else {
            return (Input.touchCount > 0);
        }
    }

    public static bool IsTouchBlocked(){
        return false;
    }

    /// <summary>
    /// True only if some controller has had activity and some controller is available; these need
    /// not be the same controller. A missing instance gives false.
    /// </summary>
    public static bool AnyActiveController() {
        if (INSTANCE != null) {
            bool didAnyHaveActivity = INSTANCE.AnyControllerHadActivity();
            if (!didAnyHaveActivity) {
                return false;
            }
            foreach(RRControllerBase controller in INSTANCE.m_arControllers)
            {
                if(controller.IsAvailable()) {
                    return true;
                }
            }
        }
        return false;
    }
    
    /// <summary>
    /// Requires the current controller to have the given type and to report itself available at the
    /// moment of the call.
    /// </summary>
    public static bool IsActive(eControllerType type) {
        if (INSTANCE != null &&
            INSTANCE.m_curController != null &&
            INSTANCE.m_curController.Type() == type && 
            INSTANCE.m_curController.IsAvailable()) {
            return true;
        } else
        return false;
    }
    
	public static Vector2 LeftStick
	{
		get
		{
			return GetStick(0f, 0f);
		}
	}
	
	public static Vector2 RightStick
	{
		get
		{
			// The right region starts one surface height short of the right edge, so both regions
			// are squares whose side is the surface height.
			return GetStick(AndroidInput.secondaryTouchWidth-AndroidInput.secondaryTouchHeight, 0f);
		}
	}
	
	/// <summary>
	/// Returns the first secondary touch whose x lies in [zeroX, zeroX + height], scaled to -1..1
	/// with y flipped. Example: height 360, zeroX 0, touch at (90, 90) gives x = 90/360*2-1 = -0.5
	/// and y = -(90/360*2-1) = 0.5. Only x is bounded, so a touch at y 540 gives y = -2. With no
	/// enabled surface, or no touch in range, the result is zero.
	/// </summary>
	private static Vector2 GetStick(float zeroX, float zeroY)
	{
		if (AndroidInput.secondaryTouchEnabled) {
			for (int i = 0; i < AndroidInput.touchCountSecondary; i++) {

				Vector2 pos = AndroidInput.GetSecondaryTouch(i).position;
				if(pos.x < zeroX || pos.x > zeroX+AndroidInput.secondaryTouchHeight)
					continue;
				
				return new Vector2((pos.x-zeroX)/ AndroidInput.secondaryTouchHeight  * 2 - 1, ( ( pos.y-zeroY ) / AndroidInput.secondaryTouchHeight * 2 - 1) * -1);
			}
		}
		return Vector2.zero;
	}
	
	public bool AnyControllerHadActivity()
	{
		foreach(RRControllerBase controller in m_arControllers)
		{
			if(controller.HadActivity())
				return true;
		}
		
		return false;
	}
	
	private void ResetEverHadActivity () {
		// After this, HasActivity must turn true again before Update treats a controller as newly
		// active.
		foreach (RRControllerBase controller in this.m_arControllers) {
			controller.SetActivityState(false);
		}
	}
	
	public bool IsTouchDependant () {
		return RRInput.arInputModeHasUI[(int)this.m_nInputMode];
	}
	
	/// <summary>
	/// Are controllers active and usable
	/// </summary>
	/// <returns>Returns [true] when API users can use buttons and joysticks instead of touch, [false] when they need to use touch</returns>
	public bool IsInputAvailable () {
		// Same rule as the static AnyActiveController, applied to this instance.
		if (!AnyControllerHadActivity())
			return false;
		
		foreach (RRControllerBase controller in this.m_arControllers) {
			if (controller.IsAvailable())
				return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Relies on HasActivity, so for a driver like RRControllerXperia a held key counts only while
	/// its keypad is open.
	/// </summary>
	public bool AnyKey () {
		foreach (RRControllerBase controller in this.m_arControllers) {
			if (controller.HasActivity())
				return true;
		}
		return false;
	}
	
	public bool GetKey (RRInput.eKey nKey) {
		// True when any controller reports the key, so list order does not matter here.
		foreach (RRControllerBase controller in this.m_arControllers) {
			if (controller.GetKey(nKey))
				return true;
		}
		return false;
	}
	
	public bool GetKeyUp (RRInput.eKey nKey) {
		foreach (RRControllerBase controller in this.m_arControllers) {
			if (controller.GetKeyUp(nKey))
				return true;
		}
		return false;
	}
	
	public float GetAxis (RRInput.eAxis nAxis) {
		foreach (RRControllerBase controller in this.m_arControllers) {
            // The first controller in list order with a nonzero value wins, even if a later one
            // reports a larger value.
            if (Mathf.Abs(controller.GetAxis(nAxis)) > 0)
				return controller.GetAxis(nAxis);
		}
		return 0f;
	}
	
	/// <summary>
	/// Matches by Name(). When nothing matches, an error is logged and the current controller is
	/// kept.
	/// </summary>
	public void SetController (string name) {
		foreach (RRControllerBase controller in this.m_arControllers) {
			if (controller.Name().Equals(name)){
				this.m_curController = controller;
				return;
			}
		}
		Debug.LogError("Controller [" + name + "] not found!");
	}
	
	public void SetController(eControllerType type) {
		SetController(type.ToString());
	}
	
	/// <summary>
	/// Takes the first available controller of a different type; when none qualifies, the current
	/// controller is left unchanged.
	/// </summary>
	public void SetAnotherController(eControllerType type) {
		foreach (RRControllerBase controller in this.m_arControllers) {
			if ((controller.Type() != type) && controller.IsAvailable()){
				this.m_curController = controller;
				return;
			}
		}
	}

	public RRControllerBase GetController(eControllerType type) {
		return GetController(type.ToString ());
	}

	/// <summary>
	/// Returns null when no controller's Name() matches.
	/// </summary>
	public RRControllerBase GetController (string name) {
		foreach (RRControllerBase controller in this.m_arControllers) {
			if (controller.Name().Equals(name))
				return controller;
		}
		return null;
	}
	
	public void BindListenToActivity (RRControllerBase.RRControllerBoolEvent controllerEvent) {
		// Delegates combine, so binding the same handler twice makes it run twice per event.
		this.onActivity += controllerEvent;
	}
	
	public void UnbindListenToActivity (RRControllerBase.RRControllerBoolEvent controllerEvent) {
		this.onActivity -= controllerEvent;
	}
	
	public void BindListenToTouch (RRControllerBase.RRControllerBaiscEvent controllerEvent) {
		this.onTouch += controllerEvent;
	}
	
	public void UnbindListenToTouch (RRControllerBase.RRControllerBaiscEvent controllerEvent) {
		this.onTouch -= controllerEvent;
	}
	
	public void BindUpdateEvent (RRControllerBase.RRControllerBaiscEvent controllerEvent) {
		this.onUpdate += controllerEvent;
	}
	
	public void UnbindUpdateEvent (RRControllerBase.RRControllerBaiscEvent controllerEvent) {
		this.onUpdate -= controllerEvent;
	}
	
	/// <summary>
	/// Attaches to the controllers in the list at call time; the list is filled only in Awake, so
	/// binding before then reaches none.
	/// </summary>
	public void BindStartEvent (RRControllerBase.RRControllerEvent controllerEvent) {
		foreach (RRControllerBase controller in this.m_arControllers) {
			controller.onStart += controllerEvent;
		}
	}
	
	public void UnbindStartEvent (RRControllerBase.RRControllerEvent controllerEvent) {
		foreach (RRControllerBase controller in this.m_arControllers) {
			controller.onStart -= controllerEvent;
		}
	}
	
	public void BindSelectEvent (RRControllerBase.RRControllerEvent controllerEvent) {
		foreach (RRControllerBase controller in this.m_arControllers) {
			controller.onSelect += controllerEvent;
		}
	}
	
	public void UnbindSelectEvent (RRControllerBase.RRControllerEvent controllerEvent) {
		foreach (RRControllerBase controller in this.m_arControllers) {
			controller.onSelect -= controllerEvent;
		}
	}
	
	public void BindNavigateEvent (RRControllerBase.RRControllerNavEvent controllerNavEvent) {
		foreach (RRControllerBase controller in this.m_arControllers) {
			controller.onNavigation += controllerNavEvent;
		}
	}
	
	public void UnbindNavigateEvent (RRControllerBase.RRControllerNavEvent controllerNavEvent) {
		foreach (RRControllerBase controller in this.m_arControllers) {
			controller.onNavigation -= controllerNavEvent;
		}
	}
	
	public void BindOkEvent (RRControllerBase.RRControllerEvent controllerEvent) {
		foreach (RRControllerBase controller in this.m_arControllers) {
			controller.onOk += controllerEvent;
		}
	}
	
	public void UnbindOkEvent (RRControllerBase.RRControllerEvent controllerEvent) {
		foreach (RRControllerBase controller in this.m_arControllers) {
			controller.onOk -= controllerEvent;
		}
	}
	
	public void BindCancelEvent (RRControllerBase.RRControllerEvent controllerEvent) {
		foreach (RRControllerBase controller in this.m_arControllers) {
			controller.onCancel += controllerEvent;
		}
	}
	
	public void UnbindCancelEvent (RRControllerBase.RRControllerEvent controllerEvent) {
		foreach (RRControllerBase controller in this.m_arControllers) {
			controller.onCancel -= controllerEvent;
		}
	}
	
	public void BindActiveEvent (RRControllerBase.RRControllerEvent controllerEvent) {
		foreach (RRControllerBase controller in this.m_arControllers) {
			controller.onActive += controllerEvent;
		}
	}
	
	public void UnbindActiveEvent (RRControllerBase.RRControllerEvent controllerEvent) {
		foreach (RRControllerBase controller in this.m_arControllers) {
			controller.onActive -= controllerEvent;
		}
	}
	
	/// <summary>
	/// Raised by a controller when it stops being usable, as RRControllerXperia does when its
	/// keypad closes.
	/// </summary>
	public void BindInactiveEvent (RRControllerBase.RRControllerEvent controllerEvent) {
		foreach (RRControllerBase controller in this.m_arControllers) {
			controller.onInactive += controllerEvent;
		}
	}
	
	public void UnbindInactiveEvent (RRControllerBase.RRControllerEvent controllerEvent) {
		foreach (RRControllerBase controller in this.m_arControllers) {
			controller.onInactive -= controllerEvent;
		}
	}
	
	public void BindDeviceMenuEvent (RRControllerBase.RRControllerEvent controllerEvent) {
		foreach (RRControllerBase controller in this.m_arControllers) {
			controller.onDeviceMenu += controllerEvent;
		}
	}
	
	public void UnbindDeviceMenuEvent (RRControllerBase.RRControllerEvent controllerEvent) {
		foreach (RRControllerBase controller in this.m_arControllers) {
			controller.onDeviceMenu -= controllerEvent;
		}
	}
	
	public void BindDeviceBackEvent (RRControllerBase.RRControllerEvent controllerEvent) {
		foreach (RRControllerBase controller in this.m_arControllers) {
			controller.onDeviceBack += controllerEvent;
		}
	}
	
	public void UnbindDeviceBackEvent (RRControllerBase.RRControllerEvent controllerEvent) {
		foreach (RRControllerBase controller in this.m_arControllers) {
			controller.onDeviceBack -= controllerEvent;
		}
	}
	
	/// <summary>
	/// Handlers receive the new focus state; RRControllerXperia raises it only when hasWindowFocus
	/// changes.
	/// </summary>
	public void BindFocusEvent (RRControllerBase.RRControllerBoolEvent controllerFocusEvent) {
		foreach (RRControllerBase controller in this.m_arControllers) {
			controller.onFocusChange += controllerFocusEvent;
		}
	}
	
	public void UnbindFocusEvent (RRControllerBase.RRControllerBoolEvent controllerFocusEvent) {
		foreach (RRControllerBase controller in this.m_arControllers) {
			controller.onFocusChange -= controllerFocusEvent;
		}
	}

}
