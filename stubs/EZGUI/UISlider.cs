// Stand-in for EZ GUI: UISlider, a 0..1 value with a knob.
using UnityEngine;

/// <summary>
/// Keeps a value from 0 to 1 (defaultValue until set); a change invokes methodToInvoke on
/// scriptWithMethodToInvoke. Its knob is the child "NAME - Knob", made at Start when missing.
/// </summary>
public class UISlider : AutoSpriteControlBase
{
	public float defaultValue;

	float? m_value;
	UIScrollKnob m_knob;

	public float Value
	{
		get { return m_value ?? defaultValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			bool changed = v != Value;
			m_value = v;
			if (changed)
			{
				InvokeMethod();
			}
		}
	}

	void Start()
	{
		GetKnob();
	}

	public UIScrollKnob GetKnob()
	{
		if (m_knob == null)
		{
			Transform t = transform.Find(name + " - Knob");
			if (t == null)
			{
				t = new GameObject(name + " - Knob").transform;
				t.parent = transform;
				t.localPosition = Vector3.zero;
			}
			m_knob = t.GetComponent<UIScrollKnob>();
			if (m_knob == null)
			{
				m_knob = t.gameObject.AddComponent<UIScrollKnob>();
			}
		}
		return m_knob;
	}
}
