/*
 * Maps keyboard keys to the game's action keys and menu events and treats the keyboard as always
 * available. Action keys are looked up in m_arKeyCodeMap, a table indexed by (int)RRInput.eKey
 * that BindAction can change. Update reads fixed keys instead: Escape for start, Return and
 * Backspace for ok and cancel, and arrows plus WASD for navigation. Update does nothing unless the
 * keyboard is the current controller in RRInput.
 */
using UnityEngine;

public class RRControllerKeyboard : RRControllerBase {
	/// <summary>
	/// Size of the bind table; any RRInput.eKey used as an index must cast to a value below 17, or
	/// the array lookup throws.
	/// </summary>
	private const int c_keyCodeMapSize				= 17;
	private bool m_onlyNavWithArrows 				= false;
	private KeyCode[] m_arKeyCodeMap 				= new KeyCode[c_keyCodeMapSize];
	eInputEvent evt 								= new eInputEvent();
	
	public RRControllerKeyboard()
	{
		// Every slot starts as KeyCode.None, which GetKey and GetKeyUp treat as unbound and report
		// false for.
		for (int idx = 0; idx < c_keyCodeMapSize; ++idx)
		{
			m_arKeyCodeMap[idx] 					= KeyCode.None;
		}

	
		m_arKeyCodeMap[(int)RRInput.eKey.Action0] 	= KeyCode.A; // LEFT SLIDE
		m_arKeyCodeMap[(int)RRInput.eKey.Action1] 	= KeyCode.W; // UP SLIDE
		m_arKeyCodeMap[(int)RRInput.eKey.Action2] 	= KeyCode.D; // RIGHT SLIDE
		m_arKeyCodeMap[(int)RRInput.eKey.Action3] 	= KeyCode.S; // DOWN SLIDE
		

		m_arKeyCodeMap[(int)RRInput.eKey.Action4] 	= KeyCode.DownArrow; // OLLIE
		m_arKeyCodeMap[(int)RRInput.eKey.Action5] 	= KeyCode.LeftArrow; // GRAB
		m_arKeyCodeMap[(int)RRInput.eKey.Action6] 	= KeyCode.UpArrow; // GRIND
		m_arKeyCodeMap[(int)RRInput.eKey.Action7] 	= KeyCode.RightArrow; // KICK
		m_arKeyCodeMap[(int)RRInput.eKey.Action8] 	= KeyCode.Escape; // PAUSE
	}
	
	/// <summary>
	/// Write-only. When true, Update ignores WASD for navigation and only the arrows move, though
	/// HasKeyActivity still counts WASD.
	/// </summary>
	public bool OnlyNavWithArrows
	{
		set
		{
			m_onlyNavWithArrows 					= value;
		}
	}
	
	#region **************************** RRControllerBase implementation (interface IRRController) *********************************
	public override string Name()
	{
		return Type().ToString();
	}
	
	public override bool IsAvailable()
	{
		return true;
	}
	
	public override bool IsUIDependant()
	{
		return false;
	}
	
	public override eControllerType Type()
	{
		return eControllerType.Keyboard;
	}
	#endregion
	

	#region GetKey methods
	public override bool GetKey(RRInput.eKey nKey)
	{
		// An unbound slot returns false without querying Unity's Input.
		if (m_arKeyCodeMap[(int)nKey] == KeyCode.None)
			return false;

		return (Input.GetKey(m_arKeyCodeMap[(int)nKey]));
	}
	
	public override bool GetKeyUp(RRInput.eKey nKey)
	{
		if (m_arKeyCodeMap[(int)nKey] == KeyCode.None)
			return false;

		return (Input.GetKeyUp(m_arKeyCodeMap[(int)nKey]));
	}

	public override bool HasKeyActivity()
	{
		// Reports a fresh press of any arrow or WASD key, whatever OnlyNavWithArrows or BindAction
		// have set.
		return (Input.GetKeyDown(KeyCode.LeftArrow)
				|| Input.GetKeyDown(KeyCode.A)
				|| Input.GetKeyDown(KeyCode.RightArrow)
				|| Input.GetKeyDown(KeyCode.D)
				|| Input.GetKeyDown(KeyCode.UpArrow)
				|| Input.GetKeyDown(KeyCode.W)
				|| Input.GetKeyDown(KeyCode.DownArrow)
				|| Input.GetKeyDown(KeyCode.S));
	}

	public override bool HasAxisActivity()
	{
		return false;
	}
	
	public override void Update()
	{
		// Check if this controller has been selected!!!!!!!!! Note this is checking that this controller has been selected, not that it is the current controller
		if (RRInput.Instance == null 
			|| RRInput.Instance.CurrentController == null
			|| RRInput.Instance.CurrentController.Type() != eControllerType.Keyboard
			|| !IsAvailable())
			return;



		// Start, ok and cancel read fixed keys, not the bind table, so BindAction does not change
		// them; Return wins over Backspace in the same frame.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			OnStart(Type());
		}

		if (Input.GetKeyUp(KeyCode.Return))
		{
			OnOk(Type());
		}
		else if (Input.GetKeyUp(KeyCode.Backspace))
		{
			OnCancel(Type());
		}

		// Key-down makes each press raise a single event. Horizontal and vertical are tested
		// separately, so Left plus Up in one frame raises both. The shared evt is reset before
		// each call because it is passed by ref.
		if (Input.GetKeyDown(KeyCode.LeftArrow) || (!m_onlyNavWithArrows && Input.GetKeyDown(KeyCode.A)))
		{
			evt.isDirty = false;
			evt.controllerType = Type();
			OnNavigationChange(RRInput.eInputNavigation.Left, ref evt);
		}
		else if (Input.GetKeyDown(KeyCode.RightArrow) || (!m_onlyNavWithArrows && Input.GetKeyDown(KeyCode.D)))
		{
			evt.isDirty = false;
			evt.controllerType = Type();
			OnNavigationChange(RRInput.eInputNavigation.Right, ref evt);
		}
		if (Input.GetKeyDown(KeyCode.UpArrow) || (!m_onlyNavWithArrows && Input.GetKeyDown(KeyCode.W)))
		{
			evt.isDirty = false;
			evt.controllerType = Type();
			OnNavigationChange(RRInput.eInputNavigation.Up, ref evt);
		}
		else if (Input.GetKeyDown(KeyCode.DownArrow) || (!m_onlyNavWithArrows && Input.GetKeyDown(KeyCode.S)))
		{
			evt.isDirty = false;
			evt.controllerType = Type();
			OnNavigationChange(RRInput.eInputNavigation.Down, ref evt);
		}
		// Called on every update that passes the guard above, whether or not a key was pressed.
		ResetNavigationTimer();
	}
	#endregion
	
	#region BindAction method
	public void BindAction(RRInput.eKey rrKey, KeyCode nKey)
	{
		// Overwrites one slot, and binding KeyCode.None unbinds the action; the table's limit of
		// 17 slots applies to rrKey.
		m_arKeyCodeMap[(int)rrKey]	= nKey;
	}
	#endregion
	}
