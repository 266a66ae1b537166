using UnityEngine;

/// <summary>
/// Bumps its text: scales it up by m_bumpScale and back over m_totalBumpTime seconds, once or, with
/// m_looping, over and over.
/// </summary>
public class FontBumpEffect : MonoBehaviour
{
	public enum eBumpDirection
	{
		ALL
	}

	/// <summary>
	/// How much the text grows at the top of the bump, as a fraction of its size: 0.075 is 7.5%.
	/// </summary>
	public float m_bumpScale = 0.1f;
	public float m_totalBumpTime = 0.5f;
	public bool m_looping = false;
	public eBumpDirection m_direction = eBumpDirection.ALL;

	private Vector3 m_baseScale;
	private float m_time = 0f;

	void Start()
	{
		// Taken here rather than in Awake: the fields are set right after AddComponent.
		m_baseScale = transform.localScale;
	}

	void Update()
	{
		m_time += Time.deltaTime;
		if (m_time >= m_totalBumpTime)
		{
			if (!m_looping)
			{
				transform.localScale = m_baseScale;
				m_time = 0f;
				enabled = false;
				return;
			}
			m_time %= m_totalBumpTime;
		}

		// Up over the first half, back down over the second.
		float bump = 1f + m_bumpScale * Mathf.Sin(Mathf.PI * m_time / m_totalBumpTime);
		switch (m_direction)
		{
		case eBumpDirection.ALL:
			transform.localScale = m_baseScale * bump;
			break;
		}
	}
}
