/*
 * Wraps or trims the text of a sibling SpriteText to fit its max width and shows the result on the
 * TextMesh, optionally with shadow or outline copies drawn as child TextMeshes. Widths are
 * measured by writing strings into the TextMesh and reading its renderer bounds, so each
 * measurement overwrites the displayed text until UpdateText writes the final result back.
 * LateUpdate asks NeedsUpdate whether width or effect settings changed, VerifyMembers then finds
 * components and rebuilds the effect children, and UpdateText re-wraps and copies the text into
 * them. SpriteText edits also reach UpdateText through its delOnTextEdit callback.
 */
using System;
using System.Text;
using UnityEngine;

[ExecuteInEditMode,RequireComponent(typeof(SpriteText)),RequireComponent(typeof(TextMesh)),Serializable]
public class RRTextController : MonoBehaviour
{
	/// <summary>
	/// Name of the child holding the effect meshes; CreateEffectRoot deletes any existing child
	/// with this name before making a new one.
	/// </summary>
	private const string EFFECT_ROOT_NAME = "EFFECT";
	private const float EFFECT_Z_OFFSET = 0.5f;

	public enum eWrapMode
	{
		newline=0,
		cutbeginning=1,
		cutend=2,
	}

	public enum eFontEffect
	{
		none=0,
		shadow=1,
		outline4=2,
		outline8=3,
	}

	/// <summary>
	/// newline breaks between words, cutbeginning keeps the tail that fits, cutend keeps the head
	/// that fits and appends "...".
	/// </summary>
	[SerializeField]
	public RRTextController.eWrapMode m_wrapMode;
	[SerializeField]
	public RRTextController.eFontEffect m_effect;
	[SerializeField]
	public Color m_effectColor = Color.black;
	/// <summary>
	/// Local offset of the shadow; the outline modes mirror it across the axes, so the default
	/// (0.1, -0.1) gives (-0.1, -0.1) for outline index 1.
	/// </summary>
	[SerializeField]
	public Vector2 m_effectOffset = new Vector2(0.1f,-0.1f);
	[SerializeField]
	public Material m_effectMaterial;
	/// <summary>
	/// Characters and localized keys that VerifyMembers renders into the font ahead of use; when
	/// either is set, Awake also hooks font texture rebuild logging.
	/// </summary>
	[SerializeField]
	public string m_cachedCharacters = string.Empty;
	[SerializeField]
	public string[] m_cachedLocalizedKeys;

	private TextMesh m_textMesh;
	private SpriteText m_spriteText;
	private float m_lastMaxWidth;
	private bool m_didOffset;

	[HideInInspector,SerializeField]
	private GameObject m_effectRoot;
	[HideInInspector,SerializeField]
	private TextMesh[] m_effectMeshes;

	/// <summary>
	/// Working state for one UpdateText pass: output so far, width of one space, spaces waiting to
	/// be written, width of the current line and of the pending word. UpdateText resets all of it
	/// before each pass.
	/// </summary>
	private string m_wrappedText = string.Empty;
	private float m_spaceWidth;
	private int m_spaceCount;
	private float m_lineWidthSum;
	private float m_wordWidthSum;

	// 零宽度数组
	private char[] ZeroWidthChars = new char[]{'。', '，', '？', '？', '。', '、', '、', '，', '！', '！'};

	/// <summary>
	/// Also read by CutNewWord, which starts the next word's width from it.
	/// </summary>
	private char m_curChar = ' ';
	private string m_curWord = string.Empty;

	/// <summary>
	/// Full world-space width of the renderer bounds, i.e. of whatever the TextMesh holds at that
	/// moment, including measurement strings.
	/// </summary>
	public float TextWidth
	{
		get
		{
			Renderer r = GetComponent<Renderer>();
			return r.bounds.extents.x * 2;
		}
	}

	public float TextHeight
	{
		get
		{
			Renderer r = GetComponent<Renderer>();
			return r.bounds.extents.y * 1.5f;
		}
	}

	/// <summary>
	/// In play mode the SpriteText maxWidth is scaled by CONST.WIDTH_RATIO; in the editor it is
	/// used as is. Zero or less turns off wrapping in UpdateText.
	/// </summary>
	public float MaxWidth
	{
		get
		{
			if(Application.isPlaying)
			{
				return m_spriteText.maxWidth * CONST.WIDTH_RATIO;
			}
			else
			{
				return m_spriteText.maxWidth;
			}
		}
	}
	
	/// <summary>
	/// The rebuild callback is added under the same test OnDestroy uses to remove it, so subscribe
	/// and unsubscribe stay paired.
	/// </summary>
	public void Awake()
	{
		VerifyMembers();
		UpdateText();

		if(m_textMesh!=null && m_textMesh.font!=null)
		{
			if(m_cachedCharacters!=string.Empty || (m_cachedLocalizedKeys!=null && m_cachedLocalizedKeys.Length>0))
			{
				m_textMesh.font.textureRebuildCallback+=OnFontTextureRebuild;
			}
		}
	}

	public void Start()
	{
		VerifyMembers();
		UpdateText();
	}

	public void OnDestroy()
	{
		m_spriteText.delOnTextEdit-=SpriteTextUpdateText;

		if(m_textMesh!=null && m_textMesh.font!=null)
		{
			if(m_cachedCharacters!=string.Empty || (m_cachedLocalizedKeys!=null && m_cachedLocalizedKeys.Length>0))
			{
				m_textMesh.font.textureRebuildCallback-=OnFontTextureRebuild;
			}
		}
	}

	/// <summary>
	/// Blue ray marks the rendered text width from its left edge; red ray marks the MaxWidth span
	/// placed according to the TextMesh alignment.
	/// </summary>
	public void OnDrawGizmos()
	{
		if(!gameObject.activeInHierarchy)
		{
			return;
		}

		VerifyMembers();

		Gizmos.color = Color.blue;
		Gizmos.DrawRay(GetInitPosition()+transform.up*0.05f, transform.right*TextWidth);

		Gizmos.color = Color.red;
		switch(m_textMesh.alignment)
		{
			case TextAlignment.Left:
				Gizmos.DrawRay(transform.position, transform.right*MaxWidth);
				break;
			case TextAlignment.Right:
				Gizmos.DrawRay(transform.position, -transform.right*MaxWidth);
				break;
			case TextAlignment.Center:
				Gizmos.DrawRay(transform.position - transform.right*MaxWidth/2, transform.right*MaxWidth);
				break;
		}
	}

	/// <summary>
	/// Order matters: NeedsUpdate may destroy the effect root, VerifyMembers rebuilds it, and
	/// UpdateText fills the new meshes with the wrapped text.
	/// </summary>
	public void LateUpdate()
	{
		if(NeedsUpdate())
		{
			VerifyMembers();
			UpdateText();
		}
	}

	public void SpriteTextUpdateText()
	{
		UpdateText();
	}

	/// <summary>
	/// The main material gets the full color, while effect meshes keep m_effectColor's RGB and only
	/// multiply its alpha: effect alpha 1 and color alpha 0.5 give 0.5.
	/// </summary>
	public void SetColor(Color color)
	{
		Renderer r = GetComponent<Renderer>();
		r.material.SetColor("_Color", color);

		if(m_effectMeshes!=null && m_effectMeshes.Length>0)
		{
			foreach(TextMesh tm in m_effectMeshes)
			{
				tm.color = new Color(m_effectColor.r, m_effectColor.g, m_effectColor.b, color.a*m_effectColor.a);
			}
		}
	}

	/// <summary>
	/// Index 0 gets m_effectOffset itself in every mode, which is why NeedsUpdate only checks the
	/// first mesh's position. Outline8 adds axis-only offsets at indices 4 to 7; an index outside
	/// the mode's range falls back to m_effectOffset.
	/// </summary>
	private Vector3 GetEffectOffset(int index)
	{
		switch(m_effect)
		{
			case eFontEffect.shadow:
				return m_effectOffset;
			case eFontEffect.outline4:
				switch(index)
				{
					case 0:
						return new Vector3(m_effectOffset.x, m_effectOffset.y);
					case 1:
						return new Vector3(-m_effectOffset.x, m_effectOffset.y);
					case 2:
						return new Vector3(m_effectOffset.x, -m_effectOffset.y);
					case 3:
						return new Vector3(-m_effectOffset.x, -m_effectOffset.y);
				}
				break;
			case eFontEffect.outline8:
				switch(index)
				{
					case 0:
						return new Vector3(m_effectOffset.x, m_effectOffset.y);
					case 1:
						return new Vector3(-m_effectOffset.x, m_effectOffset.y);
					case 2:
						return new Vector3(m_effectOffset.x, -m_effectOffset.y);
					case 3:
						return new Vector3(-m_effectOffset.x, -m_effectOffset.y);
					case 4:
						return new Vector3(m_effectOffset.x, 0);
					case 5:
						return new Vector3(-m_effectOffset.x, 0);
					case 6:
						return new Vector3(0, m_effectOffset.y);
					case 7:
						return new Vector3(0, -m_effectOffset.y);
				}
				break;
		}

		return m_effectOffset;
	}

	/// <summary>
	/// Besides answering, this can destroy the effect root so VerifyMembers rebuilds it. A MaxWidth
	/// change over 0.1, or text wider than a positive MaxWidth, forces a re-wrap.
	/// </summary>
	private bool NeedsUpdate()
	{
		// need to check for changes to max width, as well as text size
		if(Mathf.Abs(MaxWidth-m_lastMaxWidth) > 0.1f)
		{
			return true;
		}

		if(TextWidth > MaxWidth && MaxWidth>0.0f)
		{
			return true;
		}

		if(m_effect == eFontEffect.none && m_effectRoot!=null)
		{
			Debug.LogWarning("DestroyImmediate");
			DestroyImmediate(m_effectRoot);
			return true;
		}

		if(m_effect != eFontEffect.none && m_effectRoot==null)
		{
			return true;
		}

		// In the editor, a missing first mesh, a different color or offset, or a mesh count not
		// matching the mode (1, 4 or 8) discards the root.
		if(!Application.isPlaying)
		{
			bool needsUpdate = false;
			if(m_effect!=eFontEffect.none)
			{
				if(m_effectMeshes==null || m_effectMeshes.Length == 0 || m_effectMeshes[0]==null)
				{
					needsUpdate = true;
				}
				else if(m_effectMeshes[0].color != m_effectColor)
				{
					needsUpdate = true;
				}
				else if(Mathf.Abs(m_effectMeshes[0].transform.localPosition.x-m_effectOffset.x)>0.001f || Mathf.Abs(m_effectMeshes[0].transform.localPosition.y-m_effectOffset.y)>0.001f)
				{
					needsUpdate = true;
				}

				switch(m_effect)
				{
					case eFontEffect.outline4:
						if(m_effectMeshes!=null && m_effectMeshes.Length!=4)
						{
							needsUpdate = true;
						}
						break;
					case eFontEffect.outline8:
						if(m_effectMeshes!=null && m_effectMeshes.Length!=8)
						{
							needsUpdate = true;
						}
						break;
					case eFontEffect.shadow:
						if(m_effectMeshes!=null && m_effectMeshes.Length!=1)
						{
							needsUpdate = true;
						}
						break;
				}
			}
			else
			{
				m_effectMeshes = null;
			}

			if(needsUpdate)
			{
				Debug.LogWarning("DestroyImmediate");
				DestroyImmediate(m_effectRoot);
				m_effectRoot = null;
				return true;
			}
		}

		return false;
	}
	
	/// <summary>
	/// The caller must store the result in m_effectRoot before AddShadow runs, because AddShadow
	/// parents under that field. Any old root and any leftover child named EFFECT are destroyed
	/// first.
	/// </summary>
	private GameObject CreateEffectRoot()
	{
		if(m_effectRoot!=null)
		{
			Debug.LogWarning("DestroyImmediate");
			DestroyImmediate(m_effectRoot);
		}

		m_effectRoot = null;
		m_effectMeshes = null;

		if(transform.FindChild(EFFECT_ROOT_NAME)!=null)
		{
			Debug.LogWarning("DestroyImmediate");
			DestroyImmediate(transform.FindChild(EFFECT_ROOT_NAME).gameObject);
		}
		
		GameObject go = new GameObject(EFFECT_ROOT_NAME);
		go.transform.parent = this.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		go.transform.localEulerAngles = Vector3.zero;
		return go;
	}

	/// <summary>
	/// Builds one copy of the main TextMesh for the given index, using m_effectMaterial or else the
	/// main renderer's shared material, offset by EFFECT_Z_OFFSET along z.
	/// </summary>
	private void AddShadow(int index)
	{
		GameObject go = new GameObject("shadow");
		go.transform.parent = m_effectRoot.transform;
		go.transform.localScale = Vector3.one;
		go.transform.localEulerAngles = Vector3.zero;
		go.transform.localPosition = GetEffectOffset(index);
		go.layer = gameObject.layer;

		MeshRenderer mr = go.AddComponent<MeshRenderer>();
		if(m_effectMaterial==null)
		{
			mr.sharedMaterial = GetComponent<Renderer>().sharedMaterial;
		}
		else
		{
			mr.sharedMaterial = m_effectMaterial;
		}

		TextMesh textmesh = go.AddComponent<TextMesh>();
		textmesh.font = m_textMesh.font;
		textmesh.fontSize = m_textMesh.fontSize;
		textmesh.characterSize = m_textMesh.characterSize;
		textmesh.anchor = m_textMesh.anchor;
		textmesh.alignment = m_textMesh.alignment;
		textmesh.lineSpacing = m_textMesh.lineSpacing;
		textmesh.text = m_textMesh.text;
		textmesh.offsetZ = EFFECT_Z_OFFSET;
		textmesh.color = m_effectColor;
	}

	/// <summary>
	/// Pending spaces are written when the next word's first non-zero-width character arrives; if
	/// that character forces a NewLine first, they are dropped.
	/// </summary>
	private void AddSpaces()
	{
		for(int i=0; i<m_spaceCount; ++i)
		{
			m_wrappedText = m_wrappedText + ' ';
			m_lineWidthSum += m_spaceWidth;
		}
		m_spaceCount = 0;
	}

	/// <summary>
	/// Flushes the pending word onto the line, writing pending spaces first only if the line
	/// already has width. A whitespace-only word adds its width but no text.
	/// </summary>
	private void AddNewWord()
	{
		if(m_lineWidthSum>0.0f)
		{
			AddSpaces();
		}

		if(m_curWord.Trim()!=string.Empty)
		{
			m_wrappedText = m_wrappedText + m_curWord;
		}

		m_lineWidthSum += m_wordWidthSum;
		m_wordWidthSum = 0.0f;
		m_curWord = string.Empty;
	}

	/// <summary>
	/// Used when one word alone exceeds MaxWidth: the word so far ends the line, and the current
	/// character, which the caller appends next, seeds the new word's width.
	/// </summary>
	private void CutNewWord()
	{
		m_wrappedText = m_wrappedText + m_curWord + "\n";
		m_spaceCount = 0;
		m_lineWidthSum = 0.0f;
		m_wordWidthSum = GetWordWidth(m_curChar.ToString());
		m_curWord = string.Empty;
	}

	/// <summary>
	/// The pending word stays in m_curWord and is written later on the new line.
	/// </summary>
	private void NewLine()
	{
		m_wrappedText = m_wrappedText + '\n';
		m_spaceCount = 0;
		m_lineWidthSum = 0.0f;
	}

	/// <summary>
	/// Markup between '&lt;' and '&gt;' goes into the word without adding width. Zero-width
	/// punctuation is added only if it fits and never breaks, so it stays on the preceding line.
	/// With room for five letters and a space as wide as a letter, "abc def" flushes "abc" on the
	/// space, writes the space at 'd', and at 'e' 4 + 2 exceeds 5, giving "abc \ndef".
	/// </summary>
	private void UpdateNewLine(string baseText)
	{
		bool inTag = false;
		for(int i=0; i<baseText.Length; ++i)
		{
			m_curChar = baseText[i];
			if(m_curChar == '<')
			{
				inTag = true;
			}

			if(inTag)
			{
				m_curWord = m_curWord + m_curChar;
				if(m_curChar == '>')
					{
						inTag = false;
					}
			}
			else
			{
				// 是否零宽度
				bool isZeroWidth = false;

				foreach(char cc in ZeroWidthChars)
				{
					// FormKD normalization on both sides makes characters with the same
					// compatibility decomposition match.
					if (m_curChar.ToString().Normalize(NormalizationForm.FormKD).Equals(cc.ToString().Normalize(NormalizationForm.FormKD)))
					{
						isZeroWidth = true;
					}
				}
				// 如果最后一个不是空格也不是回车，则统计本行宽度
				if(m_curChar != ' ' && m_curChar != '\n')
				{
					// 如果不是零宽度，则加起来
					if(!isZeroWidth)
					{
						m_wordWidthSum += GetWordWidth(m_curChar.ToString());
					}
					else
					{
						// 如果是零宽度，那么如果加上它不超过了最大宽度，也可以加上
						if(m_wordWidthSum+GetWordWidth(m_curChar.ToString()) <= MaxWidth)
						{
							m_wordWidthSum += GetWordWidth(m_curChar.ToString());
						}

					}
				}
				// 如果单词长度大于最大宽度
				if(m_wordWidthSum > MaxWidth)
				{
					// A zero-width character never cuts a word, even one already too wide.
					if(!isZeroWidth)
						CutNewWord();
				}
				// 如果当前单词长度大于0，并且加上行长度，加上空格长度大于最大行宽（即加上当前单词，会超出最大行宽）,并且不是零宽度
				else if(m_wordWidthSum > 0 && (m_lineWidthSum + m_wordWidthSum + m_spaceCount*m_spaceWidth > MaxWidth) && !isZeroWidth)
				{
					NewLine();
				}
				
				// A source newline flushes the word and always breaks.
				if(m_curChar == '\n')
				{
					AddNewWord();
					NewLine();
				}
				else if(m_curChar == ' ')
				{
					AddNewWord();
					++m_spaceCount;
				}
				else
				{
					if(!isZeroWidth)
					{
						AddSpaces();
					}
					m_curWord = m_curWord + m_curChar;
				}
			}
		}

		// An unclosed tag leaves the rest of the text in m_curWord; it is logged and still written
		// by the final AddNewWord.
		if(inTag)
		{
			Debug.LogError("End of tag not found in text:" + m_spriteText.text, gameObject);
		}

		AddNewWord();
	}

	/// <summary>
	/// Prepends characters from the end while the result fits: with room for five letters,
	/// "abcdefgh" becomes "defgh".
	/// </summary>
	private void UpdateCutBeginning(string baseText)
	{
		for(int i=baseText.Length-1; i>=0; --i)
		{
			m_curChar = baseText[i];
			if(GetWordWidth(m_curChar + m_wrappedText) > MaxWidth)
			{
				return;
			}
			m_wrappedText = m_curChar + m_wrappedText;
		}
	}

	/// <summary>
	/// With room for five letters, "abcdefgh" becomes "abcde..."; text that fits entirely gets no
	/// ellipsis.
	/// </summary>
	private void UpdateCutEnd(string baseText)
	{
		for(int i=0; i<baseText.Length; ++i)
		{
			m_curChar = baseText[i];
			if(GetWordWidth(m_curChar + m_wrappedText) > MaxWidth)
			{
				m_wrappedText = m_wrappedText + "...";
				return;
			}
			m_wrappedText = m_wrappedText + m_curChar;
		}
	}

    private void UpdateLanguageSettings()
    {
		if(!m_didOffset)
		{
		}
    }

	/// <summary>
	/// Effects are synced and m_lastMaxWidth recorded even when no wrapping happens, so NeedsUpdate
	/// stops firing for the same width.
	/// </summary>
	public void UpdateText()
	{
		if(MaxWidth > 0)
		{
			// Reset members
			string baseText = m_spriteText.Text;
			m_curChar = ' ';
			m_curWord = string.Empty;
			m_spaceWidth = this.GetSpaceWidth();
			m_spaceCount = 0;
			m_lineWidthSum = 0.0f;
			m_wordWidthSum = 0.0f;
			m_wrappedText = string.Empty;

			switch(m_wrapMode)
			{
				case eWrapMode.newline:
					UpdateNewLine(baseText);
					break;
				case eWrapMode.cutbeginning:
					UpdateCutBeginning(baseText);
					break;
				case eWrapMode.cutend:
					UpdateCutEnd(baseText);
					break;
			}

			// Needed because every measurement above overwrote m_textMesh.text.
			m_textMesh.text = m_wrappedText;
		}
		UpdateEffect();
		m_lastMaxWidth = MaxWidth;
        UpdateLanguageSettings();
	}

	/// <summary>
	/// Effect meshes must already exist, which VerifyMembers ensures.
	/// </summary>
	private void UpdateEffect()
	{
		if(m_effect != eFontEffect.none && m_effectMeshes!=null)
		{
			for(int i=0; i<m_effectMeshes.Length; ++i)
			{
				m_effectMeshes[i].text = m_textMesh.text;
				m_effectMeshes[i].fontSize = m_textMesh.fontSize;
				m_effectMeshes[i].characterSize = m_textMesh.characterSize;
				m_effectMeshes[i].lineSpacing = m_textMesh.lineSpacing;
				m_effectMeshes[i].color = m_effectColor;

				m_effectMeshes[i].transform.localPosition = GetEffectOffset(i);
			}
		}
	}

	/// <summary>
	/// Width of "x x" minus "xx", e.g. 3.0 minus 2.4 gives 0.6.
	/// </summary>
	private float GetSpaceWidth()
	{
		m_textMesh.text = "x x";
		Renderer r = GetComponent<Renderer>();
		float width = r.bounds.extents.x * 2;
		width -= GetWordWidth("xx");
		return width;
	}
	
	private float GetFirstCharacterHeight()
	{
		if(m_textMesh.text.Length==0)
		{
			return 0.0f;
		}
		string text = m_textMesh.text;
		m_textMesh.text = text[0].ToString();
		float height = this.TextHeight;
		m_textMesh.text = text;
		return height;
	}
	
	/// <summary>
	/// A string starting with '&lt;' and ending with '&gt;' counts as minus two space widths;
	/// anything else is rendered into the TextMesh and measured, staying there.
	/// </summary>
	private float GetWordWidth(string word)
	{
		if(word.StartsWith("<") && word.EndsWith(">"))
		{
			return -1.0f * GetSpaceWidth() * 2;
		}
		m_textMesh.text = word;
		Renderer r = GetComponent<Renderer>();
		return r.bounds.extents.x * 2;
	}

	/// <summary>
	/// Uses only world x and y: a right anchor at x 5 with width 2 gives x 3.
	/// </summary>
	private Vector3 GetInitPosition()
	{
		// init x
		float x = 0;
		switch(m_textMesh.anchor)
		{
			case TextAnchor.UpperLeft:
			case TextAnchor.MiddleLeft:
			case TextAnchor.LowerLeft:
				x = transform.position.x;
				break;
			case TextAnchor.UpperRight:
			case TextAnchor.MiddleRight:
			case TextAnchor.LowerRight:
				x = transform.position.x - this.TextWidth;
				break;
			case TextAnchor.UpperCenter:
			case TextAnchor.MiddleCenter:
			case TextAnchor.LowerCenter:
				x = transform.position.x - this.TextWidth/2;
				break;
		}
		// init y
		float y = 0;
		switch(m_textMesh.anchor)
		{
			case TextAnchor.LowerLeft:
			case TextAnchor.LowerRight:
			case TextAnchor.LowerCenter:
				y = transform.position.y - this.TextHeight/2;
				break;
			case TextAnchor.MiddleLeft:
			case TextAnchor.MiddleCenter:
			case TextAnchor.MiddleRight:
				y = transform.position.y + this.TextHeight/2;
				break;
			case TextAnchor.UpperLeft:
			case TextAnchor.UpperCenter:
			case TextAnchor.UpperRight:
				y = transform.position.y;
				break;
		}

		return new Vector3(x, y, transform.position.z);
	}

	private void OnFontTextureRebuild()
	{
		Debug.LogWarning(string.Format("||----Texture Rebuild----||\nTextMesh:[{0}]\nFont:[{1}]\nMaterial:[{2}]", gameObject.name, m_textMesh.font.name, GetComponent<Renderer>().sharedMaterial.name), gameObject);
	}

	
	/// <summary>
	/// The SpriteText handler is added only on first lookup, so repeated calls don't subscribe
	/// twice. On first TextMesh lookup, setting m_cachedCharacters and each Language.Get string,
	/// then restoring the text, makes the font generate those glyphs.
	/// </summary>
	private void VerifyMembers()
	{
		if(m_spriteText==null)
		{
			m_spriteText = GetComponent<SpriteText>();
			m_spriteText.delOnTextEdit+=SpriteTextUpdateText;
		}
		
		if(m_textMesh==null)
		{
			m_textMesh = GetComponent<TextMesh>();
			if(m_cachedCharacters!=string.Empty)
			{
				string rbTextCache = m_textMesh.text;
				m_textMesh.text = m_cachedCharacters;
				m_textMesh.text = rbTextCache;
			}
			if(m_cachedLocalizedKeys!=null)
			{
				foreach(string localizedKey in m_cachedLocalizedKeys)
				{
					string rbTextCache = m_textMesh.text;
					m_textMesh.text = Language.Get(localizedKey);
					m_textMesh.text = rbTextCache;
				}
			}
		}

			// Children are built only when root or meshes are missing, then collected from the
			// root.
			if(m_effect!=eFontEffect.none)
			{
				if(m_effectRoot==null || m_effectMeshes==null)
				{
					m_effectRoot = CreateEffectRoot();
					
					switch(m_effect)
					{
					case eFontEffect.shadow:
						AddShadow(0);
						break;
					case eFontEffect.outline4:
						for(int i=0;i<4;++i)
						{
							AddShadow(i);
						}
						break;
					case eFontEffect.outline8:
						for(int i=0;i<8;++i)
						{
							AddShadow(i);
						}
						break;
					}
					
					m_effectMeshes = m_effectRoot.GetComponentsInChildren<TextMesh>();
				}
			}
			else
			{
				m_effectMeshes = null;
			}
	}
}
