/*
 * Draws a glow copy of a parent's TextMesh with a given material and keeps its text, anchor and
 * alignment in step through the parent SpriteText's edit callback. Init must run once the object
 * sits under a parent with both components; SetColor and Hide act on the glow's own renderer.
 */
using UnityEngine;

public class RRTextGlow : MonoBehaviour
{
	private float m_baseOffset;
	private const float m_sizeRatio = 1.0f;
	
	public Color m_initColor = Color.white;
	
	private TextMesh m_parentTextMesh;
	private SpriteText m_parentSpriteText;
	private TextMesh m_textMesh;
	public TextMesh textMesh { get { return m_textMesh; } }

	private MeshRenderer m_meshRenderer;
	
	/// <summary>
	/// OnDestroy removes the handler only if the parent SpriteText was found.
	/// </summary>
	public void Init(Material glowMaterial)
	{
		m_parentTextMesh = transform.parent.gameObject.GetComponent<TextMesh>();
		m_parentSpriteText = transform.parent.gameObject.GetComponent<SpriteText>();
		m_parentSpriteText.delOnTextEdit += this.UpdateText;
		
		InitTextGlow(glowMaterial);
		transform.localScale = Vector3.one;
	}

	public void OnDestroy()
	{
		if(m_parentSpriteText!=null)
		{
			m_parentSpriteText.delOnTextEdit -= this.UpdateText;
		}
	}
	
	private void InitTextGlow(Material glowMaterial)
	{
		MeshRenderer mr = gameObject.AddComponent<MeshRenderer>();
		mr.material = glowMaterial;
		
		m_textMesh = gameObject.AddComponent<TextMesh>();
		m_textMesh.font = m_parentTextMesh.font;
		
		// With m_sizeRatio 1 sizes match; otherwise characterSize compensates, e.g. ratio 2 turns
		// fontSize 40, size 1 into fontSize 20, size 2, keeping the world size.
		m_textMesh.fontSize = Mathf.RoundToInt(m_parentTextMesh.fontSize / m_sizeRatio);
		m_textMesh.characterSize = m_parentTextMesh.characterSize * ((float)m_parentTextMesh.fontSize / (float)m_textMesh.fontSize);
		
		m_textMesh.anchor = m_parentTextMesh.anchor;
		m_textMesh.alignment = m_parentTextMesh.alignment;
		m_textMesh.lineSpacing = m_parentTextMesh.lineSpacing;
		m_textMesh.text = m_parentTextMesh.text;
		m_textMesh.offsetZ = 0.5f;
		
		// The material's _Color becomes the base tint that SetColor multiplies by.
		if(glowMaterial.HasProperty("_Color"))
		{
			m_initColor = glowMaterial.GetColor("_Color");
		}
		if(glowMaterial.HasProperty("_Offset"))
		{
			m_baseOffset = glowMaterial.GetFloat("_Offset");
		}
		else
		{
			Debug.LogWarning("WARNING: Glow material should have _Offset property!");
		}
	}
	
	private void UpdateText()
	{
		if(m_textMesh != null && m_parentTextMesh != null)
		{
			m_textMesh.text = m_parentTextMesh.text;
			m_textMesh.anchor = m_parentTextMesh.anchor;
			m_textMesh.alignment = m_parentTextMesh.alignment;
		}
	}
	
	public void Hide(bool isHidden)
	{
		if(m_meshRenderer==null)
		{
			m_meshRenderer = (MeshRenderer)GetComponent(typeof(MeshRenderer));
		}
		m_meshRenderer.enabled = !isHidden;
	}

	public void SetColor(Color color)
	{
		if(m_meshRenderer==null)
		{
			m_meshRenderer = (MeshRenderer)GetComponent(typeof(MeshRenderer));
		}
		m_meshRenderer.material.SetColor("_Color", m_initColor * color);
	}
}
