// Stand-in for EZ GUI: UIButton (its control state follows the pointer) and UIScrollKnob.
using UnityEngine;

/// <summary>
/// A button: NORMAL, OVER while a mouse is over it, ACTIVE while pressed, DISABLED while
/// controlIsEnabled is false. Each change raises OnStateChanged.
/// </summary>
public class UIButton : AutoSpriteControlBase
{
	public enum CONTROL_STATE
	{
		NORMAL,
		OVER,
		ACTIVE,
		DISABLED
	}

	public delegate void StateChangedDelegate(CONTROL_STATE aControlState);

	/// <summary>How much bigger than the sprite the touch area is.</summary>
	public Vector3 touchScaleFactor = Vector3.one;
	/// <summary>Whether the touch area is overridenRect instead of the sprite.</summary>
	public bool overrideCollider;
	public Rect overridenRect;
	/// <summary>Whether the touch area is a collider of the button's own.</summary>
	public bool customCollider;
	/// <summary>Whether the button repeats while held (read by UIActionBtn).</summary>
	public bool repeat;

	CONTROL_STATE m_controlState;

	public event StateChangedDelegate OnStateChanged;

	public CONTROL_STATE controlState
	{
		get { return m_controlState; }
	}

	public override bool controlIsEnabled
	{
		get { return base.controlIsEnabled; }
		set
		{
			base.controlIsEnabled = value;
			SetControlState(value ? CONTROL_STATE.NORMAL : CONTROL_STATE.DISABLED);
		}
	}

	public void SetControlState(CONTROL_STATE s)
	{
		if (m_controlState == s)
		{
			return;
		}
		m_controlState = s;
		if (OnStateChanged != null)
		{
			OnStateChanged(s);
		}
	}

	public override void OnInput(ref POINTER_INFO ptr)
	{
		if (!deleted && m_controlIsEnabled && !IsHidden())
		{
			switch (ptr.evt)
			{
				case POINTER_INFO.INPUT_EVENT.PRESS:
				case POINTER_INFO.INPUT_EVENT.DRAG:
					SetControlState(CONTROL_STATE.ACTIVE);
					break;
				case POINTER_INFO.INPUT_EVENT.MOVE:
					SetControlState(CONTROL_STATE.OVER);
					break;
				case POINTER_INFO.INPUT_EVENT.TAP:
				case POINTER_INFO.INPUT_EVENT.RELEASE:
					// A mouse stays over the button after the click; a finger leaves.
					SetControlState(ptr.type == POINTER_INFO.POINTER_TYPE.MOUSE ? CONTROL_STATE.OVER : CONTROL_STATE.NORMAL);
					break;
				case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
				case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
					SetControlState(CONTROL_STATE.NORMAL);
					break;
			}
		}

		base.OnInput(ref ptr);
	}
}

/// <summary>
/// The knob of a UISlider.
/// </summary>
public class UIScrollKnob : UIButton
{
}
