/*
 * Keeps a lazily created singleton that relays app-wide notifications (screen resize, volume,
 * settings, language, never-sleep) to whatever delegates are assigned. Its Create method builds
 * one persistent scene object carrying RRCoreMono, RRInput and PluginController.
 */
using UnityEngine;

public class RRCore  {

	public const string RR_GLOBAL_OBJECTS_NAME = "_GLOBAL_SCRIPTS";
	public const string RR_CORE_NAME = "TellaTixCore";
	public delegate void OnEvent();
	public delegate void OnEventBool(bool b);
	
	public OnEvent onScreenResize;
	public OnEvent onVolumeChanged;
	public OnEvent onIngameSettingsChanged;
	public OnEvent onLanguageChange;
	public OnEventBool onScreenNeverSleep;
	
	private RRCoreMono m_rrCore;
	private RRInput m_rrInput;
	
	public RRCore () {
		// Any explicit construction replaces the instance that the static getter returns.
		INSTANCE = this;
	}
	
	static RRCore INSTANCE = null;
	public static RRCore Instance {
		get {
			if (INSTANCE == null){
				INSTANCE = new RRCore();
			}
			return INSTANCE;
		}
	}
	
	/// <summary>
	/// Null until Create has added the RRInput component on this instance.
	/// </summary>
	public RRInput Input {
		get { 
			return this.m_rrInput;
		}
	}

	public void ForceResize () {
		if (onScreenResize != null) {
			onScreenResize();
		}
	}
	
	public void OnVolumeChange () {
		if (onVolumeChanged != null) {
			onVolumeChanged();
		}
	}
	
	public void OnIngameSettingsChange () {
		if (onIngameSettingsChanged != null) {
			onIngameSettingsChanged();
		}
	}
	
	public void OnLanguageChange () {
		if (onLanguageChange != null) {
			onLanguageChange();
		}
	}
	
	
	public void SetScreenNeverSleep (bool isNeverSleep) {
		if (onScreenNeverSleep != null) {
			onScreenNeverSleep(isNeverSleep);
		}
	}

	public void Create () {
		GameObject coreHolder = GameObject.Find(RR_CORE_NAME);
		// If an object with this name already exists, nothing is added and both component fields
		// keep their earlier values, so repeated calls never duplicate components.
		if (coreHolder == null) {
			coreHolder = new GameObject(RR_CORE_NAME);
			this.m_rrCore = coreHolder.AddComponent<RRCoreMono>();
			this.m_rrInput = coreHolder.AddComponent<RRInput>();
			coreHolder.AddComponent<PluginController>();
			Object.DontDestroyOnLoad(coreHolder);
		}
	}

}
