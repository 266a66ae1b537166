/*
 * Keeps the sibling particle system stopped while at least one trigger region is entered, and
 * playing again once the count of entries minus exits returns to zero, checking the count in every
 * LateUpdate.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class SkateParticleEffect : MonoBehaviour
{
	private ParticleSystem m_particleSystem;
	
	private int m_triggerCount = 0;
	
	private void Awake ()
	{
		m_particleSystem = GetComponent<ParticleSystem>();
	}
	
	private void LateUpdate ()
	{
		UpdateParticleSystem ();
	}
	
	public void TriggerEnter ()
	{
		m_triggerCount++;		
	}
	
	public void TriggerExit ()
	{
		m_triggerCount--;
	}
	
	private void UpdateParticleSystem ()
	{
		if (m_particleSystem.isPlaying && m_triggerCount > 0)
		{
			m_particleSystem.Stop();
		}
		else if (!m_particleSystem.isPlaying && m_triggerCount == 0)
		{
			m_particleSystem.Play();
		}
	}
}
