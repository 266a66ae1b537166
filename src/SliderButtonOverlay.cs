/*
 * Sets a UISlider's value from the pointer's horizontal screen position when a button on that
 * slider is pressed.
 */
using UnityEngine;

public class SliderButtonOverlay : MonoBehaviour 
{
	private UISlider m_Slider;
	private UIButton m_Button;
	
	void Start()
	{	
		m_Button = GetComponent<UIButton>();
		m_Slider = transform.parent.GetComponent<UISlider>();
	}
	
	void Update()
	{
	}
	
	void onPress()
	{
		//L 20 R 420
		if(m_Slider && m_Button)
		{
			// An x of 220 gives 200/400 - 0.1 = 0.4, and an x of 60 or less gives 0.
			m_Slider.Value = Mathf.Clamp((Input.mousePosition.x - 20f) / 400f -.1f, 0f, 1f);
		}
	}
}
