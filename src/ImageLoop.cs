/*
 * Cross-fades five child background sprites in a loop. Start gathers them and sets up the first
 * fade; once m_delay has counted down, Update moves to the next sprite every m_LoopTimeDelta
 * seconds and fades it in over m_FadeTime seconds as the previous one fades out.
 */
using UnityEngine;

public class ImageLoop : MonoBehaviour {
	private PackedSprite[] m_PackedSprites;

	public float m_LoopTimeDelta = 5.0f;
	public float m_FadeTime = 1.0f;
	public float m_delay = 2f;

	private float m_fTimeDeltaSum = 0;
	private float m_fAlphaSum = 0;
	private int m_nCurIndex = 0;
	private int m_nPrevIndex = 0;

	// Use this for initialization
	private void Start() {	
		this.m_fTimeDeltaSum = 0f;
		// The order shown follows this array's order, not the child names.
		this.m_PackedSprites = new PackedSprite[5];
		this.m_PackedSprites[0] = this.transform.FindChild("UIBackground1").GetComponent<PackedSprite>();
		this.m_PackedSprites[1] = this.transform.FindChild("UIBackground3").GetComponent<PackedSprite>();
		this.m_PackedSprites[2] = this.transform.FindChild("UIBackground4").GetComponent<PackedSprite>();
		this.m_PackedSprites[3] = this.transform.FindChild("UIBackground0").GetComponent<PackedSprite>();	
		this.m_PackedSprites[4] = this.transform.FindChild("UIBackground2").GetComponent<PackedSprite>();		
		this.m_nCurIndex = 0;

		NextImage();
	}
	
	// Update is called once per frame
	private void Update() {
		// Until the delay runs out, the first sprite stays opaque and the second stays
		// transparent.
		if (m_delay <= 0)
		{
			this.m_fTimeDeltaSum += Time.deltaTime;
			if (this.m_fTimeDeltaSum >= this.m_LoopTimeDelta) {
				// Reset
				this.m_fTimeDeltaSum -= this.m_LoopTimeDelta;
				NextImage();
			}

			UpdateAlpha();
		} else {
			m_delay -= Time.deltaTime;
		}
	}

	private void NextImage() {
		this.m_fAlphaSum = 0f;
		this.m_nPrevIndex = this.m_nCurIndex;
		// Wraps after the last sprite, so index 4 advances to 0.
		this.m_nCurIndex = ++this.m_nCurIndex >= this.m_PackedSprites.Length ? 0 : this.m_nCurIndex;

		this.m_PackedSprites[m_nPrevIndex].SetColor(Color.white);
		this.m_PackedSprites[m_nCurIndex].SetColor(new Color(1f, 1f, 1f, 0f));
		for (int i=0; i<this.m_PackedSprites.Length; i++) {
			// Only the outgoing and incoming sprites stay visible.
			m_PackedSprites[i].spriteMesh.Hide(i != m_nCurIndex && i != m_nPrevIndex);
		}
	}

	private void UpdateAlpha() {
		// With a 1 s fade at 50 fps, alpha rises 0.02 per frame and reaches 1 after 50 frames.
		this.m_fAlphaSum = Mathf.Clamp(this.m_fAlphaSum + Time.deltaTime / this.m_FadeTime, 0f, 1f);
		this.m_PackedSprites[m_nPrevIndex].SetColor(new Color(1f, 1f, 1f, 1f - this.m_fAlphaSum));
		this.m_PackedSprites[m_nCurIndex].SetColor(new Color(1f, 1f, 1f, this.m_fAlphaSum));
	}
}
