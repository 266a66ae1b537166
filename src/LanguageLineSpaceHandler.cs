/*
 * Sets the TextMesh line spacing to m_lineSpace, but only when the current language matches
 * m_language.
 */
using UnityEngine;

public class LanguageLineSpaceHandler : MonoBehaviour {
	public LanguageCode m_language = LanguageCode.IT;
	public float m_lineSpace;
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
			text.lineSpacing = m_lineSpace;
		}
	}
}
