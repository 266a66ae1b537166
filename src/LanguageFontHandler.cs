/*
 * Sets the TextMesh font size to m_size, but only when the current language matches m_language.
 */
using UnityEngine;

public class LanguageFontHandler : MonoBehaviour {
	public LanguageCode m_language = LanguageCode.IT;
	public int m_size;
	// Use this for initialization
	public void Awake () {
		Refresh();
	}
	
	/// <summary>
	/// Refresh can be called again after a language change.
	/// </summary>
	public void Refresh() {
		if(Language.CurrentLanguage() == m_language) {
			TextMesh text = GetComponent<TextMesh>();
			text.fontSize = m_size;
		}
	}
}
