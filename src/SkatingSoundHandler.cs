/*
 * Drives the skater's sounds. Init sets up the sources, Update mixes the looping roll and grind
 * sources every frame, and the play methods trigger one-shot or grind sounds. One-shot skating
 * sounds are 3D sources with linear rolloff, while SFX sounds are 2D and bypass effects and reverb
 * zones. In multiplayer each play call also sends a message that names the sound type, the level
 * time and the sound index.
 */
using UnityEngine;

public class SkatingSoundHandler : MonoBehaviour
{
    /// <summary>
    /// Each enum's order must match its path array below, since the enum value is used as the array
    /// index; qty is the count that sizes those arrays.
    /// </summary>
    public enum eSkatingSound : int
    {
        PUSH_FX,
        BRAKE_FX,
        OLLIE_FX,
        LAND_FX,
        BAIL_FX,
        RAIL_HIT_FX,
        RAIL_SLIDING_END_FX,
        RAIL_GRIND_END_FX,
        qty
    }

    public enum eGrindSound : int
    {
        RAIL_SLIDE_FX,
        RAIL_GRIND_FX,
        qty
    }

    public enum eSfxSound : int
    {
        BEEP_FX,
        END_FX,
        qty
    }

    public static readonly string[] arSkatingSoundPaths = new string[(int)eSkatingSound.qty]
    {
        "Audio/Skate_FX/skate_push",
        "Audio/Skate_FX/skate_braking",
        "Audio/Skate_FX/skate_ollie",
        "Audio/Skate_FX/skate_landing_High",
        "Audio/Skate_FX/skate_bail",
        "Audio/Skate_FX/skate_grinding_start",
        "Audio/Skate_FX/skate_sliding_end",
        "Audio/Skate_FX/skate_grinding_end",
    };

    public static readonly string[] arGrindSoundPaths = new string[(int)eGrindSound.qty]
    {
        "Audio/Skate_FX/skate_sliding_loop",
        "Audio/Skate_FX/skate_grinding_loop"
    };

    public static readonly string[] arSfxSoundPaths = new string[(int)eSfxSound.qty]
    {
        "Audio/Level_FX/ingame_timer_runningout_beep",
        "Audio/Level_FX/ingame_round_end"
    };


    public static SkatingSoundHandler INSTANCE = null;

    public SkatingEngine gScript;

    private bool                m_isInitialized = false;
    private AudioSource[]       m_skatingAudioSources;
    private AudioSource[]       m_sfxAudioSources;
    private AudioClip[]         m_grindClips;

    private AudioSource as_roll;
    private AudioSource as_grind;

    protected float soundLevel;

    /// <summary>
    /// INSTANCE is set before the guard, so each call makes this the current handler, while the
    /// setup below runs only once.
    /// </summary>
    public void Init()
    {
        INSTANCE = this;

        if (m_isInitialized)
        {
            // Return if already initialized.
            return;
        }

        m_isInitialized = true;

        // Get single audio sources.
        as_roll = gameObject.FindChildByName("Sk_ROLL").GetComponent<AudioSource>();
        as_grind = gameObject.FindChildByName("Sk_GRIND").GetComponent<AudioSource>();

        // Calculate Sound Level.
        int soundSliderNumber = (int)SkateboardPlayerProfileManager.Instance.GetCurrentProfile().SoundLevel;
        // The profile slider is divided by 5, so a setting of 3 gives a base level of 0.6 before
        // the global SFX multiplier.
        soundLevel = soundSliderNumber / 5.0f;

        #region Init Skating Sound Sources
        // The size 8 matches eSkatingSound.qty; likewise 2 below matches eSfxSound.qty and
        // eGrindSound.qty.
        m_skatingAudioSources = new AudioSource[8];
        for (int i = 0; i < (int)eSkatingSound.qty; i++)
        {
            m_skatingAudioSources[i] = gameObject.AddComponent<AudioSource>() as AudioSource;
            m_skatingAudioSources[i].clip = Resources.Load<AudioClip>(arSkatingSoundPaths[i]);
            m_skatingAudioSources[i].playOnAwake = false;
            m_skatingAudioSources[i].volume = soundLevel * SkateboardGameplayDatabase.Instance.GlobalSFXVolumeMultiplicator;
            m_skatingAudioSources[i].rolloffMode = AudioRolloffMode.Linear;
            m_skatingAudioSources[i].spatialBlend = 1.0f;
        }
        #endregion

        #region Init SFX Sound Sources
        m_sfxAudioSources = new AudioSource[2];
        for (int aIndex = 0; aIndex < (int)eSfxSound.qty; aIndex++)
        {
            m_sfxAudioSources[aIndex] = gameObject.AddComponent<AudioSource>() as AudioSource;
            m_sfxAudioSources[aIndex].clip = Resources.Load<AudioClip>(arSfxSoundPaths[aIndex]);
            m_sfxAudioSources[aIndex].playOnAwake = false;
            m_sfxAudioSources[aIndex].volume = soundLevel * SkateboardGameplayDatabase.Instance.GlobalSFXVolumeMultiplicator;
            m_sfxAudioSources[aIndex].spatialBlend = 0.0f;
            m_sfxAudioSources[aIndex].bypassEffects = true;
            m_sfxAudioSources[aIndex].bypassListenerEffects = true;
            m_sfxAudioSources[aIndex].bypassReverbZones = true;
        }
        #endregion

        #region Init Grind Sound Sources
        // Grind sounds get clips only, not their own sources: play_grind_sound swaps these onto
        // the single Sk_GRIND source.
        m_grindClips = new AudioClip[2];
        for (int i = 0; i < (int)eGrindSound.qty; i++)
        {
            m_grindClips[i] = Resources.Load<AudioClip>(arGrindSoundPaths[i]);
        }
        #endregion

        // The roll source starts silent and keeps playing; Update then only changes its volume.
        if (!as_roll.isPlaying)
        {
            as_roll.volume = 0.0f;
            as_roll.Play();
        }
    }


    /// <summary>
    /// Needs Init to have run first, since the roll and grind sources are found there. On the
    /// ground, grinding silences the roll, a bail silences both sources and being in the air
    /// silences both sources too.
    /// </summary>
    public virtual void Update()
    {
        if (!gScript.inAir)
        {
            if (gScript.IsGrind)
            {
                as_grind.volume = soundLevel * SkateboardGameplayDatabase.Instance.GlobalSFXVolumeMultiplicator;
                as_roll.volume = 0.0f;
            }
            else
            {
                if (gScript.MyStat != "bail")
                {
                    // Roll volume rises with speed, half the speed value, capped at the sound
                    // level: speed 1 gives 0.5 when the cap is at least that.
                    as_roll.volume = Mathf.Clamp(gScript.MySpeed / 2.0f, 0.0f, soundLevel * SkateboardGameplayDatabase.Instance.GlobalSFXVolumeMultiplicator);
                }
                else
                {
                    as_roll.volume = 0.0f;
                }

                as_grind.volume = 0.0f;
            }
        }
        else
        {
            as_roll.volume = 0.0f;
            as_grind.volume = 0.0f;
        }
    }


    public float GetGrindVolume()
    {
        return as_grind.volume;
    }


    public float GetRollVolume()
    {
        return as_roll.volume;
    }


    public void play_audio(eSkatingSound aSkatingSound)
    {
        m_skatingAudioSources[(int)aSkatingSound].Play();

        // Send Multiplayer Update for Sound.
        if (CONST.GAME_MODE == GameMode.MultiPlayer && gScript != null)
        {
            // The message has the form type|time:index, with type 2 for skating sounds, 3 for SFX
            // and 4 for grind sounds; an ollie at 12.5 seconds sends 2|12.5:2.
            string content = 2.ToString() + "|" + Time.timeSinceLevelLoad.ToString() + ":" + ((int)aSkatingSound).ToString();
            MultiplayerController.INSTANCE.SendPlayerUpdate(content);
        }
    }


    public void play_audio(eSfxSound aSfxSound)
    {
        m_sfxAudioSources[(int)aSfxSound].Play();
		
		// Send Multiplayer Update for Sound.
        if (CONST.GAME_MODE == GameMode.MultiPlayer && gScript != null)
        {
            string content = 3.ToString() + "|" + Time.timeSinceLevelLoad.ToString() + ":" + ((int)aSfxSound).ToString();
            MultiplayerController.INSTANCE.SendPlayerUpdate(content);
        }
    }


    public void play_grind_sound(eGrindSound aGrindSound)
    {
        as_grind.clip = m_grindClips[(int)aGrindSound];
        as_grind.Play();

        // Send Multiplayer Update for Sound.
        if (CONST.GAME_MODE == GameMode.MultiPlayer && gScript != null)
        {
            string content = 4.ToString() + "|" + Time.timeSinceLevelLoad.ToString() + ":" + ((int)aGrindSound).ToString();
            MultiplayerController.INSTANCE.SendPlayerUpdate(content);
        }
    }


    public void mute_skatingFX(bool state)
    {
        // This takes every AudioSource on this object and its children, so the roll, grind and
        // added sources are all muted or unmuted together.
        AudioSource[] asaSkatingFX = gameObject.GetComponentsInChildren<AudioSource>();
        foreach (AudioSource sound in asaSkatingFX)
        {
            sound.mute = state;
        }
    }
}
