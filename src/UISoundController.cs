/*
 * Persistent singleton that plays UI sound effects and background music. Awake on the first
 * instance creates an effects AudioSource on its own GameObject and a music AudioSource on a
 * child, and preloads in-game clips; later copies destroy themselves. Music calls do nothing when
 * the current profile uses its own music; otherwise they load clips from Resources/Audio/Music by
 * name and scale volume by the profile music level and a global multiplier. PlaySoundById loads UI
 * clips lazily, then plays the chosen clip once at a volume from the profile sound level.
 */
using System;
using RRMediation;
using UnityEngine;

public class UISoundController : MonoBehaviour
{
    /// <summary>
    /// UI clips start null and are loaded on their first request in PlaySoundById; the in-game
    /// clips below are filled by PreloadIngameSounds.
    /// </summary>
    private AudioClip _clickSound;
    private AudioClip _selectSound;
    private AudioClip _lockedSound;
    private AudioClip _changeSelectionSound;
    private AudioClip _popupAppearSound;
    private AudioClip _popupCloseSound;
    private AudioClip _purchaseSound;
    private AudioClip _attribFullSound;
    private AudioClip _bonusGiven;
    private AudioClip _totalBonus;
    private AudioClip _continueSound;
    private AudioClip _backSound;
    private AudioClip _itemPicked;
    private AudioClip _pointCashed;
    private AudioClip _expTrickle;
    private AudioClip _guitar1;
    private AudioClip _guitar2;
    private AudioClip _multiplierGain;
    private AudioClip _multiplierLost;
    private GameObject uiMusicGO;
    private AudioSource m_musicAudioSource;
    private AudioSource m_sfxAudioSource;
    public UnityEngine.AudioSource UIMusic
    {
        get
        {
            return m_musicAudioSource;
        }
    }

    void Awake()
    {
        // instance is static, so only the first controller to wake sets itself up; any later one,
        // such as a copy in a newly loaded scene, is destroyed.
        if (instance == null)
        {
            m_sfxAudioSource = gameObject.AddComponent<AudioSource>();
            // The bypass flags keep UI sounds free of filters, listener effects and reverb zones.
            m_sfxAudioSource.bypassEffects = true;
            m_sfxAudioSource.bypassListenerEffects = true;
            m_sfxAudioSource.bypassReverbZones = true;

            uiMusicGO = new GameObject("UIMusic");
            uiMusicGO.transform.parent = transform;
            m_musicAudioSource = uiMusicGO.AddComponent<AudioSource>();
            
            instance = this;
            PreloadIngameSounds();

            // DontDestroyOnLoad only acts on root objects, so a controller nested under a parent
            // depends on that parent to survive scene loads.
            if (transform.parent == null)
            {
                GameObject.DontDestroyOnLoad(gameObject);
            }
        }
        else
        {
            GameObject.Destroy(gameObject);
        }
    }

    static UISoundController instance = null;
    public static UISoundController GetInstance()
    {
        // Used when no controller was placed in a scene: AddComponent runs Awake at once, which
        // registers the instance and builds the audio sources before it is returned.
        if (instance == null)
        {
            GameObject go = new GameObject("UISoundController");
            instance = go.AddComponent<UISoundController>();
            Debug.LogWarning("UISoundController instance was null, are you missing global objects?");
        }

        return instance;
    }

    private void PreloadIngameSounds()
    {
        // Loaded up front so gameplay cues need no Resources.Load during play; a missing asset
        // leaves its field null.
        _pointCashed = (AudioClip)Resources.Load("Audio/UI/points_cashed", typeof(AudioClip));
        _itemPicked = (AudioClip)Resources.Load("Audio/Level_FX/ingame_pickup_items", typeof(AudioClip));
        _guitar1 = (AudioClip)Resources.Load("Audio/Level_FX/ingame_achievement_guitar1", typeof(AudioClip));
        _guitar2 = (AudioClip)Resources.Load("Audio/Level_FX/ingame_achievement_guitar2", typeof(AudioClip));
        _multiplierGain = (AudioClip)Resources.Load("Audio/Level_FX/ingame_multiplier_gain", typeof(AudioClip));
        _multiplierLost = (AudioClip)Resources.Load("Audio/Level_FX/ingame_multiplier_lost", typeof(AudioClip));
    }

    public void PlayUIMusic(bool aIgnoreNative = false)
    {
        // The menu track loops and has no completion callback.
        PlayMusic("track01_menu", true, null, aIgnoreNative);
    }

    public void PlayGameMusic(string aFile, Action aCallback, bool aIgnoreNative = false)
    {
        // Game tracks do not loop; a non-null callback sends playback through the coroutine path
        // in loadAudioFileAtPath_Unity.
        PlayMusic(aFile, false, aCallback, aIgnoreNative);
    }

    public void PlayMusic(string aFile, bool aLoop, Action aCallback, bool aIgnoreNative)
    {
        // Music requests are dropped while an ad interstitial or video is showing, so no track
        // starts over it.
        if(RRMediationController.INSTANCE != null && RRMediationController.INSTANCE.IsInterstitialOrVideoShowing())
        {
            return;
        }

        // No clip or a different track name loads and plays the file; the same track that is not
        // playing is resumed; the same track already playing is left alone.
        if(SkateboardPlayerProfileManager.Instance.GetCurrentProfile().IsUsingOwnMusic == ToggleValue.OFF)
        {
            if(m_musicAudioSource.clip == null)
            {
                loadAudioFileAtPath_Unity(aFile, aLoop, aCallback);
            } else if(m_musicAudioSource.clip.name != aFile)
            {
                loadAudioFileAtPath_Unity(aFile, aLoop, aCallback);
            }
            else if(m_musicAudioSource.isPlaying == false)
            {
                m_musicAudioSource.ResumeAudio();
            }

        }
    }

    private void loadAudioFileAtPath_Unity(string file, bool loop, Action callback)
    {
        if(SkateboardPlayerProfileManager.Instance.GetCurrentProfile().IsUsingOwnMusic == ToggleValue.OFF)
        {
            Debug.Log("loadAudioFileAtPath_Unity:" + file);
            m_musicAudioSource.clip = Resources.Load("Audio/Music/" + file, typeof(AudioClip)) as AudioClip;
            // Renames the loaded clip to the requested key, so the name check in PlayMusic matches
            // the next request for the same file.
            m_musicAudioSource.clip.name = file;

            // MusicLevel is used as an index into CONST.VOLUME_FACTOR, so it must stay within that
            // table; the factor is then scaled by the global music multiplier.
            int __tempLevel = (int)SkateboardPlayerProfileManager.Instance.GetCurrentProfile().MusicLevel;
            m_musicAudioSource.volume = CONST.VOLUME_FACTOR[__tempLevel] * SkateboardGameplayDatabase.Instance.GlobalMusicVolumeMultiplicator;
            m_musicAudioSource.bypassEffects = true;
            m_musicAudioSource.bypassListenerEffects = true;
            m_musicAudioSource.bypassReverbZones = true;
            m_musicAudioSource.loop = loop;

            // Without a callback the clip simply plays; with one, playback runs through the
            // playAudio coroutine on this component, which is given the callback.
            if(callback == null)
            {
                m_musicAudioSource.Play();
            } else
            {
                StartCoroutine(m_musicAudioSource.playAudio(callback));
            }
        }
    }

    public void AdjustUIMusicVolume(bool aIgnoreNative = false)
    {
        if(SkateboardPlayerProfileManager.Instance.GetCurrentProfile().IsUsingOwnMusic == ToggleValue.OFF)
        {
            int __tempLevel = (int)SkateboardPlayerProfileManager.Instance.GetCurrentProfile().MusicLevel;
            // Recomputes the same volume as a load, applied to the clip already assigned.
            m_musicAudioSource.volume = CONST.VOLUME_FACTOR[__tempLevel] * SkateboardGameplayDatabase.Instance.GlobalMusicVolumeMultiplicator;

        }

    }

    public void PauseUIMusic(bool aIgnoreNative = false)
    {
        if(SkateboardPlayerProfileManager.Instance.GetCurrentProfile().IsUsingOwnMusic == ToggleValue.OFF)
        {
            // Pausing acts only on a playing source and keeps the clip, so PlayMusic with the same
            // name resumes it.
            if(m_musicAudioSource.isPlaying)
            {
                m_musicAudioSource.PauseAudio();
            }
        }
    }

    public void StopUIMusic(bool aIgnoreNative = false)
    {
        if(SkateboardPlayerProfileManager.Instance.GetCurrentProfile().IsUsingOwnMusic == ToggleValue.OFF)
        {
            if(m_musicAudioSource.isPlaying)
            {
                // Clearing the clip makes the next PlayMusic reload from Resources; while paused,
                // isPlaying is false, so nothing is stopped or cleared.
                m_musicAudioSource.Stop();
                m_musicAudioSource.clip = null;
            }
        }
    }
    public void PlaySoundById(UISound id)
    {
        switch(id)
        {
            // Each UI case loads its clip on the first request and reuses the cached one
            // afterwards.
            case UISound.SELECT_SOUND:
                if(_selectSound == null)
                {
                    _selectSound = (AudioClip)Resources.Load("Audio/UI/ui_click_accept", typeof(AudioClip));
                }
                m_sfxAudioSource.clip = _selectSound;
                break;
            case UISound.CLICK_SOUND:
                if(_clickSound == null)
                {
                    _clickSound = (AudioClip)Resources.Load("Audio/UI/ui_click_01", typeof(AudioClip));
                }
                m_sfxAudioSource.clip = _clickSound;
                break;
            case UISound.CHANGE_SELECTION_SOUND:
                if(_changeSelectionSound == null)
                {
                    _changeSelectionSound = (AudioClip)Resources.Load("Audio/UI/ui_click_08", typeof(AudioClip));
                }
                m_sfxAudioSource.clip = _changeSelectionSound;
                break;
            case UISound.LOCKED_SOUND:
                if(_lockedSound == null)
                {
                    _lockedSound = (AudioClip)Resources.Load("Audio/UI/ui_click_06", typeof(AudioClip));
                }
                m_sfxAudioSource.clip = _lockedSound;
                break;
            case UISound.POPUP_APPEAR:
                if(_popupAppearSound == null)
                {
                    _popupAppearSound = (AudioClip)Resources.Load("Audio/UI/ui_popup_appear", typeof(AudioClip));
                }
                m_sfxAudioSource.clip = _popupAppearSound;
                break;
            case UISound.POPUP_CLOSE:
                if(_popupCloseSound == null)
                {
                    _popupCloseSound = (AudioClip)Resources.Load("Audio/UI/ui_popup_close", typeof(AudioClip));
                }
                m_sfxAudioSource.clip = _popupCloseSound;
                break;
            case UISound.PURCHASE_CONFIRM:
                if(_purchaseSound == null)
                {
                    _purchaseSound = (AudioClip)Resources.Load("Audio/UI/ui_confirm_purchase", typeof(AudioClip));
                }
                m_sfxAudioSource.clip = _purchaseSound;
                break;
            case UISound.ATTRIBUTE_FULL:
                if(_attribFullSound == null)
                {
                    _attribFullSound = (AudioClip)Resources.Load("Audio/UI/ui_click_locked_02", typeof(AudioClip));
                }
                m_sfxAudioSource.clip = _attribFullSound;
                break;
            case UISound.BONUS_GIVEN:
                if(_bonusGiven == null)
                {
                    _bonusGiven = (AudioClip)Resources.Load("Audio/UI/ui_click_04", typeof(AudioClip));
                }
                m_sfxAudioSource.clip = _bonusGiven;
                break;
            case UISound.TOTAL_BONUS:
                if(_totalBonus == null)
                {
                    _totalBonus = (AudioClip)Resources.Load("Audio/UI/ui_click_05", typeof(AudioClip));
                }
                m_sfxAudioSource.clip = _totalBonus;
                break;
            case UISound.CONTINUE_SOUND:
                if(_continueSound == null)
                {
                    _continueSound = (AudioClip)Resources.Load("Audio/UI/ui_skate_01", typeof(AudioClip));
                }
                m_sfxAudioSource.clip = _continueSound;
                break;
            case UISound.BACK_SOUND:
                if(_backSound == null)
                {
                    _backSound = (AudioClip)Resources.Load("Audio/UI/ui_skate_02", typeof(AudioClip));
                }
                m_sfxAudioSource.clip = _backSound;
                break;
            case UISound.EXP_TRICKLE:
                if(_expTrickle == null)
                {
                    _expTrickle = (AudioClip)Resources.Load("Audio/UI/ui_exp_rollingin", typeof(AudioClip));
                }
                m_sfxAudioSource.clip = _expTrickle;
                break;
            // In-game cues use the clips from PreloadIngameSounds and load nothing here.
            case UISound.ITEM_PICKED:
                m_sfxAudioSource.clip = _itemPicked;
                break;
            case UISound.POINT_ADDED:
                m_sfxAudioSource.clip = _pointCashed;
                break;
            case UISound.GUITAR1:
                m_sfxAudioSource.clip = _guitar1;
                break;
            case UISound.GUITAR2:
                m_sfxAudioSource.clip = _guitar2;
                break;
            case UISound.MULTIPLIER_GAIN:
                m_sfxAudioSource.clip = _multiplierGain;
                break;
            case UISound.MULTIPLIER_LOST:
                m_sfxAudioSource.clip = _multiplierLost;
                break;
        }
        // Effects volume is SoundLevel out of 5 times the global SFX multiplier; for example level
        // 3 with a multiplier of 1 gives 0.6. An id that matches no case replays whichever clip
        // was set last.
        int __tempLevel = (int)SkateboardPlayerProfileManager.Instance.GetCurrentProfile().SoundLevel;
        // GetComponent looks only at this GameObject, so it returns the effects source added in
        // Awake, not the music source on the child.
        gameObject.GetComponent<AudioSource>().volume = ((float)__tempLevel / 5) * SkateboardGameplayDatabase.Instance.GlobalSFXVolumeMultiplicator;
        gameObject.GetComponent<AudioSource>().loop = false;
        gameObject.GetComponent<AudioSource>().mute = false;
        // Play restarts the single effects source, so a new sound cuts off one that is still
        // playing.
        gameObject.GetComponent<AudioSource>().Play();
    }

    void OnApplicationFocus(bool aFocused)
    {
    }

    void OnApplicationPause(bool aPaused)
    {
    }
}
