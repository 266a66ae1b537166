/*
 * Counts a combo's points over into a running total shown on two text labels. SetCurrentCombo sets
 * both values and stops rolling, Roll picks a step size and starts, and each UpdatePoints call
 * moves one step until the combo is empty.
 */
using UnityEngine;

public class PointsRoller : MonoBehaviour {
	SpriteText m_currentText;
	SpriteText m_totalText;

	long m_current;
	long m_total;

	bool m_isRolling = false;
	long m_increment = 5;

	// Use this for initialization
	void Awake () {
		m_currentText = transform.FindChild("UI_current").GetComponent<SpriteText>();
		m_totalText = transform.FindChild("UI_score").GetComponent<SpriteText>();

		UpdateText();
	}
	
	public void UpdatePoints() {
		if (m_isRolling) {
			if ((m_current - m_increment) < 0) {
				m_total += m_current;
				m_current = 0;
				m_isRolling = false;
			} else {
				m_current -= m_increment;
				m_total += m_increment;
			}
			UpdateText();
		}
	}

	public void SetCurrentCombo(long currentPts, long totalPts) {
		m_current = currentPts;
		m_total = totalPts - currentPts;
		UpdateText();
		m_isRolling = false;
	}

	public void Roll() {
		// The step is sized to empty the combo over about 1.5 s of calls at the clamped frame
		// rate, and is at least 1. For example, 900 points at a rate of 60 gives 10 per call.
		m_increment = (long)Mathf.Max(m_current / 1.5f / Mathf.Clamp(Application.targetFrameRate, 30, 60), 1);
		m_isRolling = true;
	}

	private void UpdateText() {
		if ((m_currentText)) {
			m_currentText.Text = m_current.ToString("N0", Language.GetCultureForCurrentLanguage());
		}
		if ((m_totalText)) {
			m_totalText.Text = m_total.ToString("N0", Language.GetCultureForCurrentLanguage());
		}
	}
}
