/*
 * Holds the tuning values as one asset under a Resources folder, reached through Instance. Callers
 * read its public fields directly, so values edited on the asset in the inspector change the game
 * without touching code. The asset is loaded on the first read of Instance and cached in a static
 * field for every later read.
 */
using System;
using UnityEngine;

/// <summary>
/// Gameplay tuning read by the engine, the scoring and the results: rider stat ranges, physics,
/// balance, trick points, EXP rules, steering and the leaderboard and rating keys. Speeds and
/// rates are per 60 fps frame where the engine scales them by Time.deltaTime * 60.
/// </summary>
[Serializable]
public class SkateboardGameplayDatabase : ScriptableObject
{
	/// <summary>
	/// Path inside a Resources folder, without file extension. If the asset is renamed, this string
	/// must change with it, or Instance stays null.
	/// </summary>
	public const string	SAVE_FILENAME	= "SkateboardGameplayDatabase";

	/// <summary>
	/// Cached for the app's run. Unity overloads == for its objects, so a destroyed asset also
	/// tests as null here and is loaded again.
	/// </summary>
	private static SkateboardGameplayDatabase instance = null;
	public static SkateboardGameplayDatabase Instance
	{
		get
		{
			// Loaded lazily from Resources; a missing asset leaves this null and is retried.
			if (instance == null)
			{
				// Resources.Load with a type returns null when no asset of that type is at the
				// path, so the cast does not throw. Any caller that then reads a field fails on
				// the null.
				instance = (SkateboardGameplayDatabase)Resources.Load(SAVE_FILENAME, typeof(SkateboardGameplayDatabase));
			}

			return instance;
		}
	}

	/// <summary>
	/// Header only groups the fields in the inspector. It has no effect at runtime.
	/// </summary>
	[Header("Rider stat ranges (a stat percent maps onto min..max)")]
	public float GlobalMinSpeed;
	public float GlobalMaxSpeed;
	public float GlobalMinOllie;
	public float GlobalMaxOllie;
	public float GlobalMinSpin;
	public float GlobalMaxSpin;
	public float GlobalMinBalance;
	public float GlobalMaxBalance;

	[Header("Physics")]
	public LayerMask CollisionLayerMask;
	public LayerMask CameraCollisionLayerMask;
	public float DecelerationRatioNormal;
	public float DecelerationRatioBraking;
	public float DecelerationRatioBail;
	public float TiltDownAngle;
	public float TiltUpAngle;
	public float LeanForwardAngle;
	public float LeanBackAngle;
	public float GroundDistanceForAir;
	public float GroundDistanceForAirWhileBalance;
	public float ForwardUpDotForNoAirInRamps;
	public float WorldDownRayMaxDistance;
	public float MinTimeInAirBeforeGravityMultiplicator;
	public float FallingGravityMultiplicator;
	public float MaxFallingSpeed;
	public float MaxAirTime;
	public int MaxSpinCount;
	public float ManualDoubleTapMaxTime;
	public float PlantDoubleTapMaxTime;
	public float SpawnPointUpOffset;

	[Header("Balance")]
	public AnimationCurve BalanceCurve;
	public float MinBalanceSpeed;
	public float MaxBalanceSpeed;
	public float MinMaxBalanceCharacterStatMultiplier;
	public float DelayBeforeBalanceAccel;
	public float MinMaxGrindDelay;
	public float MinMaxManualDelay;
	public float MinMaxPlantDelay;
	public float BalanceTimeMultGrind;
	public float BalanceTimeMultManual;
	public float BalanceTimeMultPlant;
	public float BalanceTiltDeadzone;
	public float BalanceKnobDirectionInterpTime;

	[Header("Trick points")]
	public float GlobalBaseScoreMultiplier;
	public int FiftyFiftyGrindBasePoints;
	public int FiftyZeroGrindBasePoints;
	public int NoseGrindBasePoints;
	public int NoseSlideBasePoints;
	public int TailSlideBasePoints;
	public int ManualBasePoints;
	public int NoseManualBasePoints;
	public int EggPlantBasePoints;
	public int HandPlantBasePoints;
	public float TrickSpinMultiplier;
	public float TrickSpeedStatMultiplier;
	public float TrickBalanceStatMultiplier;
	public float TrickOllieStatMultiplier;
	public int MaxTrickRepeatCount;

	[Header("EXP")]
	public float ExpGainPercentOther;
	public float ExpGainPercentFreeskate;
	public int MinExpGainCareer;
	public int MinExpGainFreeSkate;
	public int MinExpGainMultiplayer;
	public int[] PartyLetterPointsCareer;
	public int[] PartyLetterPointsFreeskate;
	public int[] DailyRewardsEXP;

	[Header("Steering")]
	public Vector2 RegularStickDeadzone;
	public Vector2 TabletStickDeadzone;
	public float RegularStickSteeringCurve;
	public float TabletStickSteeringCurve;
	public AnimationCurve TruckCurveLowest;
	public AnimationCurve TruckCurveLow;
	public AnimationCurve TruckCurveMedium;
	public AnimationCurve TruckCurveHigh;
	public AnimationCurve TruckCurveMax;
	public float StickInterpolationRateLowest;
	public float StickInterpolationRateLow;
	public float StickInterpolationRateMedium;
	public float StickInterpolationRateHigh;
	public float StickInterpolationRateMax;

	[Header("Sound")]
	public float GlobalMusicVolumeMultiplicator;
	public float GlobalSFXVolumeMultiplicator;

	[Header("Keys")]
	public SkateboardKeysDefinitions KeysDefinitions;
}
