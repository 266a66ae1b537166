/*
 * Right arrow for a parent UIStateToggleBtn: each click advances it through ToggleState, and
 * nothing happens without that parent component.
 */
using UnityEngine;

public class ToggleButtonArrowR : MonoBehaviour 
{
	private UIStateToggleBtn m_ToggleButton;
	
	void Start()
	{
		UIButton btn = GetComponent<UIButton>();
		
		btn.scriptWithMethodToInvoke = (MonoBehaviour)GetComponent("ToggleButtonArrowR");

		m_ToggleButton = transform.parent.gameObject.GetComponent<UIStateToggleBtn>();
	}
	
	void onClick()
	{
		if(m_ToggleButton)
		{
			m_ToggleButton.ToggleState();
		}
	}
}
