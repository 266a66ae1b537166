/*
 * Plays every particle system assigned in the inspector when Play is called, and does nothing if
 * the array is unset.
 */
using UnityEngine;

public class RRParticleSystemHandler : MonoBehaviour {
    [SerializeField]
    private ParticleSystem[] m_arParticleSystems;
    
    #region Monobehaviour

    private void Awake()
    {

    }

    #endregion
    public void Play()
    {
        if (m_arParticleSystems != null)
        {
            foreach (var ps in m_arParticleSystems)
            {
                ps.Play();
            }
        }
    }
}
