/*
 * Drives a device whose game keypad can be shown or hidden, mapping its arrow, joystick-button and
 * keyboard key codes onto the shared RRInput action keys and reading its analog pads through
 * RRInput.LeftStick. The constructor checks the device model, stores the result in PlayerPrefsExt,
 * and captures the current Android activity and its resource configuration. Each frame, Update
 * raises the back event on Escape. On a matching model it then polls window focus and reads the
 * configuration's navigationHidden value to decide whether the keypad is open. It switches
 * RRInput's current controller when the keypad opens or closes, and turns key releases into
 * navigation, ok, cancel, start and select events.
 */
using UnityEngine;
using RRPlugin;

public class RRControllerXperia : RRControllerBase
{
    /// <summary>
    /// True while the last navigationHidden read was 1. It is the whole answer of IsAvailable and
    /// also gates HasActivity and the key-release events in Update.
    /// </summary>
    private bool mKeypadVisible = false;
	/// <summary>
	/// Last seen result of hasWindowFocus; Update compares against it so focus events fire only on
	/// a change, not every frame.
	/// </summary>
	private bool mFocusState = true;
	
	/// <summary>
	/// 1 when the model check in the constructor matched, else 0. When it is 0, Update returns
	/// right after the Escape check.
	/// </summary>
	private int mSonyEricssonDevice = 0;
	
	private AndroidJavaObject mCurrentConfig;
	private AndroidJavaObject mActivity;

	public RRControllerXperia ()
	{
		// The model string must contain both of the first two substrings, or the third alone. The
		// result is also written to PlayerPrefsExt so other code can read it.
		if((SystemInfo.deviceModel.Contains("Sony Ericsson") && SystemInfo.deviceModel.Contains("R800")) || SystemInfo.deviceModel.Contains("Z1i"))
		{
			PlayerPrefsExt.SetInt("SonyEricssonDevice", 1);
			mSonyEricssonDevice = 1;
			Debug.Log("This is SonyEricssonDevice!");
		}
		else {
			PlayerPrefsExt.SetInt("SonyEricssonDevice", 0);
			mSonyEricssonDevice = 0;
		}
		
		AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		// The using block disposes only the UnityPlayer class handle; the activity and
		// configuration objects fetched inside are kept in fields.
		using(playerClass)
		{
			// Get mCurrentActivity instance
			mActivity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
			mCurrentConfig = mActivity.Call<AndroidJavaObject>("getResources").Call<AndroidJavaObject>("getConfiguration");
		}
		
		mFocusState = mActivity.Call<bool>("hasWindowFocus");
		
		Debug.Log("Secondary touch: " +  AndroidInput.secondaryTouchEnabled +
		                        " Width: " + AndroidInput.secondaryTouchWidth +
		                        " Height: " + AndroidInput.secondaryTouchHeight
		                         ); 
	}
	
	/// <summary>
	/// Returns the enum name, so RRInput.SetController(eControllerType.Xperia), which matches by
	/// Name(), finds this controller.
	/// </summary>
	public override string Name () {
		return this.Type().ToString();
	}
	
	public override bool IsAvailable () {
		return this.mKeypadVisible;
	}
	
	public override bool IsUIDependant () {
		return false;
	}
	
	public override eControllerType Type () {
		return eControllerType.Xperia;
	}
	
	/// <summary>
	/// Only the first two axes are mapped, to the x and y of the left touch region on the secondary
	/// surface; every other axis reads 0.
	/// </summary>
	public override float GetAxis (RRInput.eAxis nAxis) {
		switch (nAxis) {
		case RRInput.eAxis.Axis0: return RRInput.LeftStick.x; // analog pad for xperia
		case RRInput.eAxis.Axis1: return RRInput.LeftStick.y;
		default:
			return 0f;
		}
	}
	
	/// <summary>
	/// Action0 to Action8 map to fixed key codes, and GetKeyDown and GetKeyUp below use the same
	/// table. Action5 and Action8 are true if any of their listed keys is held; Action9 and above
	/// return false.
	/// </summary>
	public override bool GetKey (RRInput.eKey nKey) {
		switch (nKey) {
		case RRInput.eKey.Action0: 			// Cros left	
			return (Input.GetKey(KeyCode.LeftArrow) );
		case RRInput.eKey.Action1: 			// Cros up
			return (Input.GetKey(KeyCode.UpArrow) );
		case RRInput.eKey.Action2: 			// Cros right
			return (Input.GetKey(KeyCode.RightArrow) );
		case RRInput.eKey.Action3: 			// Cros down
			return (Input.GetKey(KeyCode.DownArrow) );
		case RRInput.eKey.Action4: 			// Cross center
			return (Input.GetKey(KeyCode.JoystickButton0) );
		case RRInput.eKey.Action5:			// L1/L2/R1
			return (Input.GetKey(KeyCode.JoystickButton2) || Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift) );
		case RRInput.eKey.Action6: 			// R2	
			return (Input.GetKey(KeyCode.JoystickButton3) );
		case RRInput.eKey.Action7: 			// key B	
			return (Input.GetKey(KeyCode.JoystickButton1) );
		case RRInput.eKey.Action8:			// START
			return (Input.GetKey(KeyCode.Return) ||Input.GetKey(KeyCode.Pause) ); // Key menu
		default:
			return false;
		}
	}
	
	public override bool GetKeyDown (RRInput.eKey nKey) {
		switch (nKey) {
		case RRInput.eKey.Action0: 			// Cros left	
			return (Input.GetKeyDown(KeyCode.LeftArrow) );
		case RRInput.eKey.Action1: 			// Cros up
			return (Input.GetKeyDown(KeyCode.UpArrow) );
		case RRInput.eKey.Action2: 			// Cros right
			return (Input.GetKeyDown(KeyCode.RightArrow) );
		case RRInput.eKey.Action3: 			// Cros down
			return (Input.GetKeyDown(KeyCode.DownArrow) );
		case RRInput.eKey.Action4: 			// Cross center
			return (Input.GetKeyDown(KeyCode.JoystickButton0) );
		case RRInput.eKey.Action5:			// L1/L2/R1
			return (Input.GetKeyDown(KeyCode.JoystickButton2) || Input.GetKeyDown(KeyCode.LeftShift) || Input.GetKeyDown(KeyCode.RightShift) );
		case RRInput.eKey.Action6: 			// R2	
			return (Input.GetKeyDown(KeyCode.JoystickButton3) );
		case RRInput.eKey.Action7: 			// key B	
			return (Input.GetKeyDown(KeyCode.JoystickButton1) );
		case RRInput.eKey.Action8:			// START
			return (Input.GetKeyDown(KeyCode.Return) ||Input.GetKeyDown(KeyCode.Pause) ); // Key menu
		default:
			return false;
		}
	}
	
	public override bool GetKeyUp(RRInput.eKey nKey) 
	{
		switch (nKey) {
		case RRInput.eKey.Action0: 			// Cros left	
			return (Input.GetKeyUp(KeyCode.LeftArrow) );
		case RRInput.eKey.Action1: 			// Cros up
			return (Input.GetKeyUp(KeyCode.UpArrow) );
		case RRInput.eKey.Action2: 			// Cros right
			return (Input.GetKeyUp(KeyCode.RightArrow) );
		case RRInput.eKey.Action3: 			// Cros down
			return (Input.GetKeyUp(KeyCode.DownArrow) );
		case RRInput.eKey.Action4: 			// Cross center
			return (Input.GetKeyUp(KeyCode.JoystickButton0) );
		case RRInput.eKey.Action5:			// L1/L2/R1
			return (Input.GetKeyUp(KeyCode.JoystickButton2) || Input.GetKeyUp(KeyCode.LeftShift) || Input.GetKeyUp(KeyCode.RightShift) );
		case RRInput.eKey.Action6: 			// R2	
			return (Input.GetKeyUp(KeyCode.JoystickButton3) );
		case RRInput.eKey.Action7: 			// key B	
			return (Input.GetKeyUp(KeyCode.JoystickButton1) );
		case RRInput.eKey.Action8:			// START
			return (Input.GetKeyUp(KeyCode.Return) ||Input.GetKeyUp(KeyCode.Pause) ); // Key menu
		default:
			return false;
		}
	}
	
	/// <summary>
	/// Needs both a held key and an open keypad, so keys pressed while the keypad is closed never
	/// count as new activity in RRInput.Update. HasKeyActivity below ignores the keypad.
	/// </summary>
	public override bool HasActivity () {
		return Input.anyKey && this.mKeypadVisible;
	}
	
	public override bool HasKeyActivity () {
		return Input.anyKey;
	}
	
	/// <summary>
	/// One event value is reused for every navigation call, so isDirty is reset to false before
	/// each call because handlers receive it by ref and may change it.
	/// </summary>
	eInputEvent evtXP = new eInputEvent();
	
	public override void Update () {
		// Checked before the model test, so the back event fires even when the rest of Update is
		// skipped.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			OnDeviceBack(this.Type());
		}
        if (this.mSonyEricssonDevice == 0){
				return;
		}               
		
		if(this.mActivity != null)
		{
			// On a change, audio is paused while unfocused and resumed on regaining focus, then
			// OnFocusChange reports the new state.
			bool currentFocusState = mActivity.Call<bool>("hasWindowFocus");
			if (this.mFocusState != currentFocusState)
			{
				mFocusState = currentFocusState;
				
				AudioListener.pause = !this.mFocusState;
				Debug.Log("Focus State has Changed -> " + this.mFocusState);
				if (this.mFocusState) {
					OnFocusChange(true);
				}
				else {
					OnFocusChange(false);
				}
			}
			
			int navBarHide = 0;
            if (this.mSonyEricssonDevice == 1){
				// Android configuration value: 1 means navigation keys are not hidden, 2 hidden, 0
				// undefined; here 1 is read as keypad open.
				navBarHide = mCurrentConfig.Get<int>("navigationHidden");  
				
				if(navBarHide == 1)
				{
					navBarHide = 1;
				}
			}
			else
				return;
						
			// Events fire only on transitions. Opening from closed makes this the current
			// controller and raises OnActive; closing from open raises OnInactive and hands
			// RRInput to another controller. A value of 0, or any other value, just marks the
			// keypad closed with no events.
			if (navBarHide == 1)
			{
				if (!this.mKeypadVisible) {
                    RRInput.Instance.SetController(eControllerType.Xperia);
					this.OnActive(this.Type());
					Debug.Log("Activating " + this.Type().ToString());
				}
				this.mKeypadVisible = true;
			}
			else if (navBarHide == 2)
			{
				if (this.mKeypadVisible) {
					this.OnInactive(this.Type());
                    // SetAnotherController skips this type and takes the first other available
                    // controller; if there is none, the current controller is left as it is.
                    RRInput.Instance.SetAnotherController(eControllerType.Xperia);
					Debug.Log("DeActivating " + this.Type().ToString());
				}
				this.mKeypadVisible = false;
			}
			else if(navBarHide == 0)
			{
				this.mKeypadVisible = false;
			}
			else {
				this.mKeypadVisible = false;
			}
			
			// Each check is independent, so several keys released in one frame each raise their
			// own event, in the order left, right, up, down, ok, cancel, start, select.
			if (this.mKeypadVisible) {
				if (GetKeyUp(RRInput.eKey.Action0)) {
					evtXP.isDirty = false;
					evtXP.controllerType = Type();
					OnNavigationChange(RRInput.eInputNavigation.Left, ref evtXP);
				}
				if (GetKeyUp(RRInput.eKey.Action2)) {
					evtXP.isDirty = false;
					evtXP.controllerType = Type();
					OnNavigationChange(RRInput.eInputNavigation.Right, ref evtXP);
				}
				if (GetKeyUp(RRInput.eKey.Action1)) {
					evtXP.isDirty = false;
					evtXP.controllerType = Type();
					OnNavigationChange(RRInput.eInputNavigation.Up, ref evtXP);
				}
				if (GetKeyUp(RRInput.eKey.Action3)) {
					evtXP.isDirty = false;
					evtXP.controllerType = Type();
					OnNavigationChange(RRInput.eInputNavigation.Down, ref evtXP);
				}
				if (GetKeyUp(RRInput.eKey.Action4)) {
					OnOk(this.Type());
				}
				if (GetKeyUp(RRInput.eKey.Action7)) {
					OnCancel(this.Type());
				}
				if (GetKeyUp(RRInput.eKey.Action8)) {
					OnStart(this.Type());
				}
				if (GetKeyUp(RRInput.eKey.Action5)) {
					OnSelect(this.Type());
				}
			}
		}
	}
	
	private void AdjustTimeScale(float timeScale)
	{
		Time.timeScale = timeScale;
	}
}
