/*
 * Left arrow for a parent UIStateToggleBtn: each click moves one state back, wrapping from state 0
 * to a state counted from the end of states.
 */
using UnityEngine;

public class ToggleButtonArrowL : MonoBehaviour 
{
	private UIStateToggleBtn m_ToggleButton;

	void Start()
	{
		UIButton btn = GetComponent<UIButton>();

		// Makes this component the button's invoke target, so onClick here can receive its clicks.
		btn.scriptWithMethodToInvoke = (MonoBehaviour)GetComponent("ToggleButtonArrowL");

		m_ToggleButton = transform.parent.gameObject.GetComponent<UIStateToggleBtn>();
	}
	
	void onClick()
	{
		if(m_ToggleButton)
		{
			int i = m_ToggleButton.StateNum;
			if((i -= 1) < 0)
			{
				i = m_ToggleButton.states.Length - 2;
			}
			m_ToggleButton.SetToggleState(i);
		}
	}
}
