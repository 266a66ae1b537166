using System;
using UnityEngine;

/// <summary>
/// One quality level: every setting the game applies, each with a single and a multiplayer
/// value. SkateboardQualitySettings.GetCurrentQuality returns the level chosen for the device.
/// </summary>
[System.Serializable()]
public class SkateboardQualityLevelDefinition
{
	[Header("Rendering")]
	public SkateboardIntQualityDefinition Framerate;
	public SkateboardAntiAliasingDefinition AntiAliasing;
	public SkateboardIntQualityDefinition TextureSize;
	public SkateboardBoolQualityDefinition LowResScenes;
	public SkateboardBoolQualityDefinition Fog;
	public SkateboardBoolQualityDefinition PostProcessEffects;
	public SkateboardShadowTypeDefinition ShadowType;
	public SkateboardCharacterLightingDefinition CharacterLighting;
	public SkateboardSkinQualityDefinition PlayerSkinQuality;

	[Header("Effects")]
	public SkateboardBoolQualityDefinition LevelSFX;
	public SkateboardBoolQualityDefinition WeatherEffect;
	public SkateboardBoolQualityDefinition SparkEffect;
	public SkateboardBoolQualityDefinition BloodEffect;
	public SkateboardBoolQualityDefinition PickupGlowEffect;
	public SkateboardBoolQualityDefinition PickupVanishEffect;
	public SkateboardBoolQualityDefinition UIAnimations;

	[Header("Other")]
	public SkateboardFloatQualityDefinition SyncRate;
	public SkateboardBoolQualityDefinition UnlockAchievementDuringGame;
	public SkateboardVideoRecordingDefinition VideoRecording;
}
