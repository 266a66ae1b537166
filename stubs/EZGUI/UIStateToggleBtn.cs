// Stand-in for EZ GUI: UIStateToggleBtn, a button that steps through named states.
using System;
using UnityEngine;

/// <summary>
/// Keeps the index of its current state among the named states. The last state is the disabled
/// look, so a tap and ToggleState step through the others and wrap.
/// </summary>
public class UIStateToggleBtn : AutoSpriteControlBase
{
	public string[] states = { "ON", "OFF", "DISABLED" };

	[SerializeField] int m_stateIndex;

	public int StateNum
	{
		get { return m_stateIndex; }
	}

	public string StateName
	{
		get { return states[m_stateIndex]; }
	}

	/// <summary>
	/// Steps to the next state, wrapping before the last (disabled) one.
	/// </summary>
	public void ToggleState()
	{
		SetToggleState((m_stateIndex + 1) % (states.Length - 1));
	}

	public void SetToggleState(int s)
	{
		m_stateIndex = s;
	}

	/// <summary>
	/// Goes to the state of that name; an unknown name changes nothing.
	/// </summary>
	public void SetToggleState(string stateName)
	{
		int i = Array.IndexOf(states, stateName);
		if (i >= 0)
		{
			SetToggleState(i);
		}
	}

	/// <summary>
	/// Shows state s; a toggle shows the state it is in, so this is SetToggleState(s).
	/// </summary>
	public void SetState(int s)
	{
		SetToggleState(s);
	}

	/// <summary>
	/// A tap steps the state before the delegates and the invoked method see it.
	/// </summary>
	public override void OnInput(ref POINTER_INFO ptr)
	{
		if (!deleted && m_controlIsEnabled && !IsHidden() && ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			ToggleState();
		}

		base.OnInput(ref ptr);
	}
}
