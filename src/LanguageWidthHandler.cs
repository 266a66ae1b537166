/*
 * Sets the SpriteText maxWidth to m_maxWidth, but only when the current language matches
 * m_language.
 */
using UnityEngine;

public class LanguageWidthHandler : MonoBehaviour {
	public LanguageCode m_language = LanguageCode.IT;
	public float m_maxWidth=0;
	// Use this for initialization
	public void Awake () {
		Refresh();
	}
	
	/// <summary>
	/// Refresh can be called again after a language change.
	/// </summary>
	public void Refresh() {
		if(Language.CurrentLanguage() == m_language) {
			SpriteText text = GetComponent<SpriteText>();
			text.maxWidth = m_maxWidth;
		}
	}
}
