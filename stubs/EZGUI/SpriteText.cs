// Stand-in for EZ GUI: SpriteText, a line of text shown in the UI.
using UnityEngine;

/// <summary>
/// Keeps its text, colour and maximum width; setting Text tells the delOnTextEdit listeners.
/// </summary>
public class SpriteText : MonoBehaviour
{
	public delegate void TextEditDelegate();

	/// <summary>The width of one character, in the units of maxWidth and TotalWidth.</summary>
	const float c_charWidth = 0.5f;

	public static bool m_usesGlobalOffsets;

	public string text = "";
	public Color color = Color.white;
	/// <summary>Lines wrap at this width; 0 means no limit.</summary>
	public float maxWidth;

	[SerializeField] bool m_hidden;

	public event TextEditDelegate delOnTextEdit;

	public string Text
	{
		get { return text; }
		set
		{
			text = value;
			if (delOnTextEdit != null)
			{
				delOnTextEdit();
			}
		}
	}

	/// <summary>
	/// The width of the longest line, at most maxWidth when that is set.
	/// </summary>
	public float TotalWidth
	{
		get
		{
			int longest = 0;
			foreach (string line in (text ?? "").Split('\n'))
			{
				longest = Mathf.Max(longest, line.Length);
			}
			float w = longest * c_charWidth;
			return maxWidth > 0f ? Mathf.Min(w, maxWidth) : w;
		}
	}

	/// <summary>
	/// Hides or shows the text; hidden text turns its renderer off.
	/// </summary>
	public void Hide(bool tf)
	{
		m_hidden = tf;
		Renderer r = GetComponent<Renderer>();
		if (r != null)
		{
			r.enabled = !tf;
		}
	}

	public bool IsHidden()
	{
		return m_hidden;
	}
}
