using UnityEngine;

/// <summary>
/// Shakes its transform around the place it had when the shake began.
/// </summary>
public class AutoShake : MonoBehaviour
{
	private const float SHAKE_DISTANCE = 2f;

	private bool m_isShaking = false;
	private float m_timeLeft = 0f;
	private Vector3 m_restPosition;

	/// <summary>
	/// Shakes for aTime seconds, by default until StopShake. A call while already shaking only
	/// renews the time, so it can be called every frame.
	/// </summary>
	public void Shake(float aTime = float.PositiveInfinity)
	{
		if (!m_isShaking)
		{
			m_restPosition = transform.localPosition;
			m_isShaking = true;
		}
		m_timeLeft = aTime;
	}

	/// <summary>
	/// Ends the shake and puts the transform back where it was.
	/// </summary>
	public void StopShake()
	{
		if (m_isShaking)
		{
			m_isShaking = false;
			transform.localPosition = m_restPosition;
		}
	}

	void Update()
	{
		if (!m_isShaking)
		{
			return;
		}

		m_timeLeft -= Time.deltaTime;
		if (m_timeLeft <= 0f)
		{
			StopShake();
			return;
		}

		Vector2 offset = Random.insideUnitCircle * SHAKE_DISTANCE;
		transform.localPosition = m_restPosition + new Vector3(offset.x, offset.y, 0f);
	}
}
