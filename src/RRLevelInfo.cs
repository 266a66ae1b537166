using UnityEngine;

[ExecuteInEditMode]
/// <summary>
/// This MonoBehavior will hold level wide values used in the game.
/// Attach this script to your main game element to store these values.
/// Values can be accessed staticly through this class, everything time the MonoBehaviour is attached.
/// The last attached instance will act as singleton.
/// </summary>
public class RRLevelInfo : MonoBehaviour {
	/// <summary>
	/// Some lighting related data used for realtime lightings.
	/// </summary>
	[System.Serializable]
	public class LightingInfo{
		public Light SunLight;
		
		public GameObject SunFlarePrefab;
		[System.NonSerialized]
		public GameObject SunFlareInstance;
		
		//sun
		[SerializeField]
		protected Vector3 sunDirection = Vector3.down;
		public float SunBrightness = 1;
		public Color SunColor = Color.gray;
		
		//Ambient
		public Color AmbientColor = Color.white;
		public float AmbientBrightness = 0.2f;
		
		//Shadow
		public Color ShadowColor = Color.white;
		public float ShadowBrightness = 0.2f;
		public float DynamicLightingBrightness = 1;
		
		//particle
		public Color ParticleColor = Color.gray;
		
		
		//UnlitCharacter
		public Color UnlitCharacterColor = new Color(0.5f,0.5f,0.5f);
	
		/// <summary>
		/// The setter normalizes, so SunDirection is always unit length; a 300 SunFlareDistance
		/// then places the flare exactly 300 units from the camera.
		/// </summary>
		public Vector3 SunDirection{get{return sunDirection;}set{sunDirection = value.normalized;}}
	
		public float SunFlareDistance = 300f;
		
	}
	
	//basic attributes
	[SerializeField]
	public string levelName = "Unnamed Level";
	
	//environment settings
	public LightingInfo lightingInfo;

	//accessors
	public override string ToString () {
		return levelName + " Info";
	}
	
	private const float EDITOR_GAME_START_DELAY = 0.5f;
	
	/// <summary>
	/// Only in play mode is a flare instantiated, so edit mode never leaves stray flare objects in
	/// the scene.
	/// </summary>
	protected virtual void Start ()
	{
		//setup sun flare parameters
		if (Application.isPlaying) { //just in the game : no way to avoid having just one sun
			if (lightingInfo.SunFlarePrefab != null) { //with prefab
				lightingInfo.SunFlareInstance = GameObject.Instantiate (lightingInfo.SunFlarePrefab) as GameObject;
			}
		}
		
		UpdateShaders ();
	}
	
	public void UpdateSunPosition ()
	{
		GameObject flarePrefabInstance = lightingInfo.SunFlareInstance;
		
		if (flarePrefabInstance != null && lightingInfo.SunLight != null) {
			// The flare sits opposite the light's forward vector, toward where the light comes
			// from, offset from the main camera so it moves with it.
			Vector3 sunVector = -lightingInfo.SunDirection * lightingInfo.SunFlareDistance;
			flarePrefabInstance.transform.position = Camera.main.transform.position + sunVector;
		}
		
	}
	/// <summary>
	/// Copies the sun light's direction, intensity and color into lightingInfo before pushing
	/// globals, so shaders follow the scene light when one is assigned.
	/// </summary>
	public virtual void UpdateShaders ()
	{
		if (lightingInfo != null) {
			if (lightingInfo.SunLight != null) {
				lightingInfo.SunDirection = lightingInfo.SunLight.transform.forward;
				lightingInfo.SunBrightness = lightingInfo.SunLight.intensity;
				lightingInfo.SunColor = lightingInfo.SunLight.color;
				
			}
			
			// Subtracting 1 makes the default brightness of 1 reach shaders as 0; for example 1.5
			// reaches them as 0.5.
			Shader.SetGlobalFloat ("_DynamicLightingBrightness", lightingInfo.DynamicLightingBrightness - 1);
			Shader.SetGlobalColor ("_AmbientColor", lightingInfo.AmbientColor * lightingInfo.AmbientBrightness);
			Shader.SetGlobalColor ("_ParticleColor", lightingInfo.ParticleColor);
			
			Shader.SetGlobalColor ("_UnlitCharacterMultiply", lightingInfo.UnlitCharacterColor);
			
			Shader.SetGlobalColor ("_SunColor", lightingInfo.SunColor * lightingInfo.SunBrightness);
			Shader.SetGlobalVector ("_SunDirection", lightingInfo.SunDirection);
		}
	}
	
	protected static RRLevelInfo instance;
	
	public static RRLevelInfo Instance { get { return instance; } }
	
	/// <summary>
	/// In play mode the newest enabled instance replaces the previous one, and the previous
	/// component is destroyed.
	/// </summary>
	protected virtual void OnEnable ()
	{
		if (Application.isPlaying) {
			if (instance != null) {
				Destroy (instance);
			}
			instance = this;
		}
	}
	/// <summary>
	/// Clears the singleton on disable, unless a newer instance has already taken its place.
	/// </summary>
	protected virtual void OnDisable ()
	{
		if (Application.isPlaying && instance == this) {
			instance = null;
		}
	}
}
