/*
 * Extends the level-info singleton with quality-driven setup: at Start in play mode it applies
 * frame rate, anti-aliasing, texture limit and fog from the current quality preset for the current
 * game mode, and deletes the level sound and weather objects the preset turns off, before the base
 * Start spawns the sun flare and pushes shader globals. Awake creates a parent object for pickup
 * vanish particles when that effect is on, which SkatePartyLetter uses. ApplyEffects adds speed
 * blur and bloom to the skating camera on request.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkateLevelInfo : RRLevelInfo
{
	[System.Serializable]
	public class PrecipitationInfo
	{
		public  GameObject precipitationPrefab;
		public  float precipitationIntensity = 0.5f;
	}
	
	[System.Serializable]
	public class EffectInfo
	{
		/// <summary>
		/// Flag values are combined with bitwise OR; ALL is 3, so ApplyEffects(ALL) applies both
		/// effects and BLOOM alone applies only bloom.
		/// </summary>
		public enum eEffectBit {
			NONE = 0,
      		BLUR = 1,
			BLOOM = 2,
			ALL  = BLUR | BLOOM
			}
		public bool editorTesting = false;
		public Effects.SkateboardEffectSpeedBlur speedBlur = new Effects.SkateboardEffectSpeedBlur();
		public Effects.SkateboardEffectBloom bloom = new Effects.SkateboardEffectBloom();
	}
	
	[System.Serializable]
	public class LightProbeInfo
	{
		[SerializeField]
		public int EdgeScanSubdivisions = 20;
		[SerializeField]
		public float LightProbeSpacing = 20.0f;
		[SerializeField]
		public float FloorOffset = 3.0f;
		[SerializeField]
		public List<float> FloorOffsetPoints = new List<float>();
		[SerializeField]
		public float MergeNeighboringLightProbeDistance = 10.0f;
	}

	[SerializeField]
	public EffectInfo effectInfo = new EffectInfo ();
	[SerializeField]
	public PrecipitationInfo precipitationInfo = new PrecipitationInfo();
	[SerializeField]
	public LightProbeInfo lightProbeInfo = new LightProbeInfo();
	[SerializeField]
  public string lightMapPath = string.Empty;
	public UnityEngine.Object[] preloadedObjects;
	
	public GameObject vanishParticlesParent;
	
	protected override void Start () {
		if (Application.isPlaying) {
			//FPS
			if (Application.targetFrameRate != SkateboardQualitySettings.Instance.GetCurrentQuality ().Framerate.GetValue (CONST.GAME_MODE)) {
				Application.targetFrameRate = SkateboardQualitySettings.Instance.GetCurrentQuality ().Framerate.GetValue (CONST.GAME_MODE);
			}
			//AA
			if (QualitySettings.antiAliasing != SkateboardQualitySettings.Instance.GetCurrentQuality ().AntiAliasing.GetValue (CONST.GAME_MODE)) {
				QualitySettings.antiAliasing = SkateboardQualitySettings.Instance.GetCurrentQuality ().AntiAliasing.GetValue (CONST.GAME_MODE);
			}
			//Texture Resolution
			if (QualitySettings.masterTextureLimit != SkateboardQualitySettings.Instance.GetCurrentQuality ().TextureSize.GetValue (CONST.GAME_MODE)) {
				QualitySettings.masterTextureLimit = SkateboardQualitySettings.Instance.GetCurrentQuality ().TextureSize.GetValue (CONST.GAME_MODE);
			}
			//audio sources
			if (!SkateboardQualitySettings.Instance.GetCurrentQuality ().LevelSFX.GetValue (CONST.GAME_MODE)) {
				GameObject t_SFXParentObject = GameObject.Find ("SFX");
				if (t_SFXParentObject != null) {
					 // DestroyImmediate removes the objects at once rather than at the end of the
					 // frame, so later lookups in the same frame no longer find them.
					 GameObject.DestroyImmediate (t_SFXParentObject);
				}
			}
			//weather effect mesh
			if (!SkateboardQualitySettings.Instance.GetCurrentQuality ().WeatherEffect.GetValue (CONST.GAME_MODE)) {
				GameObject t_precipitationTrigger = GameObject.Find ("ParticleTriggers");
				if (t_precipitationTrigger != null) {
					DestroyImmediate (t_precipitationTrigger);
				}
				// Snow and rain particles are looked up as children of the main camera.
				Transform t_snowParticles = Camera.main.transform.FindChild ("SFX_snow");
				if (t_snowParticles != null) {
					DestroyImmediate (t_snowParticles.gameObject);
				}
				Transform t_rainParticles = Camera.main.transform.FindChild ("SFX_rainDrop");
				if (t_rainParticles != null) {
					DestroyImmediate (t_rainParticles.gameObject);
				}
			}
			//fog
			if (SkateboardQualitySettings.Instance.GetCurrentQuality ().Fog.GetValue (CONST.GAME_MODE)) {
				RenderSettings.fog = true;
				
			} else {
				RenderSettings.fog = false;
			}
		}
		
		// Base Start runs last, after the quality settings are applied.
		base.Start ();
	}
	
	protected override void OnEnable () {
		base.OnEnable();
	}
	
	/// <summary>
	/// Returns null when the current singleton is a plain RRLevelInfo rather than a SkateLevelInfo.
	/// </summary>
	public static new SkateLevelInfo Instance { get { return instance as SkateLevelInfo; } }
	
	private void Awake ()
	{
		// The parent is created only when the preset enables the vanish effect; otherwise
		// SkatePartyLetter leaves its particles unparented.
		if (Application.isPlaying && Application.isPlaying && SkateboardQualitySettings.Instance.GetCurrentQuality().PickupVanishEffect.GetValue(CONST.GAME_MODE))
		{
			vanishParticlesParent = new GameObject("VanishParticles");
		}
	}

	public void ApplyEffects (EffectInfo.eEffectBit bits)
	{
		//optimized effects stuff
		if (SkateboardQualitySettings.Instance.GetCurrentQuality ().PostProcessEffects.GetValue () || effectInfo.editorTesting && Application.isEditor) {
			
			SkatingEngine t_SkatingEngine = FindObjectOfType(typeof(SkatingEngine)) as SkatingEngine;
			
			if (t_SkatingEngine != null && t_SkatingEngine.camSkate != null && t_SkatingEngine.camSkate.Cam != null) {
				// HDR is switched on for the camera whenever it is found, even if neither effect
				// ends up applied.
				t_SkatingEngine.camSkate.Cam.hdr = true;
				
				if (effectInfo.speedBlur.IsEnabled && ((bits & EffectInfo.eEffectBit.BLUR) != 0))
				{	
					effectInfo.speedBlur.ApplyEffect(t_SkatingEngine.camSkate.Cam);
				}
				
				if (effectInfo.bloom.IsEnabled && ((bits & EffectInfo.eEffectBit.BLOOM) != 0))
				{
					effectInfo.bloom.ApplyEffect(t_SkatingEngine.camSkate.Cam);
				}
			}
		}
	}

	public override void UpdateShaders ()
	{
		base.UpdateShaders ();
	}
}
