// Stand-in for EZ GUI: UIManager, the one object that owns UI input (locks, multitouch, the pointer ray) and hands taps to controls.
using UnityEngine;

/// <summary>
/// The UI's manager: a single instance (made on first use, on an orthographic UI camera). It is
/// a scene's object: the game locks input before it loads a scene (UIController.LoadLevelByName)
/// and nothing unlocks it after, so the lock goes with the scene. While input is locked or
/// blocked no control receives a tap.
/// </summary>
public class UIManager : MonoBehaviour
{
	public enum RAY_ACTIVE_STATE
	{
		Inactive,
		Momentary,
		Constant
	}

	public static bool isMultitouchEnabled;

	static UIManager s_instance;

	/// <summary>True while input is blocked (set by LockInput, cleared when the last lock goes).</summary>
	public bool blockInput;

	int m_inputLocks;

	public RAY_ACTIVE_STATE RayActive { get; set; }

	public static UIManager instance
	{
		get
		{
			if (s_instance == null)
			{
				GameObject go = new GameObject("UIManager");
				go.AddComponent<Camera>().orthographic = true;
				s_instance = go.AddComponent<UIManager>();
			}
			return s_instance;
		}
	}

	public static bool Exists()
	{
		return s_instance != null;
	}

	void Awake()
	{
		if (s_instance == null)
		{
			s_instance = this;
		}
	}

	/// <summary>
	/// Adds a lock; input stays blocked until every lock is undone.
	/// </summary>
	public void LockInput()
	{
		m_inputLocks++;
		blockInput = true;
	}

	/// <summary>
	/// Undoes one lock, or every lock when all is true.
	/// </summary>
	public void UnlockInput(bool all = false)
	{
		m_inputLocks = all ? 0 : m_inputLocks - 1;
		if (m_inputLocks <= 0)
		{
			ClearInputLock();
		}
	}

	public void ClearInputLock()
	{
		m_inputLocks = 0;
		blockInput = false;
	}

	/// <summary>
	/// Not EZ GUI API: the host's `tap PATH` calls this with the object found by path. Unless input
	/// is locked or blocked, or the object has no control or is inactive, hidden or disabled, it
	/// sends the control a touch PRESS then TAP through its OnInput, and returns true.
	/// </summary>
	public bool Tap(GameObject target)
	{
		AutoSpriteControlBase control = target != null ? target.GetComponent<AutoSpriteControlBase>() : null;
		if (blockInput || control == null || !target.activeInHierarchy || control.IsHidden() || !control.controlIsEnabled)
		{
			return false;
		}

		POINTER_INFO ptr = new POINTER_INFO();
		ptr.type = POINTER_INFO.POINTER_TYPE.TOUCHPAD;
		ptr.targetObj = control;
		ptr.hitInfo.collider = target.GetComponent<Collider>();
		ptr.hitInfo.point = control.GetCenterPoint();
		Camera cam = control.renderCamera;
		ptr.devicePos = ptr.origPos = cam != null ? cam.WorldToScreenPoint(ptr.hitInfo.point) : Vector3.zero;

		ptr.evt = POINTER_INFO.INPUT_EVENT.PRESS;
		control.OnInput(ref ptr);
		ptr.evt = POINTER_INFO.INPUT_EVENT.TAP;
		control.OnInput(ref ptr);
		return true;
	}
}
