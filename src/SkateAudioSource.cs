/*
 * Scales the sibling AudioSource's volume by the current profile's sound or music level and a
 * global multiplier from the gameplay database, and recomputes it whenever either volume-change
 * event fires. While the game state is PAUSED it mutes the source, then restores the computed
 * volume once the pause ends.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SkateAudioSource : MonoBehaviour
{
	public enum eAudioSourceType
	{
		sfx,
		music
	}
	
	[SerializeField]
	private eAudioSourceType m_audioSourceType;
	
	private AudioSource m_audioSource;
	
	private float m_originalVolume;
	
	public enum eState
	{
		normal,
		paused
	}
	
	private eState m_state = eState.normal;
	
	void Awake ()
	{
		m_audioSource = GetComponent<AudioSource>();
		if (m_audioSource != null)
		{
			// The inspector volume is kept as the baseline so each recompute multiplies from it
			// rather than compounding earlier results.
			m_originalVolume = m_audioSource.volume;
		}
		UpdateVolume();
	}
	
	void OnEnable ()
	{
    // Both events are subscribed whatever the source type; UpdateVolume picks the matching level
    // itself.
    SkateboardPlayerProfile.OnVolumeChangeSFX += UpdateVolume;
		SkateboardPlayerProfile.OnVolumeChangeMusic += UpdateVolume;
	}
	
	void OnDisable ()
	{
    SkateboardPlayerProfile.OnVolumeChangeSFX -= UpdateVolume;
		SkateboardPlayerProfile.OnVolumeChangeMusic -= UpdateVolume;
	}
	
	void LateUpdate ()
	{
		if (m_audioSource != null)
		{
			// The state flag makes muting and restoring happen once per pause transition instead
			// of every frame.
			switch (m_state)
			{
			case eState.normal:
				if (CONST.GAME_STATE == GameState.PAUSED)
				{
					m_audioSource.volume = 0.0f;
					m_state = eState.paused;
				}
				break;
			case eState.paused:
				if (CONST.GAME_STATE != GameState.PAUSED)
				{
					UpdateVolume();
					m_state = eState.normal;
				}
				break;
			}
		}
	}
	
	private void UpdateVolume ()
	{
		if (m_audioSource != null)
		{
			float t_volume = m_originalVolume;
			
			switch (m_audioSourceType)
			{
			case eAudioSourceType.sfx:
				int t_sfxLevelInt = (int) SkateboardPlayerProfileManager.Instance.GetCurrentProfile().SoundLevel;
				// The profile level is cast to an index into VOLUME_FACTOR; the final volume is
				// the baseline times that factor times the SFX multiplier.
				t_volume *= CONST.VOLUME_FACTOR[t_sfxLevelInt] * SkateboardGameplayDatabase.Instance.GlobalSFXVolumeMultiplicator;
				break;
			case eAudioSourceType.music:
				int t_musicLevelInt = (int) SkateboardPlayerProfileManager.Instance.GetCurrentProfile().MusicLevel;
				t_volume *= CONST.VOLUME_FACTOR[t_musicLevelInt] * SkateboardGameplayDatabase.Instance.GlobalMusicVolumeMultiplicator;
				break;
			}
			
			m_audioSource.volume = t_volume;
		}
	}
}
