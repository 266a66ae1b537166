using System;
using System.Collections;
using System.Collections.Generic;
using FyberPlugin;
using RRPlugin;
using UnityEngine;

public class SkatingEngine : MonoBehaviour {
	/// <summary>
	/// Raised once from exit_game with the round's total score; in multiplayer it is skipped when
	/// either side disconnected.
	/// </summary>
	public static event Action<long> OnCareerPoints; //public since it is implemented outside engine

	/// <summary>
	/// Seconds of unscaled time after OnLocalDisconnect before Update replaces the disconnect
	/// notice with a popup whose button leads to ForceExit. Unscaled time is needed because
	/// OnLocalDisconnect sets Time.timeScale to 0.
	/// </summary>
	private const float LOCAL_DISCONNECT_AUTO_CLOSE_TIME = 5;
	/// <summary>
	/// Cooldown in seconds measured from lastBalanceReleaseTime, which release_balance_grind
	/// stamps; CheckGrindButton ignores a new grind press until it has passed, so leaving a grind
	/// cannot immediately start another.
	/// </summary>
	private const float balanceLockTime = 0.5f;
	private const float popCastUpDist = 9f;

    /// <summary>
    /// The four handler scripts are found by type in Awake, given a back-reference to this engine
    /// and initialised there; the scene must contain one of each.
    /// </summary>
    public SkatingSoundHandler sound_script;
    private SkatingGUIHandler ui_script;
    public SkatingRailHandler rail_script;
    public SkatingScoreHandler score_script;

    /// <summary>
    /// Two texture sets per item: the A set is shown in the normal stance and the B set while
    /// isSwitched is true; switch_stance swaps them together with the mirrored scale.
    /// </summary>
    private Texture outfitA, outfitB, boardA, boardB, shoeA, shoeB;
    /// <summary>
    /// Parent created by InitVertRoot that gathers every "switch_" and "vert_" collider, so
    /// check_surface and switch_transition can enable or disable all of them at once.
    /// </summary>
    private GameObject vertRoot;// (WM)
    /// <summary>
    /// g_proxy is created by CreateShadow according to the shadow quality; r_proxy is this
    /// GameObject, which carries the visible skater; m_proxy is the scene object "proxy_main" that
    /// movement acts on.
    /// </summary>
    private GameObject g_proxy, r_proxy, m_proxy;
    /// <summary>
    /// sm1 and sm2 are assigned only for mesh shadows, and toggle_shadow touches them only in that
    /// case.
    /// </summary>
    private Transform skater_mesh, shadow_mesh, sm1, sm2;
    private Animation skater_animation; /* Main Skater's Animation */
    private Transform sk_obj;
    private Material sk_mat;
    private Transform board_obj;
    private Material board_mat;
	private Transform shoe_obj;
	private Material shoe_mat;

    public CameraSkate m_camSkate;

    /// <summary>
    /// Terrain mapper child of the movement proxy; its position and forward direction are the
    /// origin and direction of the main surface ray in map_terrain and the reference point of the
    /// takeoff distance test in move_skater_normal.
    /// </summary>
    private Transform t_trans;
    public Transform g_trans; /* Shadow Transform */
    /// <summary>
    /// m_trans is moved by the engine each frame; r_trans copies its position and eases toward its
    /// rotation; bf_trans (the front collision box) is the default spin reference in count_spins.
    /// </summary>
    public Transform r_trans, m_trans, bf_trans;
    private Transform bb_trans, bl_trans, br_trans;
    /// <summary>
    /// Placed at the hits of the rays in check_terrainHeight. sr2_trans is placed at the hits in
    /// map_terrain and check_surface, and g_trans copies it to stand on the ground.
    /// </summary>
    private Transform sr_trans; /* Surface rotator transform */
    public Transform sr2_trans;
    /// <summary>
    /// Aimed at a point below the skater in check_surface and map_terrain; move_skater_vert copies
    /// its rotation onto m_trans on the way back down a switch.
    /// </summary>
    private Transform switch_ptr; /* Switch Pointer Transform */
    /// <summary>
    /// Turned by right input while grinding, at a rate scaled by pressureX.
    /// </summary>
    public Transform balance_ptr;
    private Transform start_node; /* Transform for Level Spawn */
    /// <summary>
    /// Holds the yaw target vRot about the ground normal; move_skater_normal slerps m_trans toward
    /// it to steer.
    /// </summary>
    private Transform rot_follow; /* Surface rotator transform */
    /// <summary>
    /// Neck joint; bloodEffect spawns its prefab at this position.
    /// </summary>
    private GameObject bloodSplatGO;
    
    // Grind variables.
    private GameObject frontTrucksGO;
    /// <summary>
    /// add_spark parents the spark prefab to frontTrucksGO for side 0 and to rearTrucksGO
    /// otherwise.
    /// </summary>
    private GameObject rearTrucksGO;
    /// <summary>
    /// Last spark created by add_spark; remove_spark destroys only this one.
    /// </summary>
    private GameObject sparkGO;
    
    /// <summary>
    /// Input flags written from outside the engine. The Check*Button methods detect press and
    /// release edges by comparing them with their hold flags, and restart clears the four action
    /// buttons.
    /// </summary>
    public bool button_U, button_D, button_L, button_R, button_1, button_2, button_3, button_4;

    // this is to prevent CheckKickButton doing a kick as soon as you pull off a grind.
    private float m_lastGrindStartTime = 0;

    // this prevents the initialisation of the grind coroutine (what makes you actually grind) when the spark mechanism is triggered on ollie-grind on takeoff
    private bool m_grindPreventKick = false;
    
    /// <summary>
    /// Movement-proxy position captured in Update just before move_skater, so during movement it
    /// holds the previous frame's position.
    /// </summary>
    private Vector3 lastPos = Vector3.zero;

    /// <summary>
    /// Local offsets given to skater_mesh for nose grinds (front) and tail grinds (rear);
    /// play_animation moves skater_mesh back to the origin on later requests.
    /// </summary>
    Vector3 bodyToFrontTrucksOffset = Vector3.zero, bodyToRearTrucksOffset = Vector3.zero;

    float popMult = 1f;
    /// <summary>
    /// Multiplier on pop in the vertical term while airborne. The pop setter recomputes it on every
    /// grounded assignment, and switch jumps ignore it.
    /// </summary>
    float popSpeed = 1f;

    /// <summary>
    /// Takeoff strength, decayed while airborne by move_skater_normal. A grounded assignment resets
    /// popSpeed to 1. If the board also faces uphill on a "hill_" collider, the setter casts a ray
    /// from 9 units above along the flattened forward direction for up to 50 units; when that ray
    /// hits the same collider on a face whose normal is within 60° of up, popSpeed grows with the
    /// slope and the current speed. An airborne assignment only stores the value.
    /// </summary>
    float pop
    {
        get
        {
            return _pop;
        }
        set
        {
            if( inAir == false ) {
				popSpeed = 1;
				if( Vector3.Dot( m_trans.forward, Vector3.up ) > 0 ) {
					Vector3 direction = m_trans.forward;
					direction.y = 0;

					RaycastHit hit = new RaycastHit();
					if( colName.Contains( "hill_" ) && Physics.Raycast( m_trans.position + Vector3.up * 9, direction.normalized, out hit, 50f, SkateboardGameplayDatabase.Instance.CollisionLayerMask ) && hit.collider != null && hit.collider.name == colName && Vector3.Dot( hit.normal, Vector3.up ) > 0.5f ) {
						Debug.Log( Vector3.Dot( hit.normal, Vector3.up ) );
						// Worked example: a hit normal with dot 0.9 gives Lerp(1, 1.8, 0.1) =
						// 1.08, inside the 1..1.15 clamp; at mySpeed 0.75 the next line blends
						// halfway, giving 1.04. Any normal with a dot below about 0.81 (a slope
						// over about 36°) reaches the 1.15 cap.
						popSpeed = Mathf.Clamp( Mathf.Lerp( 1, 1.8f, 1 - Vector3.Dot( hit.normal, Vector3.up ) ), 1, 1.15f );
						popSpeed = Mathf.Lerp( 1, popSpeed, Mathf.Clamp01( mySpeed / 1.5f ) );
					}
				}
				_pop = value;
			}
			else {
				_pop = value;
			}
        }
    }
    /// <summary>
    /// Backing field; move_skater_normal writes it directly at takeoff to zero the pop without
    /// running the setter's slope check.
    /// </summary>
    float _pop = 0;
    /// <summary>
    /// Last vertical stick value, exposed as LastPressureY; the manual double-tap checks require
    /// its magnitude to be at least MANUAL_MIN_TOUCH_Y.
    /// </summary>
    private float _lastStickY;
    /// <summary>
    /// Category of the current animation, set in play_animation; CanCountSpins, CheckGrabButton,
    /// check_landing and blend_animations branch on it.
    /// </summary>
    private eTrickType m_trickType = eTrickType.none;

    /// <summary>
    /// Invoked by push_command with each command string before dispatch, whenever a handler is
    /// attached.
    /// </summary>
    public System.Action<string> BroadcastCommand;

    /// <summary>
    /// Name of the current gameplay state as a string. Most checks compare it with literals such as
    /// "idle", "crouch", "bail" or trick command names, so a new state needs matching strings
    /// everywhere it is tested.
    /// </summary>
    private string myStat;
    private string currentAnim;
    /// <summary>
    /// Clip that blend_animations cross-fades to when it differs from prevAnim; it is also sent to
    /// the opponent and sets the releaseLock timings.
    /// </summary>
    private string nextAnim;
    /// <summary>
    /// Priority of the animation now playing. play_animation accepts a request only when its level
    /// is strictly higher, so a level-20 bail blocks every lower request until releaseLock,
    /// check_animation, restart or an explicit reset sets this back to 0.
    /// </summary>
    public int animOverride;
    /// <summary>
    /// "land", "air" or "both". check_animation switches to idle_air only when leaving a "land"
    /// state, and idle_air computes the base score only when it comes from one.
    /// </summary>
    private string animClass;
    /// <summary>
    /// Cross-fade duration in seconds, reset to 0.2 by play_animation and also sent to the
    /// opponent.
    /// </summary>
    private float blendFactor;
    private float lastBalanceReleaseTime;
    
    private int spinRate = 0;
    /// <summary>
    /// Counted by count_spins and capped at MaxSpinCount; zeroed on landing and restart, and read
    /// by switch_transition to decide whether to flip stance.
    /// </summary>
    public int spinCount = 0;
    private string spinLock = "none";
    /// <summary>
    /// Collision box that count_spins measures against; it alternates between the front and back
    /// boxes after each counted spin and returns to the front box on landing.
    /// </summary>
    private Transform spinPeg;
    private float lastAngle = 0;
    /// <summary>
    /// Set to "grab" or "kick" by push_command for grab and kick commands.
    /// </summary>
    private string trickType;
    private eTiltType m_tiltDir;
    /// <summary>
    /// Manual armed by a double-tap in the air ("trickBU" or "trickBD"). check_landing turns it
    /// into a manual through push_land("balance"), and any action-button press disarms it.
    /// </summary>
    private string manualTrick = "none";
    /// <summary>
    /// Plant armed by a grounded left or right double-tap ("trickBL" or "trickBR"). check_surface
    /// starts the plant when the skater meets a switch or vert surface, and the value also affects
    /// toggle_shadow and the fall check in map_terrain.
    /// </summary>
    private string plantTrick = "none";

    /// <summary>
    /// fx is a sideways push that the side rays in check_terrainHeight set to 0.4, and px is its
    /// direction; fy is set to 0.8 on bumps. resolve_pos decays both and applies fx.
    /// </summary>
    private float fx, fy;
    private string px;
    /// <summary>
    /// Bumps in the current series; rotate_180 increments it and move_skater clears it once mySpeed
    /// exceeds CONST.BUMP_RESET_SPEED.
    /// </summary>
    private int bumpCount = 0;
    
    private float m_bumpStarted;
    private float lastBump = 0;
    
    /// <summary>
    /// Written from outside through PressureX and PressureY. pressureY scales push acceleration in
    /// UpdateSkater; pressureX scales steering and the balance pointer turn.
    /// </summary>
    private float pressureX = 0;
    private float pressureY = 0;
    /// <summary>
    /// Interpolation factor for GetSpinRate. Mathf.Lerp clamps it, so values at or below 0 give no
    /// spin and values at or above 1 give the full rate.
    /// </summary>
    private float spinX = 0;
    /// <summary>
    /// Length of the forward surface ray in map_terrain. check_surface sets it to 50 on every hit,
    /// 15 on switch or vert faces and 150 on other surfaces, and the plain down ray also sets 150.
    /// </summary>
    private float castLength = 50;
    
    /// <summary>
    /// Selects which mover move_skater runs this frame.
    /// </summary>
    private eSurfaceType surfaceType;
    private eSurfaceType lastSurface = eSurfaceType.normal;
    /// <summary>
    /// Snapshot of surfaceType taken at the start of move_skater; toggle_shadow reads it to tell
    /// whether a bail began on a switch.
    /// </summary>
    private eSurfaceType oldSurfaceType;

    /// <summary>
    /// While true, move_skater_vert keeps the skater airborne and drives it along the switch.
    /// </summary>
    private bool isAlignedToSwitch = false;
    private bool isswitchArea = false;
    /// <summary>
    /// Phase of a switch ride: up while climbing, down once speed has dropped, none otherwise;
    /// AutoOrientLanding and move_skater_vert branch on it.
    /// </summary>
    public enum eSwitchJumpDir{
        none=0,
        up,
        down
    }
    private eSwitchJumpDir m_switchJumpDir = eSwitchJumpDir.none;
    private float switchAngle = 180;
    
    /// <summary>
    /// Spawn pose taken from start_node in Awake; Awake lowers the position by 5 units, and restart
    /// returns the movement proxy to it.
    /// </summary>
    public Vector3 restartPos;
    public Vector3 restartRot;
    
    
    /// <summary>
    /// Time of the last idle or bored start; move_skater_normal plays a bored animation after 10
    /// seconds idle at zero speed.
    /// </summary>
    private float elapsedTime = 0;
    /// <summary>
    /// push_land counts bails that come within 6 seconds of the first one, up to 3, and a later
    /// bail resets the count; a punch bail sets it to 0.
    /// </summary>
    private int bailCount = 0;
    private float lastBailTime = 0;

    // (WM)
    public eGameMode gMode = eGameMode.game;

    /// <summary>
    /// Round clock in seconds: it counts down in career, multiplayer and tutorial and up in free
    /// mode. tsecs wraps from 59 to 0 and is sent with the pose data.
    /// </summary>
    public int gTime;
    int tsecs = 60;

    /// <summary>
    /// While true, Update skips input, movement and animation blending, LateUpdate skips the
    /// camera, and the repeating timers return early.
    /// </summary>
    public bool gPause = false;
    /// <summary>
    /// Set in move_skater_normal when the board is level and its up vector is within 10° of world
    /// up; end_game waits for it before playing the round-end animation.
    /// </summary>
    bool isReadyToEnd = false;
	/// <summary>
	/// Once set, Update zeroes mySpeed every frame before moving the skater.
	/// </summary>
	public bool isExiting = false;
	
	/// <summary>
	/// During switch jumps count_spins measures the render forward against cVec and flips cVec
	/// between up and down after each count.
	/// </summary>
	private Vector3 cVec,switchVec;
    /// <summary>
    /// Yaw target in degrees that steering turns the movement proxy toward; bumps, reverts and
    /// restarts reset it.
    /// </summary>
    public float vRot;

    public enum eGameMode
    {
        game,
        roundend
    };

    /// <summary>
    /// Surface class chosen by map_terrain or switch_transition; move_skater dispatches on it and
    /// sends vert and switch_t to the same mover.
    /// </summary>
    enum eSurfaceType
    {
        normal = 0,
        vert = 1,
        switch_t = 2,
        reset = 3
    };

    private enum eTiltType
    {
        levelled = 0,
        down = 1,
        up = 2
    };

    /// <summary>
    /// "normal", "cancelled_bump", "cancelled_inclined" or "cancelled_revert". Only "normal" allows
    /// the speed-scaled steering slerp; each cancelled mode returns to normal in resolve_pos or on
    /// level ground.
    /// </summary>
    private string navMode;
    /// <summary>
    /// Height of the "stopfallbox_box" object; map_terrain restarts the skater when the movement
    /// proxy drops below it.
    /// </summary>
    private float levelMinHeight;
	private SkateboardPlayerProfile currentProfile;

	private Transform shadowRoot;

    /// <summary>
    /// Earliest time send_remote_data may send the next pose update.
    /// </summary>
    private float last_sent = 0;
	
	/// <summary>
	/// Ollie caps the charged pop, speed caps mySpeed and push speed, and spin scales the spin
	/// rates; Awake reads them from the profile, or from the tutorial character in the tutorial.
	/// </summary>
	private float userProfileOllie;
	private float userProfileSpeed;
	private float userProfileSpin;

	private bool sparkEnabled = true;
	private bool bloodEnabled = true;
	/// <summary>
	/// Push acceleration: UpdateSkater eases it toward MAX_PUSH_SPEED while pushing and resets it
	/// to MIN_PUSH_SPEED otherwise.
	/// </summary>
	private float speedUp;
	/// <summary>
	/// Cap factor on push speed. rotate_180 sets it to 0 after a bump and pushing eases it back
	/// toward 1, so right after a bump pushing cannot raise speed.
	/// </summary>
	private float bumpFactor = 1f;
	private float minInteval = 3f;

	/// <summary>
	/// When set, holding down during a plant releases the plant.
	/// </summary>
	public bool handplantRelease;
	/// <summary>
	/// Lets the brake sound play only once per hold of down; cleared when down is released.
	/// </summary>
	private bool firstBrake;
	/// <summary>
	/// Extra speed granted on leaving a switch, equal to userProfileSpeed × (1 + BURST_SPEED_PER /
	/// 100). It is added to the downhill gain and decays toward 0 on the ground.
	/// </summary>
	public float speedBurst;
	/// <summary>
	/// Raised together with an Invoke of UnlockMoving after bumps, bounces and switch exits, and
	/// cleared when that call fires.
	/// </summary>
	public bool isMoveingLock;
	private float lastSwitchTime;
	/// <summary>
	/// Set when launching off a switch top. While set, leaving the ground with jump held keeps _pop
	/// instead of zeroing it; landing on a normal surface clears it.
	/// </summary>
	private bool m_isGoingOutOfSwitch;
	/// <summary>
	/// Seconds since play_animation last accepted a request or the skater was idle; Update uses it
	/// as a grab failsafe.
	/// </summary>
	private float m_timeSinceLastAnimation;
	private GameObject fadeInd;
	private GameObject fadeOut;
	/// <summary>
	/// Tilt of the last surface hit by check_terrainHeight, or identity when no ray hit;
	/// CheckOllieButton allows a directional ollie only when it is near identity.
	/// </summary>
	private Quaternion lastSurfaceRot;

    /// <summary>
    /// Builds the engine once in this order: quality and profile settings, textures, the four
    /// handlers, proxies, shadow, materials, default state, animation speeds, rails and the spawn
    /// pose. skater_mesh must be found before CreateShadow uses it, and m_trans must be assigned
    /// before the pop setter runs. Unity calls Awake before OnEnable, which relies on the ui_script
    /// set here.
    /// </summary>
    void Awake() {
		// Overrides the field initialiser of sending_rate with the sync rate for the current game
		// mode.
		sending_rate = SkateboardQualitySettings.Instance.GetCurrentQuality().SyncRate.GetValue( CONST.GAME_MODE );
		sparkEnabled = SkateboardQualitySettings.Instance.GetCurrentQuality().SparkEffect.GetValue( CONST.GAME_MODE );
		bloodEnabled =SkateboardQualitySettings.Instance.GetCurrentQuality().BloodEffect.GetValue( CONST.GAME_MODE );

		currentProfile = SkateboardPlayerProfileManager.Instance.GetCurrentProfile();

		// The tutorial uses a fixed character's stats instead of the player's own.
		if ( CONST.GAME_MODE == GameMode.Tutorial )
		{
			userProfileOllie = currentProfile.GetTutorialOllie( PLAYER_CONST.TUTORIAL_CHARACTER_INDEX );
			userProfileSpin = currentProfile.GetTutorialSpin( PLAYER_CONST.TUTORIAL_CHARACTER_INDEX );
			userProfileSpeed = currentProfile.GetTutorialSpeed( PLAYER_CONST.TUTORIAL_CHARACTER_INDEX );
		}
		else
		{
			userProfileOllie = currentProfile.Ollie;
			userProfileSpin = currentProfile.Spin;
			userProfileSpeed = currentProfile.Speed;
		}
		
		SkatingScore.ResetRecord();

		/* create instances */
		if( CONST.GAME_MODE == GameMode.Tutorial) {
			// Each item loads two textures: the false path for the normal stance and the true path
			// for the switched stance.
			outfitA = Utils.LoadTexture( SkateboardGameDatabase.Instance.CharacterDefinitions[PLAYER_CONST.TUTORIAL_CHARACTER_INDEX].OutfitDefinitions[PLAYER_CONST.TUTORIAL_OUTFIT_INDEX].GetOutfitGameTexturePath( false ) );
			outfitB = Utils.LoadTexture( SkateboardGameDatabase.Instance.CharacterDefinitions[PLAYER_CONST.TUTORIAL_CHARACTER_INDEX].OutfitDefinitions[PLAYER_CONST.TUTORIAL_OUTFIT_INDEX].GetOutfitGameTexturePath( true ) );
			boardA = Utils.LoadTexture( SkateboardGameDatabase.Instance.BoardDefinitions[PLAYER_CONST.TUTORIAL_BOARD_INDEX].GetBoardGameTexturePath( false ) );
			boardB = Utils.LoadTexture( SkateboardGameDatabase.Instance.BoardDefinitions[PLAYER_CONST.TUTORIAL_BOARD_INDEX].GetBoardGameTexturePath( true ) );
			shoeA = Utils.LoadTexture( SkateboardGameDatabase.Instance.ShoeDefinitions[PLAYER_CONST.TUTORIAL_SHOE_INDEX].GetShoeGameTexturePath( false ) );
			shoeB = Utils.LoadTexture( SkateboardGameDatabase.Instance.ShoeDefinitions[PLAYER_CONST.TUTORIAL_SHOE_INDEX].GetShoeGameTexturePath( true ) );
		}
		else {
			outfitA = Utils.LoadTexture( SkateboardGameDatabase.Instance.CharacterDefinitions[currentProfile.CurrentCharacterIndex].OutfitDefinitions[currentProfile.GetOutFitByCharacter( currentProfile.CurrentCharacterIndex )].GetOutfitGameTexturePath( false ) );
			outfitB = Utils.LoadTexture( SkateboardGameDatabase.Instance.CharacterDefinitions[currentProfile.CurrentCharacterIndex].OutfitDefinitions[currentProfile.GetOutFitByCharacter( currentProfile.CurrentCharacterIndex )].GetOutfitGameTexturePath( true ) );
			boardA = Utils.LoadTexture( SkateboardGameDatabase.Instance.BoardDefinitions[currentProfile.CurrentBoardIndex].GetBoardGameTexturePath( false ) );
			boardB = Utils.LoadTexture( SkateboardGameDatabase.Instance.BoardDefinitions[currentProfile.CurrentBoardIndex].GetBoardGameTexturePath( true ) );
			shoeA = Utils.LoadTexture( SkateboardGameDatabase.Instance.ShoeDefinitions[currentProfile.GetShoeByCharacter( currentProfile.CurrentCharacterIndex )].GetShoeGameTexturePath( false ) );
			shoeB = Utils.LoadTexture( SkateboardGameDatabase.Instance.ShoeDefinitions[currentProfile.GetShoeByCharacter( currentProfile.CurrentCharacterIndex )].GetShoeGameTexturePath( true ) );
		}
		
		GameObject go = null;

		// FindObjectOfType returns null when no such component exists, so each handler must be in
		// the scene for the gScript assignments below.
		sound_script = (SkatingSoundHandler)FindObjectOfType( typeof( SkatingSoundHandler ) );
		ui_script = (SkatingGUIHandler)FindObjectOfType( typeof( SkatingGUIHandler ) );
        rail_script = (SkatingRailHandler)FindObjectOfType( typeof( SkatingRailHandler ) );
        score_script = (SkatingScoreHandler)FindObjectOfType( typeof( SkatingScoreHandler ) );
        // The back-references are set before Init so that each handler's Init can call into this
        // engine.
        sound_script.gScript = this;
		score_script.gScript = this;
		ui_script.gScript = this;
        rail_script.gScript = this;
        
        sound_script.Init();
        ui_script.Init();
        rail_script.Init();
		score_script.Init();

		// Fall-out height; the scene must contain this object.
		Transform sfb = GameObject.Find( "stopfallbox_box" ).transform;
		levelMinHeight = sfb.position.y;
		
        InitVertRoot();
		
		r_proxy = this.gameObject;
        m_proxy = GameObject.Find("proxy_main");

        // skater_mesh is needed by CreateShadow's projector branch, so it is looked up first.
        skater_mesh = Utils.FindChildByName(r_proxy, "SKATER_ROOT", false).transform;
        
        CreateShadow();
        // Only blob and mesh shadows have a shadow_mesh; for projector and None types it stays
        // null, and each later use checks the shadow type first.
        switch ( SkateboardQualitySettings.Instance.GetCurrentQuality().ShadowType.GetValue( CONST.GAME_MODE ) ) {
			case eShadowType.Blob:
				shadow_mesh = Utils.FindChildByName( g_proxy, "shadow_root", false ).transform;
				break;
			case eShadowType.Mesh:
				shadow_mesh = Utils.FindChildByName( g_proxy, "shadow_mesh", false ).transform;
				break;
		}
        skater_animation = skater_mesh.GetComponent<Animation>();

        if (g_proxy != null) {
            shadowRoot = g_proxy.transform;
        }

        bloodSplatGO = Utils.FindChildByName(skater_mesh.gameObject, "neck_jt", false);
        frontTrucksGO = Utils.FindChildByName(skater_mesh.gameObject, "backTrucks_jt", false);
        rearTrucksGO = Utils.FindChildByName(skater_mesh.gameObject, "frontTrucks_jt", false);

        // Nose grinds shift the body 0.8 forward and tail grinds 0.4 back along local x.
        bodyToFrontTrucksOffset = new Vector3( .8f, 0f, 0f );
        bodyToRearTrucksOffset = new Vector3( -.4f, 0f, 0f );


        // These scene objects must exist by name, because GameObject.Find returns null for a
        // missing or inactive object.
        sr_trans = GameObject.Find("proxy_surface_rot").transform;

        sr2_trans = GameObject.Find("proxy_surface_rotation").transform;
        switch_ptr = GameObject.Find("proxy_switch_pointer").transform;
        balance_ptr = GameObject.Find("proxy_balance").transform;
        
        go = GameObject.Find("proxy_start_node");
        // Spawn choice: in multiplayer the server uses startPosition01 and the client
        // startPosition02, the tutorial uses taskPosition01, and other modes use startPosition01.
        if (CONST.GAME_MODE == GameMode.MultiPlayer)
        {
            if (CONST.SESSION_MODE == eNetworkMode.Server)
            {
                go = GameObject.Find("startPosition01");
            }
            else
            {
                go = GameObject.Find("startPosition02");
            }
        }
		else if (CONST.GAME_MODE == GameMode.Tutorial) {
            go = GameObject.Find("taskPosition01");
        }
		else
        {
            go = GameObject.Find("startPosition01");
        }

        Debug.Log("SP-> " + go.name);
		Debug.Log( "userProfileOllie: " + userProfileOllie + " userProfileSpin: " + userProfileSpin + " userProfileSpeed: " + userProfileSpeed );

        start_node = go.transform;
        rot_follow = GameObject.Find("proxy_r360").transform;

        if ( SkateboardQualitySettings.Instance.GetCurrentQuality().ShadowType.GetValue( CONST.GAME_MODE ) == eShadowType.Mesh ) {
			/* MESH */
			sm1 = Utils.FindChildByName( g_proxy, "skater_mesh", false ).transform;
			sm2 = Utils.FindChildByName( g_proxy, "board_mesh", false ).transform;
		}
		sk_obj = Utils.FindChildByName( r_proxy, "skater_mesh", false ).transform;
        // Renderer.material gives each renderer its own material instance, so the stance texture
        // swaps affect only this skater.
        sk_mat = sk_obj.GetComponent<Renderer>().material;
        board_obj = Utils.FindChildByName(r_proxy, "board_mesh", false).transform;
        board_mat = board_obj.GetComponent<Renderer>().material;
		shoe_obj = Utils.FindChildByName( r_proxy, "shoes_mesh", false ).transform;
		shoe_mat = shoe_obj.GetComponent<Renderer>().material;

		// isSwitched still holds its default false here, so the A set is applied.
		if ( isSwitched == true ) {
			sk_mat.mainTexture = outfitB;
			board_mat.mainTexture = boardB;
			shoe_mat.mainTexture = shoeB;
		} else {
			sk_mat.mainTexture = outfitA;
			board_mat.mainTexture = boardA;
			shoe_mat.mainTexture = shoeA;
        }
		
        r_trans = r_proxy.transform;
        g_trans = g_proxy.transform;
        m_trans = m_proxy.transform;
        t_trans = Utils.FindChildByName(m_proxy, "proxy_terrainmapper", false).transform;
        bf_trans = Utils.FindChildByName(m_proxy, "proxy_colbox_f", false).transform;
        bb_trans = Utils.FindChildByName(m_proxy, "proxy_colbox_b", false).transform;
        bl_trans = Utils.FindChildByName(m_proxy, "proxy_colbox_l", false).transform;
        br_trans = Utils.FindChildByName(m_proxy, "proxy_colbox_r", false).transform;

		// Created after all proxies exist, since the camera is constructed with this engine.
		m_camSkate = new CameraSkate( this );

		inAir = false;
        isSwitched = false;
        isSpin = false;
        isPlaying = false;
        isTrick = false;
        isGrind = false;
		isSwitchJump = false;
		isBalance = false;
		isOkToInterrupt = true;
        isMoving = false;
		isOkToPass = true;
        isOkToLand = true;
		isOkToCast = true;
		isRevert = false;
		isBoost = false;

        mySpeed = 0;
        speedUp = CONST.MIN_PUSH_SPEED;
        
        myStat = "idle";
        currentAnim = "idle";
        nextAnim = "idle";
        animOverride = 0;
        animClass = "land";
        blendFactor = 0.2f;

        jumpHold = false;
        kickHold = false;
        grabHold = false;
        spinHoldL = 0;
        spinHoldR = 0;
        brakeHold = 0;
        
        // Seed values for the last-press times. The left and right checks take the absolute gap
        // from these, so the first press measures a large gap.
        last_U = 100;
        last_D = 100;
        last_L = 100;
        last_R = 100;
        last_1 = 1000;
        last_2 = 1000;
        last_3 = 1000;
        last_4 = 1000;
        
        hold_2 = false;
        
        // Goes through the pop setter while grounded, which resets popSpeed to 1.
        pop = 0;
        
        spinRate = 0;
        // Spin counting starts against the front collision box.
        spinPeg = bf_trans;
        spinLock = "none";
        spinCount = 0;
        
        lastAngle = 0;
        
        manualTrick = "none";
        plantTrick = "none";
        
        fx = 0;
        fy = 0;
        px = "left";
        bumpCount = 0;
        
        castLength = 50;
        
        surfaceType = eSurfaceType.normal;
        lastSurface = eSurfaceType.normal;
        isAlignedToSwitch = false;
        isswitchArea = false;
        switchAngle = 180;
        
        elapsedTime = Time.time;
        bailCount = 0;
        lastBailTime = 0;

        // Clip speeds are set before any animation plays; the rail handler is initialised after
        // the engine state it may read.
        init_animations();
        rail_script.init_rails();
        rail_script.init_points();
		rail_script.init_achievement();
 
        restartPos = start_node.position;
        restartRot = start_node.eulerAngles;

        gMode = eGameMode.game;
		// Multiplayer and career start from their configured round lengths, the tutorial from 0.
		if ( CONST.GAME_MODE == GameMode.MultiPlayer ) {
            gTime = CONST.MM_GAME_TIME;
        } else if (CONST.GAME_MODE == GameMode.Tutorial) {
            gTime = 0;
        } else {
            gTime = CONST.GAME_TIME;
        }
        tsecs = 60;

        // Non-tutorial modes stay paused until StartGame. The tutorial starts unpaused here, but
        // the pause_game call at the end of Awake toggles it to paused with animations disabled.
        if( CONST.GAME_MODE == GameMode.Tutorial ) {
			gPause = false;
		} else {
			gPause = true;
		}


        isReadyToEnd = false;
        
        cVec = Vector3.up;

        navMode = "normal";
        vRot = 0;
        
        // The spawn is 5 units below the start node, and all four proxies start on the same pose,
        // so no easing happens on the first frame.
        restartPos = new Vector3(restartPos.x, restartPos.y - 5f, restartPos.z);
        m_trans.position = restartPos;
        m_trans.eulerAngles = new Vector3(0, 0, 0);
        r_trans.position = m_trans.position;
        r_trans.rotation = m_trans.rotation;
        g_trans.position = m_trans.position;
        g_trans.rotation = m_trans.rotation;
        sr2_trans.position = m_trans.position;
        sr2_trans.rotation = m_trans.rotation;
        
        // Sets the score's stance label from the profile.
        if (currentProfile.CurrentStanceState == StanceType.Regular) {
            score_script.setStance(eStance.Regular);
        } else {
            score_script.setStance(eStance.Goofy);
        }
        
        // Marks the session as started in saved preferences.
        PlayerPrefsExt.SetString( CONST.KEY_GAME_STATE, "started" );
        RRPreloadedManager.GetInstance().PreloadObjects();
        m_hasInitialized = true;

		if ( CONST.GAME_MODE == GameMode.Tutorial ) {
			pause_game();
		}
	}

	/// <summary>
	/// Subscribes the fade callbacks; OnDisable removes the same handlers, so the fade components
	/// stop calling a disabled engine.
	/// </summary>
	void OnEnable() {
		ui_script.bailFadeInOut.onComplete += OnFadeCompleteBail;

		if( ui_script.cinematicFadeInOut != null ) {
			ui_script.cinematicFadeInOut.onComplete += OnFadeCompleteCinematic;
		}
	}

	void OnDisable() {
		ui_script.bailFadeInOut.onComplete -= OnFadeCompleteBail;

		if( ui_script.cinematicFadeInOut != null ) {
			ui_script.cinematicFadeInOut.onComplete -= OnFadeCompleteCinematic;
		}
	}

	/// <summary>
	/// Records which fade finished and replaces any pending call with a new one, so
	/// InvokeFadeOutBail runs once, fadeWait seconds after the last completion.
	/// </summary>
	private void OnFadeCompleteBail( eFadeState aFadeState ) {
		fadeState = aFadeState;

		CancelInvoke( "InvokeFadeOutBail" );
		Invoke( "InvokeFadeOutBail", fadeWait );
	}

	/// <summary>
	/// Only a finished fade-in starts a fade-out; the completion of that fade-out schedules this
	/// method again, and then it does nothing.
	/// </summary>
	private void InvokeFadeOutBail() {
		if( fadeState == eFadeState.In ) {
			ui_script.bailFadeInOut.SetFadeOut( fadeOutTime );
		}
	}

	/// <summary>
	/// Same scheme as the bail fade, except that a pending call is not cancelled first.
	/// </summary>
	private void OnFadeCompleteCinematic( eFadeState aFadeState ) {
		fadeState = aFadeState;

		Invoke( "InvokeFadeOutCinematic", fadeWait );
	}

	private void InvokeFadeOutCinematic() {
		if( ui_script.cinematicFadeInOut != null && fadeState == eFadeState.In ) {
			ui_script.cinematicFadeInOut.SetFadeOut( fadeOutTime );
		}
	}
	float sending_rate = 0.0667f;

	/// <summary>
	/// Fade-in durations for a regular bail and a punch bail, used by the bail case in
	/// play_animation.
	/// </summary>
	public float regularBailFadeTime = 1.25f;
	public float punchBailFadeTime = 1.25f;
	public float fadeOutTime = 0.75f;
	public float fadeWait = 0.5f;

	/// <summary>
	/// restart skips rail_script.find_point on its first call and clears this flag at its end.
	/// </summary>
	public bool isStartingFirstTime = true;

	Hashtable jsonData = new Hashtable();

	/// <summary>
	/// Creates "v_parent" under the "collision" object and moves every child whose name starts with
	/// "switch_" or "vert_" into it, so the ride surfaces can be switched on and off as a group.
	/// Children are collected first and reparented in a second loop, because changing a parent
	/// while enumerating collisionT's children would alter the collection being walked.
	/// </summary>
	private void InitVertRoot() {
		Transform collisionT = GameObject.Find( "collision" ).transform;
		vertRoot = new GameObject( "v_parent" );
		vertRoot.transform.position = new Vector3( 0, 0, 0 );
		vertRoot.transform.parent = collisionT;
		List<Transform> vertices = new List<Transform>();

		foreach( Transform t in collisionT ) {
			string name = t.gameObject.name;
			if( name.StartsWith( "switch_" ) || name.StartsWith( "vert_" ) ) {
				vertices.Add( t );
			}
		}

		foreach( Transform t in vertices ) {
            t.parent = vertRoot.transform;
		}
		vertRoot.isStatic = true;
	}

	/// <summary>
	/// Builds g_proxy for the shadow quality. Projector types attach a DirectionalShadow prefab to
	/// this object that renders skater_mesh, and g_proxy is then an empty object; mesh and blob
	/// types instantiate their prefab as g_proxy; None uses an empty object.
	/// </summary>
	private void CreateShadow() {
		switch ( SkateboardQualitySettings.Instance.GetCurrentQuality().ShadowType.GetValue( CONST.GAME_MODE ) ) {
			case eShadowType.Projector128:
			case eShadowType.Projector256:
			case eShadowType.Projector512:
			case eShadowType.Projector1024:
				GameObject shadow = (GameObject)GameObject.Instantiate( Resources.Load( "Prefabs/3D/DirectionalShadow" ) ) as GameObject;
				shadow.transform.parent = this.transform;
				shadow.transform.localPosition = Vector3.zero;
				shadow.transform.localRotation = Quaternion.identity;

				DirectionalShadow directionalShadow = shadow.GetComponent<DirectionalShadow>();
				directionalShadow.renderersRoot = skater_mesh.gameObject;

				g_proxy = new GameObject( "g_proxy" );
				break;
			case eShadowType.Mesh:
				g_proxy = (GameObject)GameObject.Instantiate( Resources.Load( "Prefabs/3D/character_shadow" ) ) as GameObject;
				break;
			case eShadowType.Blob:
				g_proxy = (GameObject)GameObject.Instantiate( Resources.Load( "Prefabs/3D/Board_Shadow" ) ) as GameObject;
				break;
			case eShadowType.None:
				g_proxy = new GameObject( "g_proxy" );
				break;
		}
	}
    /// <summary>
    /// Playback speed per clip; blend_animations copies each speed to the matching shadow clip for
    /// mesh shadows.
    /// </summary>
    private void init_animations() {
        skater_animation["kick_kickflip"].speed = 1.1f;
        skater_animation["kick_nollie_kickflip"].speed = 1.15f;
        skater_animation["kick_heelflip"].speed = 1.15f;
        skater_animation["kick_nollie_heelflip"].speed = 1.15f;
        skater_animation["kick_impossible"].speed = 1.0f;
        skater_animation["popshoveit_FS"].speed = 1.2f;
        skater_animation["popshoveit_BS"].speed = 1.2f;
        skater_animation["land"].speed = 2f;
        skater_animation["air_idle2"].speed = 2f;
        skater_animation["judo_end"].speed = 1.1f;
    }
    
    /// <summary>
    /// Starts a round: it sets the pause state by mode, restarts the skater, starts the repeating
    /// clock for the mode, and puts the skater in idle. The tutorial is left paused here.
    /// </summary>
    public void StartGame() {
        if ( CONST.GAME_MODE == GameMode.Tutorial ) {
            gPause = true;
        }
        else {
            gPause = false;
        }
        restart();
        
        if (CONST.GAME_MODE == GameMode.Career || CONST.GAME_MODE == GameMode.MultiPlayer) {
            // Career and multiplayer count down from gTime, with the first tick after one second
            // and one tick per second after that.
            InvokeRepeating("update_time",1,1);
            // Initialize the timer UI
            score_script.TimeText = Utils.getFormattedTime(gTime, false);
        } else if (CONST.GAME_MODE == GameMode.Tutorial) {
            gTime = 0;
            InvokeRepeating("update_time_tutorial", 1, 1); 
            score_script.TimeText = Utils.getFormattedTime(0, false);
        } else {
            gTime = 0;
            InvokeRepeating("update_time_free_mode", 1, 1);
            score_script.TimeText = Utils.getFormattedTime(0, false);
        }
        
        sCommand = "idle";
        
        // sCommand was just set to "idle"; push_command dispatches it and resets it to "none".
        push_command();
		ui_script.ChangeUIMode( eUIMode.normal );
		UIManager.isMultitouchEnabled = true;
    }
	public bool m_hasInitialized = false;

	private eFadeState fadeState;
	private bool localDisconnectQuitPopup = false;

	/// <summary>
	/// Per-frame driver. Once a local disconnect has lasted LOCAL_DISCONNECT_AUTO_CLOSE_TIME, it
	/// shows a single exit popup, freezes time and returns on every later frame, so nothing else
	/// runs. Otherwise, when not paused, input, push speed and airtime are read only while
	/// check_can_move allows; during roundend, end_game is retried each frame; then movement,
	/// animation blending and, in multiplayer, the pose update run. The grab failsafe at the end
	/// runs even while paused.
	/// </summary>
	void Update() {
		if( SkatingScore.MULTIPLAYER_DISCONNECT_TYPE == SkatingScore.eMultiplayerQuitType.LocalDisconnected &&
			Time.unscaledTime > m_localDisconnectTime + LOCAL_DISCONNECT_AUTO_CLOSE_TIME ) {
			if( localDisconnectQuitPopup == false ) {
				localDisconnectQuitPopup = true;

				if( PopUpController.GetInstance().IsPopupActive() ) {
					PopUpController.GetInstance().HidePopup();
				}

				Time.timeScale = 0;
				PopUpController.GetInstance().ShowSmallInfoPopup( Language.Get( "mm_peer_disconnected_eng" ),
					Language.Get( "mm_connection_lost_text" ),
					this,
					"ForceExit",
					false );
			}
			return;
		}

		if( gMode == eGameMode.game && !IsWaitingForOpponent() ) {
            ui_script.update_UI();
        }

        if (gPause == false) {
            if (gMode == eGameMode.game) {
                if (check_can_move() == true) {
                    /* read controls */
                    CheckKeys();
                    UpdateSkater();
                    UpdateAirCheck();

                } else {
					ui_script.activeButton = ButtonInput.NotActive;
				}
            } else if (gMode == eGameMode.roundend) {
                // end_game is called on every frame of roundend until the skater is idle and level
                // enough to play the end animation.
                end_game();
                ui_script.reset_stick();
                ui_script.reset_values();
            }
            
            if ( isExiting ) {
                mySpeed = 0f;
            }
			// Recorded before move_skater, so lastPos holds the pre-movement position.
			lastPos = m_trans.position;
			move_skater();
			blend_animations();
			if (CONST.GAME_MODE == GameMode.MultiPlayer)
            {
                send_remote_data();
            }
        }

		// If a grab state ("trick1…") has lasted more than 4 seconds without a new animation and
		// the skater is on the ground, releaseLock forces it back to idle; being idle resets the
		// timer every frame.
		if( myStat == "idle" ) {
			m_timeSinceLastAnimation = 0;
		}
		m_timeSinceLastAnimation += Time.deltaTime;
		if( m_timeSinceLastAnimation > 4f && myStat.StartsWith( "trick1" ) && !inAir ) {
			Debug.LogWarning( "!grab failsafe!" );
			releaseLock();
		}
    }

    Hashtable json = new Hashtable();

	private float m_localDisconnectTime = 0f;

	/// <summary>
	/// Stores the opponent's final result, keeping the larger of the received score and the one
	/// already stored.
	/// </summary>
	public void mm_end_game( long score, int landedTricks ) {
        Debug.Log( "Oponent Score Received:" + score + " My Score: " + SkatingScore.TOTAL_SCORE.Data );
        MultiplayerController.opponentScore = (long)Mathf.Max( (int)score, MultiplayerController.opponentScore );
        MultiplayerController.opponentLandedTricks = landedTricks;
    }
    
    /// <summary>
    /// Starts or continues a push, only on the ground, while movement is allowed and with the board
    /// rolled no more than CONST.MAX_PUSH_ANGLE from upright. If the push cycle is the current
    /// clip, it is repeated. Otherwise a push may start from idle, bored or lean_back after 10% of
    /// their clip, or at once from lean_forward, and never while grinding or balancing.
    /// </summary>
    public void push_skater() {
        if (inAir == false) {
            if (check_can_move() == true) {
                // Angle between the board's up and world up.
                float angle_mod = Vector3.Angle(m_trans.up, Vector3.up);
                if (prevAnim == "push_cycle" && angle_mod <= CONST.MAX_PUSH_ANGLE) {
                    sCommand = "up";
                    push_command();
                } else {
                    if (isGrind == true || isBalance == true) { /* do nothing */
                    } else {
                        // lean_back plays the "crouch" clip, so its progress is read from that
                        // clip.
                        if ((myStat == "idle" && this.skater_animation["idle"].normalizedTime > 0.1f) ||
                            (myStat == "boredA" && this.skater_animation["boredA"].normalizedTime > 0.1f) ||
                            (myStat == "boredB" && this.skater_animation["boredB"].normalizedTime > 0.1f) ||
                            (myStat == "boredC" && this.skater_animation["boredC"].normalizedTime > 0.1f) ||
                            (myStat == "lean_back" && this.skater_animation["crouch"].normalizedTime > 0.1f) ||
                            (myStat == "lean_forward")) {
                            if (angle_mod <= CONST.MAX_PUSH_ANGLE) {
                                sCommand = "up";
                                push_command();
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies push acceleration. On a normal surface, while the push cycle is more than 0.5 s into
    /// its clip and the board roll is within CONST.MAX_PUSH_ANGLE, bumpFactor recovers, speedUp
    /// eases toward the maximum at a rate scaled by pressureY, and mySpeed grows by speedUp but
    /// never past userProfileSpeed × bumpFactor. Any other case resets speedUp and the boost flag.
    /// The whole method is skipped during a plant.
    /// </summary>
    private void UpdateSkater() {
		if (isPlant == true)
            return;

        float currentPushTime = skater_animation["push_cycle"].time;
        float angle;

        switch (surfaceType)
        {
            case eSurfaceType.normal:
                // Roll of the board: an angle of 90° between right and world up means no roll, so
                // this is the deviation from level.
                angle = Mathf.Abs(Vector3.Angle(m_trans.right, Vector3.up) - 90);

                if (skater_animation.IsPlaying("push_cycle") && angle <= CONST.MAX_PUSH_ANGLE)
                {
					if ( currentPushTime > 0.5f ) {
						bumpFactor = Mathf.Lerp( bumpFactor, 1, Time.deltaTime * CONST.BUMP_SPEED_FACTOR );

						speedUp = Mathf.Lerp( speedUp, CONST.MAX_PUSH_SPEED, pressureY * Time.deltaTime * CONST.SPEEDING_FACTOR );


						// The outer Max means pushing never lowers speed. Example: mySpeed 0.8,
						// speedUp 0.05, userProfileSpeed 1.2 and bumpFactor 0.5 give Min(0.85,
						// 0.6) = 0.6, then Max(0.6, 0.8) = 0.8, so speed stays at 0.8.
						mySpeed = Mathf.Max( Mathf.Min( mySpeed + speedUp, userProfileSpeed * bumpFactor ), mySpeed );
						isBoost = true;
					}
                }
                else
                {
                        speedUp = CONST.MIN_PUSH_SPEED;
                        isBoost = false;
                }
                break;
            case eSurfaceType.vert:
                speedUp = CONST.MIN_PUSH_SPEED;
                isBoost = false;
                break;
            default:
                speedUp = CONST.MIN_PUSH_SPEED;
                isBoost = false;
                break;
        }
    }

    /// <summary>
    /// Stamps the takeoff time on the first airborne frame it sees and bails once the airtime
    /// exceeds MaxAirTime; landing clears the flag, so the next takeoff is stamped again. It runs
    /// only while check_can_move allows.
    /// </summary>
    private void UpdateAirCheck() {
		if( inAir ) {
			if( !m_wasInAir ) {
				m_inAirStart = Time.time;
				m_wasInAir = true;
			}
			else if( GetTimeInAir() > SkateboardGameplayDatabase.Instance.MaxAirTime ) {
				push_land( "bail" );
			}
		}
		else {
			m_wasInAir = false;
		}
	}

	/// <summary>
	/// Airtime in seconds; 0 on the ground.
	/// </summary>
	private float GetTimeInAir() {
		return inAir ? Time.time - m_inAirStart : 0f;
	}

	private bool m_wasInAir = false;
	private float m_inAirStart = 0f;

    /// <summary>
    /// Toggles the pause, except during roundend or a bail. Pausing disables the Animation
    /// components and drops the pending releaseLock. Resuming enables them and, if a timed
    /// animation was playing, schedules releaseLock for the full length of nextAnim rather than the
    /// time that was left.
    /// </summary>
    public void pause_game() {
        if (gMode == eGameMode.game && myStat != "bail") {
            if (gPause == false) {
                gPause = true;
				UIManager.isMultitouchEnabled = false;
                skater_animation.enabled = false;
				if ( SkateboardQualitySettings.Instance.GetCurrentQuality().ShadowType.GetValue( CONST.GAME_MODE ) == eShadowType.Mesh )
                    shadow_mesh.GetComponent<Animation>().enabled = false;
                
                
                CancelInvoke("releaseLock");
			} else {
                gPause = false;
				UIManager.isMultitouchEnabled = true;
                skater_animation.enabled = true;
				if ( SkateboardQualitySettings.Instance.GetCurrentQuality().ShadowType.GetValue( CONST.GAME_MODE ) == eShadowType.Mesh )
                    shadow_mesh.GetComponent<Animation>().enabled = true;
				
                if (isPlaying == true) {
                    Invoke("releaseLock",skater_animation[nextAnim].length);
                }
            }
        }
    }
    
    
    
    /// <summary>
    /// Blocks input and push acceleration while bailing with no ground below, and throughout a
    /// restart, which lasts until start_game fires.
    /// </summary>
    private bool check_can_move() {
        if (myStat == "bail" && worldDownRay == false) {
            return false;
        }
        if (isRestarting == true) {
            return false;
        }
        return true;
    }

	/// <summary>
	/// Draws the ray the pop setter casts: from 9 units above along the flattened forward
	/// direction, 50 units long.
	/// </summary>
	void OnDrawGizmos() {
		if( m_camSkate != null ) {
			m_camSkate.OnDrawGizmos();
		}
		Gizmos.color = Color.red;
		Vector3 direction = m_trans.forward;
		direction.y = 0;
		Gizmos.DrawRay( m_trans.position + Vector3.up * 9, direction.normalized * 50 );
	}
	
	/// <summary>
	/// Runs after every Update, so the shadow is placed from this frame's movement. Rolling on a
	/// "ramps_" collider outside a grind cancels the vert lock at once. Mesh shadows drop onto the
	/// nearest surface below whose name contains neither switch nor vert, found by casting all hits
	/// 50 units down from 8 above; blob shadows follow the skater horizontally at their own height.
	/// The camera updates last, unless paused.
	/// </summary>
	void LateUpdate() {
        if( myStat != "bail" && !gPause ) {
            if( colName.Contains( "ramps_" ) && isGrind == false && inAir == false ) {
                CancelInvoke( "UnlockVertLock" );
                isVertLocked = false;
            }
            if( SkateboardQualitySettings.Instance.GetCurrentQuality().ShadowType.GetValue( CONST.GAME_MODE ) == eShadowType.Mesh ) {
                var hits = Physics.RaycastAll( m_trans.position + Vector3.up * 8, Vector3.down, 50f, SkateboardGameplayDatabase.Instance.CollisionLayerMask );
                RaycastHit hit = new RaycastHit();
                float distance = Mathf.Infinity;
                foreach( var h in hits ) {
                    if( switch_or_vert( h.collider.name ) == false && h.distance < distance ) {
                        distance = h.distance;
                        hit = h;
                    }
                }
                // distance stays infinite when every hit was a switch or vert collider, and then
                // the shadow stays where it was.
                if( distance < 50 ) {
                    g_trans.position = hit.point;
                }
            }
            else if( SkateboardQualitySettings.Instance.GetCurrentQuality().ShadowType.GetValue( CONST.GAME_MODE ) == eShadowType.Blob ) {
                g_trans.position = new Vector3( r_trans.position.x, g_trans.position.y, r_trans.position.z );
            }
        }
		if( !gPause ) {
			m_camSkate.Update();
		}
	}
	
    /// <summary>
    /// Sends the pose at most once per sending_rate. The message is "0|&lt;level time&gt;:"
    /// followed by comma-separated values: render position and Euler angles, shadow position and
    /// Euler angles, nextAnim, blendFactor, grind and roll volumes, render scale, shadow scale,
    /// total score, gTime and tsecs. The leading 0 is the message type; switch_stance sends type 1,
    /// toggle_shadow type 5 and end_game type 6. The receiver depends on this exact field order.
    /// </summary>
    private void send_remote_data() {
        if(Time.time > last_sent) {
            last_sent = Time.time + sending_rate;
        
            string gameObject = string.Empty;
            gameObject = 0 + "|" + Time.timeSinceLevelLoad + ":";
            gameObject += r_trans.position.x+","+r_trans.position.y+","+r_trans.position.z;
            gameObject += ","+r_trans.eulerAngles.x+","+r_trans.eulerAngles.y+","+r_trans.eulerAngles.z;
            gameObject += ","+g_trans.position.x+","+g_trans.position.y+","+g_trans.position.z;
            gameObject += ","+g_trans.eulerAngles.x+","+g_trans.eulerAngles.y+","+g_trans.eulerAngles.z;
            gameObject += "," + nextAnim + "," + blendFactor;
            gameObject += ","+sound_script.GetGrindVolume()+","+sound_script.GetRollVolume();
            gameObject += ","+r_trans.localScale.x+","+r_trans.localScale.y+","+r_trans.localScale.z;
            gameObject += ","+g_trans.localScale.x+","+g_trans.localScale.y+","+g_trans.localScale.z;
            gameObject += "," + score_script.TotalScore.ToString();
            gameObject += "," + gTime + "," + tsecs; // Synching ramaining time

			MultiplayerController.INSTANCE.SendPlayerUpdate( gameObject );
        }
    }

    /// <summary>
    /// Picks one direction in priority order up, down, left, right, or empty when none is held, and
    /// the result is appended to trick commands. With left held, "trick3" becomes "trick3L", which
    /// play_animation maps to the heelflip clip; with nothing held it stays "trick3", the kickflip.
    /// </summary>
    private void check_key_combo() {
        dirPressed = string.Empty;
        if (button_U == true) {
            dirPressed = "U";
        }
        else if (button_D == true) {
            dirPressed = "D";
        }
        else if (button_L == true) {
            dirPressed = "L";
        }
        else if (button_R == true) {
            dirPressed = "R";
        }
    }
    string dirPressed;
    /// <summary>
    /// Command slot: callers set it and call push_command, which dispatches it and resets it to
    /// "none".
    /// </summary>
    public string sCommand;
    
    
    private float last_U, last_D, last_L, last_R; 
    public float last_1, last_2, last_3, last_4;
    public bool inAir;
    private bool isSwitched;
    private bool isSpin;
    private bool isPlaying;
    private bool isTrick;
    private bool isGrind;
	public bool IsGrind { get { return isGrind; } set { isGrind = value; } }
    private bool isSwitchJump;
    private bool isBalance;
    private bool isPlant;
    public bool isOkToInterrupt;
    private bool isMoving;
    private bool isOkToPass;
    private bool isOkToLand;
    private bool isOkToRotate;
    public bool isOkToCast;
    private bool isRevert;
    private bool isBoost;
    private float mySpeed;
    private bool grabHold, jumpHold, kickHold;
    private float spinHoldL, spinHoldR;
    private float brakeHold;
    private bool hold_U, hold_D, hold_L, hold_R;
    public bool hold_2;
    /// <summary>
    /// Gap between the last two presses of each direction; the action buttons set them to 1000 so
    /// that a pending double-tap cannot complete.
    /// </summary>
    private float timeDiff_U, timeDiff_D, timeDiff_L, timeDiff_R;

    /* engine intrinsics */
    public CameraSkate camSkate { get { return m_camSkate; } }
    public bool IsSwitched { get { return isSwitched; } }
	public bool IsSwitchJump { get { return isSwitchJump; } }
	public SkatingEngine.eSwitchJumpDir SwitchJumpDir { get { return m_switchJumpDir; } }
	public string MyStat { get { return myStat; } }
	public float SpinX { get{ return spinX; } set{ spinX = value; } }
	public float PressureX { get { return pressureX; } set { pressureX = value; } }
	public float PressureY { get { return pressureY; } set { pressureY = value; } }

	public bool IsBalance { get { return isBalance; } }
	public bool IsPlant { get { return isPlant; } }
	public float MySpeed { get { return mySpeed; } set { mySpeed = value; } }

	public eTrickType TrickType { get { return m_trickType; } }
	public float LastPressureY { get { return _lastStickY; } set { _lastStickY = value; } }

	/// <summary>
	/// Whether the current kick press began in the air; on release, trick3 fires only for a press
	/// that began on the ground.
	/// </summary>
	private bool m_kickHoldInAir = false;
    // (WM) This is now the Directional input parsers
    private void CheckKeys() {
        // No input is read outside the PLAYING state, which bails set to RESTARTING until restart
        // ends.
        if ( CONST.GAME_STATE != GameState.PLAYING ) return;

        // During a bail the shadow takes the render rotation.
        if (myStat == "bail") {
            g_trans.rotation = r_trans.rotation;
        }
        // Order matters: the directional checks update hold flags, double-tap gaps and armed
        // tricks first, and the grind check may set button_3, which CheckKickButton reads in the
        // same frame.
        CheckUpButton();
        CheckDownButton();
        CheckLeftButton();
        CheckRightButton();
        CheckGrindButton();
        CheckKickButton();
        CheckGrabButton();
        CheckOllieButton();

		// With no left or right input in the air, the render proxy turns toward a landable
		// heading, faster the longer there has been no input.
		if ( inAir && !button_L && !button_R ) {
			m_autoOrientTime += Time.deltaTime;
			AutoOrientLanding();
		}
		else {
			m_autoOrientTime = 0;
		}
	}

	private float m_autoOrientTime = 0;

	/// <summary>
	/// Turns the render proxy about its y axis toward the movement direction. For ordinary jumps
	/// both directions are flattened, and the turn heads for whichever of forward or backward is
	/// nearer, stopping once they are within about 11° (|dot| of 0.98 or more); in switch jumps the
	/// reference is world up or down, with a looser 0.85 limit. The rate ramps from 0 to
	/// VERT_SPIN_RATE × userProfileSpin over the first second without input and is capped at 5° per
	/// frame.
	/// </summary>
	private void AutoOrientLanding() {
		Vector3 targetDir = r_trans.forward;
		Vector3 forward = m_trans.forward;

		float dotConstraints = 0.98f;

		switch( m_switchJumpDir ) {
			case eSwitchJumpDir.up:
				forward = Vector3.up;
				dotConstraints = 0.85f;
				break;
			case eSwitchJumpDir.down:
				forward = Vector3.down;
				dotConstraints = 0.85f;
				break;
			case eSwitchJumpDir.none:
				targetDir = new Vector3( targetDir.x, 0, targetDir.z ).normalized;
				forward = new Vector3( forward.x, 0, forward.z ).normalized;
				break;
		}

		float angle = Vector3.Angle( targetDir, forward );
		float spinRateLerp = Mathf.Lerp( 0, CONST.VERT_SPIN_RATE * userProfileSpin, Mathf.Clamp01( m_autoOrientTime ) );
		float angleToRotate = Mathf.Min( spinRateLerp * 60 * Time.deltaTime, 5 );

		// Direction: a positive isClockwise means the movement forward lies to the render proxy's
		// right. At 90° or less the turn heads toward forward; above 90° the sign is reversed so
		// it heads toward backward.
		if( Mathf.Abs( Vector3.Dot( targetDir, forward ) ) < dotConstraints ) {
			float isClockwise = Vector3.Dot( r_trans.right, m_trans.forward );

			if( angle > 90 && isClockwise > 0 ) {
				angleToRotate *= -1;
			}
			else if( angle <= 90 && isClockwise <= 0 ) {
				angleToRotate *= -1;
			}

			// Shrinks the step when the two directions are close to parallel. At 60 fps,
			// Time.deltaTime × 100 is about 1.67, so any |isClockwise| of 0.6 or more keeps the
			// full step.
			angleToRotate *= Mathf.Clamp01( Mathf.Abs( isClockwise * Time.deltaTime * 100 ) );

			r_trans.Rotate( 0, angleToRotate, 0 );
			count_spins();
		}
	}

	/// <summary>
	/// Degrees per 60 fps frame for manual spins. Switch jumps use VERT_SPIN_RATE ×
	/// userProfileSpin; other jumps use MIN_SPIN_RATE + mySpeed, capped at MAX_SPIN_RATE, times
	/// userProfileSpin, so faster takeoffs spin faster. The result is scaled by spinX.
	/// </summary>
	private float GetSpinRate() {
		float spinRate;
		if( isSwitchJump ) {
			spinRate = CONST.VERT_SPIN_RATE * userProfileSpin;
		}
		else {
			spinRate = Mathf.Min( CONST.MIN_SPIN_RATE + mySpeed, CONST.MAX_SPIN_RATE ) * userProfileSpin;
		}
		return Mathf.Lerp( 0, spinRate, spinX );
	}

	private float m_lastU = 0;
	private float m_lastD = 0;

    private int m_upBtnCount = 0;
    private int m_downBtnCount = 0;

	/// <summary>
	/// Stops ramps from enabling vertRoot for CONST.VERT_LOCK_TIME after leaving a grind or a
	/// switch; UnlockVertLock, or rolling on a ramp in LateUpdate, clears it.
	/// </summary>
	private bool isVertLocked = false;

	/// <summary>
	/// Counts quick up taps in the air for a nose manual. A release counts when the press lasted at
	/// most ManualDoubleTapMaxTime and the stick's vertical magnitude was at least
	/// MANUAL_MIN_TOUCH_Y. The second counted release arms "trickBU" only if it came within
	/// ManualDoubleTapMaxTime of the first, and any other release resets the count.
	/// </summary>
	private void CheckUpButton() {
        if (button_U == true) {
            // Pressing up zeroes the left and right press times, so a following left or right
            // press measures its gap from 0.
            last_L = 0;
            last_R = 0;
            if (hold_U == false) {
				m_lastU = Time.time;
            }
            hold_U = true;
        } else {
            if( hold_U ) {
                float response = Time.time - m_lastU;

                if( inAir && response <= SkateboardGameplayDatabase.Instance.ManualDoubleTapMaxTime && Mathf.Abs( LastPressureY ) >= MANUAL_MIN_TOUCH_Y ) {
                    m_upBtnCount++;
                    float dtc = Time.time - m_lastCountU;
                    Debug.Log( "m_upBtnCount: " + m_upBtnCount + " inAir: " + inAir + " Response time: " + response + " dtc: " + dtc );
                    // Example with a limit of 0.3 s: taps released at 2.00 s and 2.25 s give dtc
                    // 0.25 and arm the manual; taps released at 2.00 s and 2.40 s still reset the
                    // count, but nothing is armed.
                    if( m_upBtnCount == 2 ) {
                        m_upBtnCount = 0;
                        if( dtc <= SkateboardGameplayDatabase.Instance.ManualDoubleTapMaxTime ) {
                            manualTrick = "trickBU";
                        }
                    }
                    m_lastCountU = Time.time;
                }
                else {
                    m_upBtnCount = 0;
                }
            }

			hold_U = false;
        }
    }

    private float m_lastCountU = 0;
    private float m_lastCountD = 0;
	private float MANUAL_MIN_TOUCH_Y = 0.25f;

    /// <summary>
    /// On the ground down brakes; in the air it counts double-taps for a tail manual exactly as
    /// CheckUpButton does for the nose. Holding it also releases a plant when handplantRelease is
    /// set.
    /// </summary>
    private void CheckDownButton() {
        if (button_D == true) {
			if( hold_D == false ) {
				m_lastD = Time.time;
			}
			if (isPlant == true && handplantRelease) {
                release_balance_grind("balance",0);
            }
            // brakeHold grows by 60 × deltaTime × BRAKING_FACTOR per frame, so at 60 fps with a
            // factor of 1 it reaches 10 after 10 frames. Braking also needs the skater grounded
            // and rolling, free of grinds, balances and plants, and with no left or right input.
            // "down" commands after the first are rejected by play_animation because the brake
            // already holds level 3.
            brakeHold = brakeHold + 60 * Time.deltaTime * CONST.BRAKING_FACTOR;
            if (inAir == false && isGrind == false && isBalance == false && isPlant == false && mySpeed > 0 && brakeHold >= 10 && button_L == false && button_R == false) {
                sCommand = "down";
                push_command();
            }
            hold_D = true;
        }
        else {
            if( hold_D ) {
                float response = Time.time - m_lastD;

				if( inAir && response <= SkateboardGameplayDatabase.Instance.ManualDoubleTapMaxTime && Mathf.Abs( LastPressureY ) >= MANUAL_MIN_TOUCH_Y ) {
					m_downBtnCount++;
					float dtc = Time.time - m_lastCountD;
					Debug.Log( "m_downBtnCount: " + m_downBtnCount + " inAir: " + inAir + "Response time: " + response + " dtc: " + dtc );
					if( m_downBtnCount == 2 ) {
                        m_downBtnCount = 0;
                        if( dtc <= SkateboardGameplayDatabase.Instance.ManualDoubleTapMaxTime ) {
                            manualTrick = "trickBD";
                        }
                    }
                    m_lastCountD = Time.time;
                }
                else {
                    m_downBtnCount = 0;
                }
			}
           
            // Releasing down re-arms the brake sound and restarts the brake delay.
            firstBrake = false;
            brakeHold = 0;
            hold_D = false;
        }
    }
    

    /// <summary>
    /// Left input comes from the button or from the accelerometer flag. In the air it spins the
    /// render proxy left once the hold reaches CONST.SPIN_DELAY, counted in 60 fps frames. On the
    /// ground, a quick second press after a crouch or push arms a handplant; otherwise it leans
    /// left. Releasing it turns a lean_left back into idle.
    /// </summary>
    private void CheckLeftButton() {
        float spinRate = GetSpinRate();

        if (button_L == true || SkatingGUIHandler.INSTANCE.accelerometerLeft) {
            if (hold_L == false) {
                // Gap since the previous left press, measured on the press edge; pressing left
                // also zeroes the right press time.
                timeDiff_L = Mathf.Abs(Time.time - last_L);
                last_L = Time.time;
                last_R = 0;
            }

            if (button_R == false && myStat != "bail" && isGrind == false && isBalance == false ) {
				if ( inAir && !isRestarting ) {
					isSpin = true;
                    spinHoldL = spinHoldL + 60 * Time.deltaTime;
                    if (spinHoldL >= CONST.SPIN_DELAY) {
                        // Rotates by spinRate degrees per 60 fps frame; count_spins then checks
                        // whether another spin is complete.
                        r_trans.Rotate(0, -spinRate * 60 * Time.deltaTime, 0);
                        count_spins();
                    }
                } else {
                    bool isPlantInput = false;
                    // A gap under PlantDoubleTapMaxTime, with the previous clip a crouch or push
                    // and neither kick nor jump held, arms "trickBL"; the plant itself starts
                    // later in check_surface.
                    if (timeDiff_L < SkateboardGameplayDatabase.Instance.PlantDoubleTapMaxTime) {
                        if ((prevAnim == "crouch") || (prevAnim == "push_cycle")) {
                            if( kickHold == false && jumpHold == false ) {
								if( isBalance == false ) {
									plantTrick = "trickBL";
                                }
                                isPlantInput = true;
                            }
                        }
					}
                    if (isPlantInput == false && isGrind == false && isBalance == false) {
						// With tilt steering a button press alone does not lean; only the
						// accelerometer does.
						if ( currentProfile.SteeringSystem == SteeringSystem.TILT ) {
							if ( SkatingGUIHandler.INSTANCE.accelerometerLeft ) {
								sCommand = "lean_left";
								push_command();
							}
						}
						else {
							sCommand = "lean_left";
							push_command();
						}
                    }
                }
            }
            hold_L = true;
        } else {
            spinHoldL = 0;
            hold_L = false;
            if (myStat == "lean_left") {
                animOverride = 0;
                sCommand = "idle";
                push_command();
            }
        }
    }

	/// <summary>
	/// Mirror of CheckLeftButton for the right side: it spins clockwise in the air, arms "trickBR"
	/// on a quick second press, and leans right otherwise.
	/// </summary>
	private void CheckRightButton() {
        float spinRate = GetSpinRate();

        if (button_R == true || SkatingGUIHandler.INSTANCE.accelerometerRight) {
            if (hold_R == false) {
                timeDiff_R = Mathf.Abs(Time.time - last_R);
                last_R = Time.time;
                last_L = 0;
            }
            
            if (button_L == false && myStat != "bail" && isGrind == false && isBalance == false) {
				if ( inAir && !isRestarting ) {
						isSpin = true;
                    spinHoldR = spinHoldR + 60 * Time.deltaTime;
                    if (spinHoldR >= CONST.SPIN_DELAY) {
                        r_trans.Rotate(0, spinRate * 60 * Time.deltaTime, 0);
                        count_spins();
                    }
                } else {
                    bool isPlantInput = false;
                    if (timeDiff_R < SkateboardGameplayDatabase.Instance.PlantDoubleTapMaxTime) {
                        if ((prevAnim == "crouch") || (prevAnim == "push_cycle")) {
                            if( kickHold == false && jumpHold == false ) {
								if( isBalance == false ) {
									plantTrick = "trickBR";
                                }
                                isPlantInput = true;
                            }
                        }
					}

					if( isPlantInput == false && isGrind ) {
						balance_ptr.Rotate( 0, Mathf.Lerp( 0, 2, pressureX ) * 60 * Time.deltaTime, 0 );
					}
					else if( isPlantInput == false && isBalance == false ) {
						if ( currentProfile.SteeringSystem == SteeringSystem.TILT ) {
							if ( SkatingGUIHandler.INSTANCE.accelerometerRight ) {
								sCommand = "lean_right";
								push_command();
							}
						}
						else {
							sCommand = "lean_right";
							push_command();
						}
                    }
                }
			}
            hold_R = true;
        } else {
            spinHoldR = 0;
            hold_R = false;
            if (myStat == "lean_right") {
                animOverride = 0;
                sCommand = "idle";
                push_command();
            }
        }
    }

    /// <summary>
    /// Handles a grind press made at least balanceLockTime after the last balance release: it
    /// cancels pending double-taps and armed manuals or plants. If the skater is neither grinding
    /// nor balancing, is not bailing, and is more than 12 units from the rail handler's lastPos, it
    /// sets the grind trick from the held direction and asks the rail handler to find a node. If
    /// that started a grind, the start time is stamped for CheckKickButton.
    /// </summary>
    private void CheckGrindButton() { 
        
        if (button_2 == true) {
            if (hold_2 == false && Time.time > lastBalanceReleaseTime + balanceLockTime) {
				timeDiff_U = 1000;
				timeDiff_D = 1000;
				timeDiff_L = 1000;
				timeDiff_R = 1000;
				manualTrick = "none";
				plantTrick = "none";

				if( isBalance == false && isGrind == false ) {
					check_key_combo();
					float dist = Vector3.Distance( m_trans.position, rail_script.lastPos );
					if( dist > 12 && myStat != "bail" ) {
						spinCount = 0;
						rail_script.grindTrick = "trick2" + dirPressed;
						rail_script.resetTrick = true;
						rail_script.find_node();

                        if (isGrind)
                        {
                            m_lastGrindStartTime = Time.time;
                            // If ui_script.p3 is set when the grind starts, the kick is held back
                            // until it clears.
                            if (ui_script.p3)
                            {
                                m_grindPreventKick = true;
                            }
                        }
					}
				}
            }
        } else {
            hold_2 = false;
        }
        
        // The kick hold-back lasts only as long as a grind.
        if (isGrind == false)
        {
            m_grindPreventKick = false;
        }
        
        // Once ui_script.p3 clears during the grind, the held-back kick is injected by setting
        // button_3, which CheckKickButton reads right after this method in CheckKeys.
        if (isGrind && m_grindPreventKick && ui_script.p3 == false)
        {
            m_grindPreventKick = false;

            button_3 = true;
        }
    }

    /// <summary>
    /// Kick input, ignored for 0.1 s after a grind starts and while a kick is held back. On the
    /// press edge it fires a kick trick at once in the air (when there is some speed) or crouches
    /// on the ground. On release it pops out of a grind or manual with a kick, ends a plant, or, if
    /// the skater is still crouching on the ground, pops and kicks; a release in the air fires the
    /// kick only when the press began on the ground.
    /// </summary>
    private void CheckKickButton() {
        if (button_3 == true) {
            if (Time.time - m_lastGrindStartTime > 0.1f && m_grindPreventKick == false) {
                if (kickHold == false) {
                    timeDiff_U = 1000;
                    timeDiff_D = 1000;
                    timeDiff_L = 1000;
                    timeDiff_R = 1000;
                    manualTrick = "none";
                    plantTrick = "none";
                    
                    if (inAir == true) {
                        if (mySpeed > 0) {
                            Debug.Log ("inAir-> point1");
                            check_key_combo();
                            sCommand = "trick3" + dirPressed;
                            push_command();
                        }
                    } else {
                        if (myStat != "bail") {
                            if (isOkToInterrupt == true) {
                                if (isGrind == false) {
                                    Debug.Log ("isOkToInterrupt-> point2");
                                    sCommand = "crouch";
                                    push_command();
                                }
                            }
                        }
                    }
                    m_kickHoldInAir = inAir;
				    kickHold = true;
                }
                else if (inAir == false && myStat == "idle" && isGrind == false) {
                    sCommand = "crouch";
                    push_command();
                }
			}
		}
		else {
			if( kickHold ) {
				if( isGrind == true ) {
					Debug.Log ("isGrind-> point3");
					isVertLocked = true;
					CancelInvoke( "UnlockVertLock" );
					Invoke( "UnlockVertLock", CONST.VERT_LOCK_TIME );

					release_balance_grind( "grind", 0 );
					// Pop strength on exit: above 0.5 speed it is the larger of GlobalMaxOllie and
					// the profile ollie, otherwise a fixed 4.5. The translate gives the proxy an
					// immediate lift of 90 × deltaTime, 1.5 units at 60 fps.
					if ( mySpeed > 0.5 ) {
						pop = Mathf.Max( SkateboardGameplayDatabase.Instance.GlobalMaxOllie, userProfileOllie );
					}
					else {
						pop = 4.5f;
					}
					m_trans.Translate( 0f, 90f * Time.deltaTime, 0f, Space.World );
					check_key_combo();
					sCommand = "trick3" + dirPressed;
					push_command();
				}
				if ( isBalance == true ) {	
					if(isPlant){
                        release_balance_grind("balance",0);
                    }else{
                        Debug.Log("isBalance-> point4");
                        release_balance_grind("balance",2);
                        if (mySpeed > 0.5f) {
						    pop = Mathf.Max( SkateboardGameplayDatabase.Instance.GlobalMaxOllie, userProfileOllie );
					    }
					    else {
						    pop = 4.5f;
					    }
					    m_trans.Translate( 0f, 90f * Time.deltaTime, 0f, Space.World);
					    check_key_combo();
					    sCommand = "trick3" + dirPressed;
					    push_command();
                    }
				}
            }
            // Ollie out of a crouch on kick release; going up a ramp skips the upward nudge.
            if ( kickHold ){
                if (inAir == false) {
                    if (myStat == "crouch") {
						if ( mySpeed > 0.5f ) {
							pop = Mathf.Max( SkateboardGameplayDatabase.Instance.GlobalMaxOllie, userProfileOllie );
						}
						else {
							pop = 4.5f;
						}
						if( IsGoingUpRamp() == false ) {
							m_trans.Translate( 0f, 90f * Time.deltaTime, 0f, Space.World );
						}
						check_key_combo();
                        sCommand = "trick3" + dirPressed;
                        push_command();
                    }

                } else {
                    if (m_kickHoldInAir == false) {
                        Debug.Log ("isOkToInterrupt-> point7");
                        check_key_combo();
                        sCommand = "trick3" + dirPressed;
                        push_command();
                    }
                    else {
                        Debug.Log( "m_kickHoldInAir: " + m_kickHoldInAir );
                    }
                }
            }
            kickHold = false;
            m_kickHoldInAir = false;
        }
    }

	/// <summary>
	/// On the press edge, unless a flip-type trick is under way, cancels pending double-taps and
	/// starts an air grab ("trick1" plus direction) in the air or a ground trick ("trick1G" plus
	/// direction) on the ground. Pressing it on a grind pops out and requests the ground trick
	/// again after the grind release; on a plant or manual it only ends the balance. Releasing it
	/// in the air ends the matching grab.
	/// </summary>
	private void CheckGrabButton() {
		if( button_1 == true ) {
			if( grabHold == false && m_trickType != eTrickType.trick ) {
				timeDiff_U = 1000;
				timeDiff_D = 1000;
				timeDiff_L = 1000;
				timeDiff_R = 1000;
				manualTrick = "none";
				plantTrick = "none";

				if( inAir == true ) {
					check_key_combo();
					sCommand = "trick1" + dirPressed;
					push_command();
				}
				else {
					check_key_combo();
					sCommand = "trick1G" + dirPressed;
					push_command();
				}

				if( isGrind == true ) {
					isVertLocked = true;
					CancelInvoke( "UnlockVertLock" );
					Invoke( "UnlockVertLock", CONST.VERT_LOCK_TIME );

					release_balance_grind( "grind", 0 );
					animOverride = 0;
					check_key_combo();
					sCommand = "trick1G" + dirPressed;
					push_command();
				}
				else if( isPlant == true ) {
					release_balance_grind( "balance", 0 );
				}
				else if( isBalance == true ) {
					release_balance_grind( "balance", 0 );
				}

				grabHold = true;
			}
		} else {
			if( grabHold == true ) {
				if( inAir == true ) {
					// Maps each grab state to its end command; the end animations return to
					// idle_air through releaseLock and time the grab.
					switch( myStat ) {
					case "trick1":
						sCommand = "trick1_end";
						break;
					case "trick1U":
						sCommand = "trick1U_end";
						break;
					case "trick1D":
						sCommand = "trick1D_end";
						break;
					case "trick1L":
						sCommand = "trick1L_end";
						break;
					case "trick1R":
						sCommand = "trick1R_end";
						break;
					}
					push_command();
				}
			}
			grabHold = false;
		}
	}

	/// <summary>
	/// Jump input. The press edge crouches a free grounded skater and ends a plant. While held on
	/// the ground, each frame adds 1 to pop up to the profile ollie, so with userProfileOllie 6 a
	/// six-frame hold reaches full strength. The release edge ollies from the ground, or pops out
	/// of a grind or manual with a directional ollie.
	/// </summary>
	private void CheckOllieButton() {
		if( button_4 == true ) {
			if( jumpHold == false ) {
				timeDiff_U = 1000;
				timeDiff_D = 1000;
				timeDiff_L = 1000;
				timeDiff_R = 1000;
				manualTrick = "none";
				plantTrick = "none";

				if( inAir == false && isGrind == false && isBalance == false && isPlant == false  ) {
					sCommand = "crouch";
					push_command();
				}
				if( isBalance == true && isPlant == true){
                    release_balance_grind("balance",0);
                }

				jumpHold = true;
			}
			else {
				if( inAir == false && myStat == "idle" && myStat != "crouch" ) {
					sCommand = "crouch";
					push_command();
				}
			}
			// Charging goes through the pop setter, which also recomputes popSpeed on hills each
			// frame.
			if (inAir == false && IsDoingPlantAnimation() == false) {
                pop = Mathf.Min(pop +1f,userProfileOllie );
			}
            
        } else {
			if( jumpHold == true ) {
				if( inAir == false ) {
					// A directional ollie needs the last surface to be flat, where identity reads
					// as 0. A tilt of +0.5° gives 0.5 and passes, but −0.5° reads as 359.5 in
					// eulerAngles and fails; any other slope gets a plain ollie.
					if ( lastSurfaceRot.eulerAngles.magnitude < 1 ) {
                        check_key_combo();
                        sCommand = "trick4" + dirPressed;
                    }
                    else {
                        sCommand = "trick4";
                    }
                    push_command();
				}
                if (isGrind == true) {
					isVertLocked = true;
					CancelInvoke( "UnlockVertLock" );
					Invoke( "UnlockVertLock", CONST.VERT_LOCK_TIME );

					release_balance_grind("grind",0);
                    m_trans.Translate(0f, 90f * Time.deltaTime, 0f, Space.World);
                    check_key_combo();
                    sCommand = "trick4" + dirPressed;
                    push_command();
                    // Set after push_command, so it overrides any pop the ollie animation
                    // assigned.
                    pop = 3.4f;
                }
                    
                if (isBalance == true) {
                    release_balance_grind("balance",2);
                    check_key_combo();
                    sCommand = "trick4" + dirPressed;
                    push_command();
                }
					
                jumpHold=false;
            }
        }
    }

	private void UnlockVertLock() {
		Debug.Log( "UnlockVertLock -> " + Time.time );
		isVertLocked = false;
	}

	/// <summary>
	/// Spins score only in free air; count_spins zeroes the count during grinds, balances, manuals
	/// and plants.
	/// </summary>
	private bool CanCountSpins() {
		return isGrind == false &&
			   isBalance == false &&
			   m_trickType != eTrickType.manual &&
			   m_trickType != eTrickType.grind &&
			   m_trickType != eTrickType.plant;
	}

	private bool IsDoingPlantAnimation() {
		return myStat.StartsWith( "trickBL" ) || myStat.StartsWith( "trickBR" );
	}

	/// <summary>
	/// Increments spinCount each time the render forward swings more than 120° away from the
	/// reference, then moves the reference so that the next count needs another swing. In switch
	/// jumps the reference is world up or down, flipped after each count; otherwise it is the front
	/// or back collision box, swapped after each count. Each count updates the score display.
	/// </summary>
	private void count_spins() {
        float angle;
        if (isSwitchJump == true) {
			angle = Vector3.Angle( r_trans.forward, cVec );
            if (angle > 120) {
                spinCount = Mathf.Min(spinCount + 1, SkateboardGameplayDatabase.Instance.MaxSpinCount);
                if(CanCountSpins() == false) {
                    spinCount = 0;
                }
                score_script.format_string();
                score_script.SetTrickSpinCount( spinCount );
                if (cVec == Vector3.up) {
                    cVec = Vector3.down;
                } else if (cVec == Vector3.down) {
                    cVec = Vector3.up;
                }
            }
        } else {
            angle = Vector3.Angle( r_trans.forward, spinPeg.forward );
			if (angle > 120) {
                spinCount = Mathf.Min(spinCount + 1, SkateboardGameplayDatabase.Instance.MaxSpinCount);
                if(CanCountSpins() == false) {
                    spinCount = 0;
                }
				score_script.format_string();
                score_script.trick_landed = false;
                score_script.SetTrickSpinCount( spinCount );

                string colliderName = spinPeg.name;
                switch (colliderName) {
                    case "proxy_colbox_f": spinPeg = bb_trans; break;
                    case "proxy_colbox_b": spinPeg = bf_trans; break;
                }
            }
        }
    }

    /// <summary>
    /// Forwards sCommand to BroadcastCommand, then maps it to an animation key and priority level
    /// for play_animation: idle and bored 1, leans 2, push and brake 3, crouch 4, bounce and plain
    /// ollie 5, directional ollies, grabs and kicks 6, grab endings and ground tricks 7, land,
    /// off-balance and revert 8, grinds, manuals and plants 9, their endings 10, bail 20, round end
    /// 100. Unknown commands only log a warning, and the slot is reset to "none" afterwards.
    /// </summary>
    public void push_command() {
        if(sCommand != null && BroadcastCommand != null)
        {
            BroadcastCommand(sCommand);
        }

        switch (sCommand) {
            case "idle":
                play_animation("idle", 1);
                break;
            case "boredA":
                play_animation("boredA", 1);
                break;
            case "boredB":
                play_animation("boredB", 1);
                break;
            case "boredC":
                play_animation("boredC", 1);
                break;
            case "idle_air":
                play_animation("idle_air", 1);
                break;
            case "up":
                play_animation("push", 3);
                break;
            case "down":
                play_animation("brake", 3);
                break;
            case "lean_forward":
                play_animation("lean_forward", 2);
                break;
            case "lean_back":
                play_animation("lean_back", 2);
                break;
            case "lean_left":
                play_animation("lean_left", 2);
                break;
            case "lean_right":
                play_animation("lean_right", 2);
                break;
            case "crouch":
                play_animation("crouch", 4);
                break;
            case "bounce":
                play_animation("bounce", 5);
                break;
            case "land":
                play_animation("land", 8);
                break;
            case "offbalanceR":
                play_animation("offbalanceR", 8);
                break;
            case "offbalanceL":
                play_animation("offbalanceL", 8);
                break;
            case "revert":
                play_animation("revert", 8);
                break;
            case "bail":
                play_animation("bail", 20);
                break;

            // Up plus ollie plays the regular ollie entry at level 6.
            case "trick4U":
                play_animation("ollie", 6);
                break;
            case "trick4D":
                play_animation("trick4D", 5);
                break;
            case "trick4L":
                play_animation("trick4L", 6);
                break;
            case "trick4R":
                play_animation("trick4R", 6);
                break;
            case "trick4":
                play_animation("ollie", 5);
                break;

            case "trickBU":
                play_animation("trickBU", 9);
                break;
            case "trickBD":
                play_animation("trickBD", 9);
                break;
            case "trickBL":
                play_animation("trickBL", 9);
                break;
            case "trickBR":
                play_animation("trickBR", 9);
                break;

            case "trickBU_end":
                play_animation("trickBU_end", 10);
                break;
            case "trickBD_end":
                play_animation("trickBD_end", 10);
                break;
            case "trickBL_end":
                play_animation("trickBL_end", 10);
                break;
            case "trickBR_end":
                play_animation("trickBR_end", 10);
                break;

            case "trick1U":
                play_animation("trick1U", 6);
                trickType = "grab";
                break;
            case "trick1D":
                play_animation("trick1D", 6);
                trickType = "grab";
                break;
            case "trick1L":
                play_animation("trick1L", 6);
                trickType = "grab";
                break;
            case "trick1R":
                play_animation("trick1R", 6);
                trickType = "grab";
                break;
            case "trick1":
                play_animation("trick1", 6);
                trickType = "grab";
                break;
            case "trick1U_end":
                play_animation("trick1U_end", 7);
                break;
            case "trick1D_end":
                play_animation("trick1D_end", 7);
                break;
            case "trick1R_end":
                play_animation("trick1R_end", 7);
                break;
            case "trick1L_end":
                play_animation("trick1L_end", 7);
                break;
            case "trick1_end":
                play_animation("trick1_end", 7);
                break;
            case "trick1GU":
                play_animation("trick1GU", 7);
                trickType = "grab";
                break;
            case "trick1GD":
                play_animation("trick1GD", 7);
                trickType = "grab";
                break;
            case "trick1GL":
                play_animation("trick1GL", 7);
                trickType = "grab";
                break;
            case "trick1GR":
                play_animation("trick1GR", 7);
                trickType = "grab";
                break;
            case "trick1G":
                play_animation("trick1G", 7);
                trickType = "grab";
                break;
            case "trick2U":
                play_animation("trick2U", 9);
                break;
            case "trick2D":
                play_animation("trick2D", 9);
                break;
            case "trick2R":
                play_animation("trick2R", 9);
                break;
            case "trick2L":
                play_animation("trick2L", 9);
                break;
            case "trick2":
                play_animation("trick2", 9);
                break;
            case "trick3U":
                play_animation("trick3U", 6);
                trickType = "kick";
                break;
            case "trick3D":
                play_animation("trick3D", 6);
                trickType = "kick";
                break;
            case "trick3L":
                play_animation("trick3L", 6);
                trickType = "kick";
                break;
            case "trick3R":
                play_animation("trick3R", 6);
                trickType = "kick";
                break;
            case "trick3":
                play_animation("trick3", 6);
                trickType = "kick";
                break;
            case "roundend":
				play_animation("roundend", 100);
                break;
            default:
                Debug.LogWarning("Invalid command:" + sCommand);
                break;
        }
        sCommand = "none";
    }

    /// <summary>
    /// Decays the bump and side-push values and applies the side push. fx falls by 6 per second and
    /// fy by 1.8 per second, so an fy of 0.8 lasts about 0.44 s. While fy is zero, passing is
    /// allowed again and a "cancelled_bump" steering mode returns to normal.
    /// </summary>
    private void resolve_pos() {
        if (fx > 0) {
            fx = Mathf.Max(fx-6*Time.deltaTime,0);
        } if (fy > 0) {
            fy = Mathf.Max(fy-1.8f*Time.deltaTime,0);

		} else {
			isOkToPass = true;
            switch (navMode) {
                case "cancelled_bump":
                    navMode = "normal";
                    break;
            }
        }

        // Pushes along world x by fx × 60 × deltaTime, signed by px; m_trans.localScale.x is −1
        // while switched, which reverses the direction.
        switch (px) {
            case "left":
                m_trans.Translate(fx * 60 * Time.deltaTime * m_trans.localScale.x,0,0, Space.World);
                break;
            case "right":
                m_trans.Translate(-fx * 60 * Time.deltaTime * m_trans.localScale.x,0,0, Space.World);
                break;
        }
    }

    /// <summary>
    /// Turns the skater back after a bump or a wall, or after rolling to a stop uphill, playing the
    /// revert animation and crediting the trick list. Airborne calls are ignored, and a bailing
    /// skater is only stopped. With a surface normal the forward is reflected off it, or, after
    /// more than three bumps, simply reversed with a stance switch. Without a normal the board is
    /// reversed or turned to face downhill. doRevert marks a deliberate revert; otherwise the call
    /// counts toward a bump series that can end in a bail.
    /// </summary>
    private void rotate_180( bool doRevert, Vector3 surfaceNormal ) {
		if ( inAir == true ) return;
		
        if (myStat != "bail") {
			if( isBalance == true ) {
				release_balance_grind( "balance", 2 );
			}
			
			sCommand = "revert";
			
			push_command();
			score_script.DoTricklistPerfect();
			
			if ( surfaceNormal != Vector3.zero ) {
				if ( bumpCount > 3 ) {
					m_trans.Rotate( 0, 180, 0 );
					switch_stance();
					mySpeed = CONST.SPEED_AFTER_BUMP*2;
				} else {
					// A head-on hit reflects the forward almost onto the normal (dot above 0.9),
					// so the skater rides away backwards and the stance is switched.
					m_trans.forward = Vector3.Reflect( m_trans.forward, surfaceNormal );
					if ( Vector3.Dot( m_trans.forward, surfaceNormal ) > 0.9f )
						switch_stance();
                }
			}else{
                float isClockwise = Vector3.Dot( m_trans.right, Vector3.up );
                float angle = Vector3.Angle( bf_trans.forward, Vector3.up );
                // Without a normal: when the front box points well upward or isClockwise is below
                // 0.2, the board turns 180°; otherwise it turns 30° beyond the pitch angle toward
                // the downhill side, with the up-vector offset applied about x.
                if (angle < 60 || isClockwise < 0.2f) {
                    m_trans.Rotate( 0, 180, 0 );
                } else {
                    float upVectorOffset = Vector3.Angle( m_trans.up, Vector3.up );
                    if (isClockwise > 0) {
                        m_trans.Rotate( upVectorOffset, -angle - 30f, 0 );
                    } else {
                        m_trans.Rotate( upVectorOffset, +angle + 30f, 0 );
                    }
                }
            }
            vRot = m_trans.eulerAngles.y;
            if (doRevert) {
                isRevert = true;
                m_trans.Rotate(0, -8, 0);
                mySpeed = CONST.SPEED_AFTER_BUMP;
            } else {
                // Bump series: the first bump stamps m_bumpStarted; reaching
                // CONST.BUMP_RESET_COUNT bumps resets the count and, if that happened within
                // CONST.BUMP_TIME_FRAME of the first bump, stops the skater and bails.
                if (bumpCount == 0) {
                    bumpCount = 1;
					m_bumpStarted = Time.time;
				} else {
                    float now = Time.time;
					float diff = now - m_bumpStarted;

					bumpCount = Mathf.Min( bumpCount + 1, CONST.BUMP_RESET_COUNT );
					if ( bumpCount >= CONST.BUMP_RESET_COUNT ) {
                        bumpCount = 0;
						if ( diff < CONST.BUMP_TIME_FRAME ) {
                            mySpeed = 0;
                            push_land("bail");
                        }
                    }
                }
				// After a bump, pushing cannot add speed until bumpFactor recovers; the skater is
				// also turned a further 8° and given the fixed post-bump speed.
				bumpFactor = 0;
                m_trans.Rotate(0, -8, 0);
                mySpeed = CONST.SPEED_AFTER_BUMP;
            }
            // Switches the camera to follow type 1 and restarts its timer.
            m_camSkate.FollowType = 1;
            m_camSkate.Timer = 0;
        } else {        
            mySpeed = 0;
        }
    }

    /// <summary>
    /// Mirrors the render, shadow and movement proxies by flipping their x scale between 1 and −1,
    /// swaps the A/B textures, and sets the score's stance label. A regular profile reads as
    /// Regular when unswitched and Switch when switched; a goofy profile reads as Goofy when
    /// switched and Switch when unswitched. restart puts goofy profiles into the switched state, so
    /// that state is their own stance.
    /// </summary>
    private void switch_stance() {
        if (isSwitched) {
            r_trans.localScale = new Vector3(1, r_trans.localScale.y, r_trans.localScale.z);
            g_trans.localScale = new Vector3(1, g_trans.localScale.y, g_trans.localScale.z);
            m_trans.localScale = new Vector3(1, m_trans.localScale.y, m_trans.localScale.z);
            isSwitched = false;
			
			sk_mat.mainTexture = outfitA;
			board_mat.mainTexture = boardA;
			shoe_mat.mainTexture = shoeA;
			
            if ( currentProfile.CurrentStanceState == StanceType.Regular ) {
                score_script.setStance(eStance.Regular);
            } else {
                score_script.setStance(eStance.Switch);
            }
        } else {
            r_trans.localScale = new Vector3(-1, r_trans.localScale.y, r_trans.localScale.z);
            g_trans.localScale = new Vector3(-1, g_trans.localScale.y, g_trans.localScale.z);
            m_trans.localScale = new Vector3(-1, m_trans.localScale.y, m_trans.localScale.z);
            isSwitched = true;
            
            sk_mat.mainTexture = outfitB;
			board_mat.mainTexture = boardB;
    		shoe_mat.mainTexture = shoeB;
			
			if ( currentProfile.CurrentStanceState == StanceType.Goofy ) {
                score_script.setStance(eStance.Goofy);
            } else {
                score_script.setStance(eStance.Switch);
            }
        }
		
		// Multiplayer message type 1: "1|<level time>:" followed by 1 when switched and 0
		// otherwise.
		if(CONST.GAME_MODE == GameMode.MultiPlayer){
			string gameObject = string.Empty;
			gameObject = 1 + "|" + Time.timeSinceLevelLoad + ":";
			gameObject += (isSwitched ? 1 : 0);
			MultiplayerController.INSTANCE.SendPlayerUpdate( gameObject );
		}
    }
    
    
    /// <summary>
    /// Movement on ordinary ground and in ordinary air. It probes the terrain ahead and decides
    /// takeoff or landing from the distance test. In the air it integrates the vertical motion; on
    /// the ground it applies deceleration, slope speed, wall and roll turning, steering and
    /// boredom. Finally it moves the proxy forward by mySpeed, and the render proxy takes the
    /// movement proxy's position at the end.
    /// </summary>
    private void move_skater_normal() {
        // Taken before anything moves, so the render proxy eases 18 × deltaTime of the way toward
        // last frame's movement rotation.
        Quaternion slerpRot = Quaternion.Slerp(r_trans.rotation, m_trans.rotation, 18f * Time.deltaTime);
        
        check_terrainHeight();
        
        if (isGrind == false) {
            if (isPlant == false) {
                resolve_pos();
                float distance1 = Vector3.Distance(t_trans.position, m_trans.position);
                float distance2 = Vector3.Distance(t_trans.position, g_trans.position);
				
				// Takeoff test: diff is how much farther the ground marker is from the terrain
				// mapper than the movement proxy is. Above GroundDistanceForAir, or its balance
				// variant while balancing, the skater leaves the ground and the rest of the frame
				// is skipped.
				float diff = distance2 - distance1;
				
                float groundDistance = isBalance ? SkateboardGameplayDatabase.Instance.GroundDistanceForAirWhileBalance : SkateboardGameplayDatabase.Instance.GroundDistanceForAir;
                if (diff > groundDistance) {
                    if (inAir == false) {
						// Leaving the ground with jump held zeroes the pop without the setter,
						// unless the skater is launching off a switch.
						if ( jumpHold == true ) {
							if ( m_isGoingOutOfSwitch == false ) {
								_pop = 0f;
							}
						}
						check_animation();
						return;
                    }
                } else {
                    if (lastSurface == eSurfaceType.normal) {
						m_isGoingOutOfSwitch = false;
                        check_landing(diff);
                    }
                }
            }
        }
        
        if (inAir == true) {
            if (mySpeed > 0) {
                mySpeed = Mathf.Max(mySpeed - 0.36f * Time.deltaTime, 0.01f);
            }
            // Airborne vertical motion per 60 fps frame is pop × popSpeed + mySpeed/5 upward minus
            // fall, where fall tracks pop and never drops below 1.5. Example at 60 fps with pop 6
            // and speed 1: pop becomes 5.91, fall 5.78 and vertical 6.11, a net rise of 0.33; once
            // pop is 0 the net is 0.2 − 1.5 = −1.3 units per frame.
            pop=Mathf.Max(pop-5.4f*Time.deltaTime,0f);
            float fall = Mathf.Max(pop-7.8f*Time.deltaTime,1.5f);
            float vertical = 0;
            if (isSwitchJump) {
                vertical = pop+mySpeed/5f;
            } else {
                vertical = pop*popSpeed+mySpeed/5f;
            }

			float timeInAir = GetTimeInAir();
			// After MinTimeInAirBeforeGravityMultiplicator with no pop left, fall grows linearly
			// with the extra airtime, from 1× up to MaxFallingSpeed×.
			if (	pop == 0 
					&& timeInAir > SkateboardGameplayDatabase.Instance.MinTimeInAirBeforeGravityMultiplicator ) {
				float gravityMultiplicator = timeInAir - SkateboardGameplayDatabase.Instance.MinTimeInAirBeforeGravityMultiplicator;
				fall *= Mathf.Clamp( gravityMultiplicator * SkateboardGameplayDatabase.Instance.FallingGravityMultiplicator + 1, 1, SkateboardGameplayDatabase.Instance.MaxFallingSpeed );
			}

			float cancel = vertical-fall;
            // dirty fix to adjust ride downward from ramps when there is though trajectory on bail
            Vector3 tAxis = m_trans.localEulerAngles;
            if (tAxis.x > 180) {
                m_trans.localEulerAngles = new Vector3(Mathf.Min(m_trans.localEulerAngles.x+180*Time.deltaTime,359), m_trans.localEulerAngles.y,m_trans.localEulerAngles.z);
            }

            // A bailing skater is not moved vertically here; the bail branch at the end of the
            // method moves it instead.
            if (myStat != "bail") {
                m_trans.Translate(0, cancel * 60 * Time.deltaTime, 0, Space.World);

            }
            // Manual spins set the render rotation themselves, so easing is skipped while
            // spinning.
            if (isSpin == false) {
                r_trans.rotation = slerpRot;
            }
        } else {
            if (isGrind == false) {
                if (mySpeed > 0) {
                    isMoving = true;
                    if (myStat != "push") {
                        float deceleration;
							// Rolling friction per 60 fps frame depends on the state; pushing has
							// none.
							switch ( myStat ) {
							case "bail":
								deceleration = SkateboardGameplayDatabase.Instance.DecelerationRatioBail;
								break;
							case "brake":
								deceleration = SkateboardGameplayDatabase.Instance.DecelerationRatioBraking;
								break;
							default:
								deceleration = SkateboardGameplayDatabase.Instance.DecelerationRatioNormal;
								break;
                        }
                        mySpeed = Mathf.Max( mySpeed - deceleration * 60 * Time.deltaTime, 0 );
                    }
                } else {
                    isMoving = false;
                }

				// The clamp to the profile speed comes before the downhill gain below, so one
				// frame's movement can exceed userProfileSpeed by that gain.
				speedBurst = Mathf.Lerp( speedBurst, 0, Time.deltaTime * 20 );
				mySpeed = Mathf.Clamp( mySpeed, 0, userProfileSpeed );
				
                // angle is the front box's direction measured from world up: 90 when level and
                // larger when tilted down; diff is the downward pitch in degrees.
                float angle = Vector3.Angle(bf_trans.forward, Vector3.up);
				float angle2 = Vector3.Angle(m_trans.up, Vector3.up);
                float diff = angle-90;
                float calcSpeed = 0;

                if (angle > SkateboardGameplayDatabase.Instance.TiltDownAngle) {
                    m_tiltDir = eTiltType.down;
                    isReadyToEnd = false;
					isRevert = false;
					
                    if (isGrind == false && isBalance == false) {
                        if (myStat == "idle" && angle >= SkateboardGameplayDatabase.Instance.LeanForwardAngle) {
                            sCommand = "lean_forward";
                            push_command();
                        }
                    }
                }
                else if (angle < SkateboardGameplayDatabase.Instance.TiltUpAngle) {
                    m_tiltDir = eTiltType.up;
                    isReadyToEnd = false;
                    mySpeed = Mathf.Max(mySpeed - 0.3f * Time.deltaTime, 0);
                    if (isGrind == false && isBalance == false) {
                        if (myStat == "idle" & angle <= SkateboardGameplayDatabase.Instance.LeanBackAngle) {
                            sCommand = "lean_back";
                            push_command();
                        }
                    }
                } else {
                    m_tiltDir = eTiltType.levelled;
                    isReadyToEnd = false;
                    
                    // The round can end only when the skater stands within 10° of upright on level
                    // ground.
                    if (angle2 < 10) {
                        isReadyToEnd = true;
                    }
                    isRevert = false;
                    
                    switch (navMode) {
                        case "cancelled_inclined":
                            navMode = "normal";
                            break;
                        case "cancelled_revert":
                            navMode = "normal";
                            break;
                    }
                    
                    if (isGrind == false && isBalance == false) {
                        if (myStat == "lean_forward" || myStat == "lean_back" || (inAir == false && nextAnim == "air_idle2")) {
                            animOverride = 0;
                            nextAnim = string.Empty;
                            sCommand = "idle";
                            push_command();
                        }
                    }
                }
                
                // Yaw corrections: on walls the skater turns 300° per second away, as set by the
                // shadow's roll; elsewhere a roll between 40° and 320° turns it 180° per second.
                // Uphill on a ramp they apply only while the pitch angle exceeds 50.
                bool doSteeringVert = false;
                switch (m_tiltDir) {
                    case eTiltType.up:
						if ( colName.IndexOf( "ramp" ) > -1 ) {
							if ( angle > 50 ) {
								doSteeringVert = true;
							}
						}
						else {
							doSteeringVert = true;
						}
                        break;
                    default:
                        doSteeringVert = true;
                        break;
                }
                
                if (doSteeringVert) {
                    if (colName.IndexOf("wall") > -1) {
                        if (g_trans.eulerAngles.z >= 0f & g_trans.eulerAngles.z <= 359f) {
                            navMode = "cancelled_inclined";
                            if (g_trans.eulerAngles.z >= 180f) {
                                m_trans.Rotate(0, 300 * Time.deltaTime, 0);
                            } else {
                                m_trans.Rotate(0, -300 * Time.deltaTime, 0);
                            }
                        }
                    } else {
                        if (g_trans.eulerAngles.z >= 40f & g_trans.eulerAngles.z <= 320f) {
                            if (g_trans.eulerAngles.z >= 180f) {
                                m_trans.Rotate(0, 180 * Time.deltaTime, 0);
                            } else {
                                m_trans.Rotate(0, -180 * Time.deltaTime, 0);
                            }
                        }
                    }
                }
                
                // Downhill gain is 0.0025 per degree of downward pitch, capped at 0.04 per 60 fps
                // frame, so 16° or more gives the maximum. During roundend the gain stops on
                // near-level ground, so the skater coasts to a halt.
                switch (gMode) {
                    case eGameMode.game:
                        calcSpeed = Mathf.Min(diff * 0.0025f, 0.04f);
                        break;
                    case eGameMode.roundend:
                        if (angle < 89 | angle > 91 || angle2 > 5) {
                            calcSpeed = Mathf.Min(diff * 0.0025f, 0.04f);
                        } else {
                            calcSpeed = 0f;
                        }
                        break;
                }
                
                if (myStat != "brake") {
                    switch (m_tiltDir) {
                        case eTiltType.up:
							// Rolling uphill to a stop triggers an automatic revert.
							if ( mySpeed <= 0 && isRevert == false ) {
                                navMode = "cancelled_revert";
                                rotate_180( true, Vector3.zero );
                            }
                            break;
                        case eTiltType.down:
                            mySpeed = Mathf.Min(mySpeed + calcSpeed * 60 * Time.deltaTime + speedBurst, SkateboardGameplayDatabase.Instance.GlobalMaxSpeed * CONST.BURST_MULTI_FACTOR);
                            break;
                    }
                }
                
				// On the ground the movement proxy snaps to the ground marker, unless landing is
				// blocked on a steep face or a plant is active.
				if (isOkToLand && isPlant == false) {
					m_trans.position = g_trans.position;
                }

				// Steering: the target is vRot about the ground normal. The movement proxy slerps
				// toward it by pressureX × 60 × deltaTime; in normal steering mode that result is
				// applied with a weight of mySpeed / userProfileSpeed clamped to the rotation
				// smoothing range, so faster skating responds faster. Finally the up vector is
				// matched to the ground normal.
				rot_follow.rotation = Quaternion.AngleAxis( vRot, g_trans.up );
				Quaternion newRot = Quaternion.Slerp( m_trans.rotation, rot_follow.rotation, pressureX * 60f * Time.deltaTime );
                
				if (isRevert == false && isPlant == false) {
					if ( navMode == "normal" ) {
						m_trans.rotation = Quaternion.Slerp( m_trans.rotation, newRot, Mathf.Clamp( mySpeed / userProfileSpeed, CONST.MIN_ROT_SMOOTHING, CONST.MAX_ROT_SMOOTHING ) );
					}
					
					Quaternion slerpUp = Quaternion.FromToRotation( m_trans.up, g_trans.up );
					m_trans.rotation = slerpUp * m_trans.rotation;
				}
				
                r_trans.rotation = slerpRot;
                
                // After 10 seconds idle at zero speed a random bored animation plays:
                // Random.Range(1, 4) yields 1, 2 or 3, mapped to A, B and C.
                if (myStat == "idle" & mySpeed <= 0) {
					float now = Time.time;
                    float diffIdle = now - elapsedTime;
                    if (diffIdle > 10) {
                        animOverride = 0;
                        int randHold = UnityEngine.Random.Range(1, 4);
                        switch (randHold) {
                            case 1:
                                sCommand = "boredA";
                                break;
                            case 3:
                                sCommand = "boredC";
                                break;
                            default:
                                sCommand = "boredB";
                                break;
                        }
                        push_command();
                    }
                }
            }
        }
        
        // Forward motion is mySpeed × 60 × deltaTime along local z, so speed 1 is one unit per
        // frame at 60 fps. During a bail the proxy instead eases toward the ground marker and
        // tilts its up onto the last ground normal.
        if (isGrind == false && isPlant == false) {
			if(myStat != "bail")
				m_trans.Translate( 0, 0, mySpeed * 60 * Time.deltaTime, Space.Self );
			else{
				m_trans.position = Vector3.Lerp(r_trans.position, g_trans.position, Time.deltaTime * 5);
				Quaternion slerpUp = Quaternion.FromToRotation(m_trans.up, lastGroundNormal);
				m_trans.rotation = slerpUp * m_trans.rotation;
			}
        }
        r_trans.position = m_trans.position;
    }
        
    /// <summary>
    /// Movement on a vert or switch surface. While aligned to a switch the skater is airborne:
    /// climbing loses 1.8 speed per second down to 0.1 and turns into the descent at 0.2 or below,
    /// and descending copies the switch pointer's rotation and gains 0.9 per second up to 2.
    /// Example: entering at 1.35 reaches 0.2 after about 0.64 s. Each frame the position resets to
    /// the ground marker and then moves forward by mySpeed.
    /// </summary>
    private void move_skater_vert() {
        if ( isGrind == false ) {
            check_terrainHeight();
            if ( isAlignedToSwitch == true ) {
                inAir = true;
                switch( m_switchJumpDir ) {
                    case eSwitchJumpDir.up:
						mySpeed = Mathf.Max( mySpeed - 1.8f * Time.deltaTime, 0.1f );
						if ( mySpeed <= 0.2f ) {
                            m_switchJumpDir = eSwitchJumpDir.down;
                        }
                        break;
                    case eSwitchJumpDir.down:
                        m_trans.rotation = switch_ptr.rotation;
						mySpeed = Mathf.Min( mySpeed + 0.9f * Time.deltaTime, 2f );
						break;
                }
				m_trans.position = g_trans.position;
				m_trans.Translate( 0, 0, mySpeed * 60 * Time.deltaTime, Space.Self );
            }
            if (myStat != "bail") {
                r_trans.position = m_trans.position;
            }
        }
    }
    /// <summary>
    /// Recovery for the reset surface class: it sets speed 0.5, moves half a unit toward x = 0,
    /// sets the height to bumpY + 1, levels all four proxies while keeping the movement yaw, and
    /// returns to the normal surface class. bumpY is never reassigned in this class, so the height
    /// is 1.
    /// </summary>
    private void move_skater_reset() {
        Debug.Log ("RESET!!");
        mySpeed = 0.5f;
        
        float posX = m_trans.position.x;
        if (posX >= 0f) {
            m_trans.position = new Vector3(posX -0.5f, m_trans.position.y, m_trans.position.z);
        } else {
            m_trans.position = new Vector3(posX +0.5f, m_trans.position.y, m_trans.position.z);
        }
        
        m_trans.position = new Vector3(m_trans.position.x, bumpY+1, m_trans.position.z);
        
        sr2_trans.position = m_trans.position;
        g_trans.position = m_trans.position;
        r_trans.position = m_trans.position;
        
        float mTransEulerY = m_trans.eulerAngles.y;
        sr2_trans.eulerAngles = new Vector3(0, mTransEulerY, 0);
        g_trans.eulerAngles = new Vector3(0, mTransEulerY, 0);
        m_trans.eulerAngles = new Vector3(0, mTransEulerY, 0);
        r_trans.eulerAngles = new Vector3(0, mTransEulerY, 0);
        
        surfaceType = eSurfaceType.normal;
    }
    
    /// <summary>
    /// Per-frame movement entry point called from Update. map_terrain runs first because it sets
    /// surfaceType and the ground marker the movers use. While grinding, the rail handler moves the
    /// skater and the render proxy copies the movement rotation. Going fast enough clears the bump
    /// series.
    /// </summary>
    public void move_skater() {
        oldSurfaceType = surfaceType;

        map_terrain();
        
        if (isGrind == true) {
            rail_script.follow_nodes();
            r_trans.rotation = m_trans.rotation;
        } 
        
        switch (surfaceType) {
            case eSurfaceType.normal:
                move_skater_normal();
                break;
            case eSurfaceType.vert:
                move_skater_vert();
                break;
            case eSurfaceType.switch_t:
                move_skater_vert();
                break;
            case eSurfaceType.reset:
                move_skater_reset();
                break;
        }
        
        if (mySpeed > CONST.BUMP_RESET_SPEED) {
            bumpCount = 0;
        }
    }
    
	private void UnlockMoving() {
		isMoveingLock = false;
	}

    /// <summary>
    /// Leaves switch mode without a stance change: it clears the switch flags, returns to the
    /// normal surface class, resets the UI input values, grants the speed burst and locks movement
    /// input for CONST.VERT_INPUT_LOCK seconds.
    /// </summary>
    private void clear_switch() {
        m_switchJumpDir = eSwitchJumpDir.none;
        isAlignedToSwitch = false;
        isSwitchJump = false;
        isOkToCast = true;

        surfaceType = eSurfaceType.normal;

		lastSwitchTime = Time.time;

		ui_script.reset_values();

		isMoveingLock = true;
		speedBurst = userProfileSpeed + userProfileSpeed * CONST.BURST_SPEED_PER / 100;
		CancelInvoke("UnlockMoving" );
		Invoke( "UnlockMoving", CONST.VERT_INPUT_LOCK );
    }

	/// <summary>
	/// Transition kinds for switch_transition; map_terrain and check_surface request _0, _1,
	/// GoingOutOfSwitch and DoPlant.
	/// </summary>
	public enum eSwitchTransitionMode {
		_0,
		_1,
		GoingOutOfSwitch,
		DoPlant,
		_4
	}
	
	/// <summary>
	/// Last clip cross-faded by blend_animations; the push and plant checks read it as the current
	/// clip.
	/// </summary>
	string prevAnim = string.Empty;
    /// <summary>
    /// Performs one switch transition. _0 ends a ride as clear_switch does, and also switches
    /// stance when spinCount is even and the skater is not grinding. _1 starts a ride: the skater
    /// goes airborne, matches the ground rotation and climbs, and casting is disabled.
    /// GoingOutOfSwitch launches off the top with pop 2.5, speed capped at 1.5 and the switch
    /// colliders disabled. DoPlant snaps the skater to the ground below and plays the armed plant
    /// facing back. _4 disables the switch colliders and puts sr2_trans on the ground below the
    /// terrain mapper.
    /// </summary>
    public void switch_transition( eSwitchTransitionMode whatMode ) {
		Debug.Log ("switch_transition -> "+whatMode);
        
        RaycastHit h_hit = new RaycastHit();
        Vector3 trec_hit = Vector3.zero;
        
		switch (whatMode) {
			case eSwitchTransitionMode._0:
				m_switchJumpDir = eSwitchJumpDir.none;
				isAlignedToSwitch = false;
				isSwitchJump = false;
				isOkToCast = true;

				surfaceType = eSurfaceType.normal;

				lastSwitchTime = Time.time;

				ui_script.reset_values();
				isMoveingLock = true;

                if (spinCount % 2 == 0 && isGrind == false) {
					switch_stance ();
				}
                
                speedBurst = userProfileSpeed + userProfileSpeed * CONST.BURST_SPEED_PER / 100;
				CancelInvoke("UnlockMoving" );
				Invoke( "UnlockMoving", CONST.VERT_INPUT_LOCK );

				break;
			case eSwitchTransitionMode._1:
				check_animation ();
				m_trans.rotation = g_trans.rotation;

				// Speeds of 1.25 or more become 1.35; slower entries keep their speed.
				if ( mySpeed >= 1.25f ) {
					mySpeed = 1.35f;
				}

				m_switchJumpDir = eSwitchJumpDir.up;
				isSwitchJump = true;
				isOkToCast = false;

				cVec = Vector3.up;

				surfaceType = eSurfaceType.switch_t;
				break;
			case eSwitchTransitionMode.GoingOutOfSwitch:
				m_isGoingOutOfSwitch = true;
				vertRoot.SetActive( false );
				switchVec = m_trans.position;

				sr2_trans.position = new Vector3( 0, 0, 0 );
				m_switchJumpDir = eSwitchJumpDir.none;
				pop = 2.5f;

				if( mySpeed >= 1.5f ) {
					mySpeed = 1.5f;
				}
				
				isAlignedToSwitch = false;
				isSwitchJump = false;
				isOkToCast = true;
				
				toggle_shadow( false );
				break;
			case eSwitchTransitionMode.DoPlant:

				vertRoot.SetActive( false );
				switchVec = m_trans.position;

				Debug.DrawRay( m_trans.position, Vector3.down * 100, Color.blue );
				// When nothing is hit within 100 units, trec_hit stays at the origin and the
				// proxies drop to height 0.
				if( Physics.Raycast( m_trans.position, Vector3.down, out h_hit, 100, SkateboardGameplayDatabase.Instance.CollisionLayerMask ) ) {
					trec_hit = h_hit.point;
				}

				sr2_trans.position = new Vector3(sr2_trans.position.x, trec_hit.y,sr2_trans.position.z);
				g_trans.position = new Vector3(g_trans.position.x, trec_hit.y,g_trans.position.z);
				m_trans.position = new Vector3(m_trans.position.x, trec_hit.y,m_trans.position.z);
				// Adding -1 to r_trans is a hack to hide skater's feet
				r_trans.position = new Vector3(r_trans.position.x, trec_hit.y - 1,r_trans.position.z);
				isPlant = true;
				sCommand = plantTrick;
				push_command();
				// Flattens the rotation to pure yaw and faces back the way the skater came.
				m_trans.rotation = Quaternion.Euler(0, m_trans.eulerAngles.y, 0);
				m_trans.Rotate(0,180,0);
				mySpeed = 0;
				break;
			case eSwitchTransitionMode._4:

				vertRoot.SetActive( false );
				switchVec = m_trans.position;

				sr2_trans.position = m_trans.position;
				Debug.DrawRay( t_trans.position, Vector3.down * 100, Color.yellow );
				if( Physics.Raycast( t_trans.position, Vector3.down, out h_hit, 100, SkateboardGameplayDatabase.Instance.CollisionLayerMask ) ) {
					trec_hit = h_hit.point;
				}
				
				sr2_trans.position = trec_hit;
				
				isSwitchJump = false;
				isOkToCast = true;
				break;
		}
	}

	float grabStartAt;
	bool hasGrabStarted = false;

    /// <summary>
    /// Invoked after a grab's end animation; if the grab lasted longer than the record, its
    /// duration is stored rounded to whole seconds. The comparison uses the unrounded time against
    /// the stored integer, so with 2 stored, a 2.4 s grab passes and stores 2 again, while a 2.6 s
    /// grab stores 3.
    /// </summary>
    private void calculate_grab_time() {
        if (hasGrabStarted) {
            hasGrabStarted = false;
            var grabTime = Time.time - grabStartAt;
            Debug.Log ("Grab End time-> " + Time.time);
            if (grabTime > SkatingScore.LONGEST_GRAB) {
                SkatingScore.LONGEST_GRAB = Mathf.RoundToInt(grabTime);
                Debug.Log ("Grab Time-> " + SkatingScore.LONGEST_GRAB.ToString());
            }
        }
    }

    /// <summary>
    /// The animation state machine. Requests are ignored while the current state is not
    /// interruptible, whatever their level; push_land makes the state interruptible first, so
    /// landings and bails get through. An accepted request (level above animOverride) cancels any
    /// late pop and pending releaseLock, records its level and resets the failsafe timer, then sets
    /// myStat, nextAnim and related flags. Timed states schedule releaseLock for their clip length;
    /// grabs, grinds, manuals and plants have no timer and end through input or landing.
    /// </summary>
    private void play_animation(string anim, int animLevel) {
        
        if (isOkToInterrupt == true) {
            // Every non-brake request that passes the interrupt check clears the grind body
            // offset, even one the level check below then rejects.
            if (anim != "brake") {
                skater_mesh.localPosition = Vector3.zero;
            }
            blendFactor = 0.2f;
            if (animLevel > animOverride) {
				CancelInvoke( "latePop" );
				if (isPlaying == true) {
                    CancelInvoke("releaseLock");
                    isPlaying = false;
                }
                
                animOverride = animLevel; 
				m_timeSinceLastAnimation = 0;
                switch (anim) {
                    case "idle":
		                m_trickType = eTrickType.none;
                        myStat = "idle";
                        nextAnim = "idle";
                        isOkToInterrupt = true;
                        // Idle always sits at level 1, whatever level requested it.
                        animOverride = 1;
                        elapsedTime = Time.time;
                        animClass = "land";
                        break;
                    case "idle_air":
						m_trickType = eTrickType.none;
                        myStat = "idleair";
                        nextAnim = "air_idle2";
                        isOkToInterrupt = true;
                        animOverride = 1;
                        // Leaving a ground state scores the base value of the airborne state.
                        if (animClass == "land") {
                            score_script.compute_base_score(myStat);
                        }
                        animClass = "air";
                        break;
                    case "boredA":
						m_trickType = eTrickType.none;
                        myStat = "boredA";
                        nextAnim = "boredA";
                        isOkToInterrupt = true;
                        isPlaying = true;
                        Invoke("releaseLock", skater_animation[nextAnim].length);
                        // Bored clips drop to level 0, so any request interrupts them.
                        animOverride = 0;
                        elapsedTime = Time.time;
                        animClass = "land";
                        break;
                    case "boredB":
						m_trickType = eTrickType.none;
                        myStat = "boredB";
                        nextAnim = "boredB";
                        isOkToInterrupt = true;
                        isPlaying = true;
                        Invoke("releaseLock",skater_animation[nextAnim].length);
                        animOverride = 0;
                        elapsedTime = Time.time;
                        animClass = "land";
                        break;
                    case "boredC":
						m_trickType = eTrickType.none;
                        myStat = "boredC";
                        nextAnim = "boredC";
                        isOkToInterrupt = true;
                        isPlaying = true;
                        Invoke("releaseLock",skater_animation[nextAnim].length);
                        animOverride = 0;
                        elapsedTime = Time.time;
                        animClass = "land";
                        break;
					case "roundend":
						m_trickType = eTrickType.none;
						if ( mySpeed > 0 ) {
							mySpeed = 0.2f;
						}
						myStat = "roundend";
                        nextAnim = "game_end";
                        isOkToInterrupt = false;
                        isPlaying = true;
                        Invoke("releaseLock",skater_animation[nextAnim].length);
                        animClass = "land";
                        Debug.Log ("roundend");
                        break;
                    case "push":
						m_trickType = eTrickType.none;
                        nextAnim = "push_cycle";
                        myStat = "push";
                        isOkToInterrupt = true;
                        isPlaying = true;
                        Invoke("releaseLock",skater_animation[nextAnim].length);
                        sound_script.play_audio(SkatingSoundHandler.eSkatingSound.PUSH_FX);
                        animClass = "land";
                        break;
                    case "lean_forward":
						m_trickType = eTrickType.none;
                        if (myStat != "lean_forward") {
                            myStat = "lean_forward";
                            nextAnim = "lean_forward";
                            isOkToInterrupt = true;
                        }
                        animClass = "land";
                        break;
                    case "lean_back":
						m_trickType = eTrickType.none;
                        myStat = "lean_back";
                        nextAnim = "crouch";
                        isOkToInterrupt = true;
                        animClass = "land";
                        break;
                    case "lean_left":
						m_trickType = eTrickType.none;
                        myStat = "lean_left";
                        // Lean clips depend on stance and speed: the switched stance swaps left
                        // and right, and at zero speed a kick-turn start plays instead.
                        if (isSwitched == false) {
                            if (mySpeed > 0) {
                                nextAnim = "lean_left";
                            } else {
                                nextAnim = "kickturn_left_start";
                            }
                        } else {
                            if (mySpeed > 0) {
                                nextAnim = "lean_right";
                            } else {
                                nextAnim = "kickturn_right_start";
                            }                   
                        }
                        isOkToInterrupt = true;
                        animClass = "land";
                        break;
                    case "lean_right":
						m_trickType = eTrickType.none;
                        myStat = "lean_right";
                        if (isSwitched == false) {
                            if (mySpeed > 0) {
                                nextAnim = "lean_right";
                            } else {
                                nextAnim = "kickturn_right_start";
                            }
                        } else {
                            if (mySpeed > 0) {
                                nextAnim = "lean_left";
                            } else {
                                nextAnim = "kickturn_left_start";
                            }                   
                        }
                        isOkToInterrupt = true;
                        animClass = "land";
                        break;
                    case "brake":
						m_trickType = eTrickType.none;
                        if (mySpeed > 0) {
                            myStat = "brake";
                            nextAnim = "brake";
                            isOkToInterrupt = false;
                            isPlaying = true;
                            Invoke("releaseLock",skater_animation[nextAnim].length);
                            Debug.Log (mySpeed);
                            // The brake sound needs speed above CONST.MIN_SPEDD_BREAK_FX and plays
                            // once per hold of down.
                            if (mySpeed > CONST.MIN_SPEDD_BREAK_FX) {
                                if (firstBrake == false){
                                    firstBrake = true;
                                    sound_script.play_audio(SkatingSoundHandler.eSkatingSound.BRAKE_FX);
                                }
                            }
                        }
                        animClass = "land";
                        break;
                    case "crouch":
                        myStat = "crouch";
                        nextAnim = "crouch";
                        isOkToInterrupt = true;
                        animClass = "land";
						m_trickType = eTrickType.none;
                        break;
                    case "bounce":
                        myStat="bounce";
                        nextAnim = "bouncewall";
                        isOkToInterrupt = false;
                        Invoke("releaseLock",skater_animation[nextAnim].length);
                        animClass = "land";
						m_trickType = eTrickType.none;
                        break;
                    case "trick4D":
						m_trickType = eTrickType.trick;
                        myStat = "trick4D";
						// Nudges the proxy up, except when climbing a ramp.
						if(IsGoingUpRamp() == false) {
							m_trans.Translate( 0, 72f * Time.deltaTime, 0, Space.World );
						}
						nextAnim = "nollie";
                        isOkToInterrupt = false;
                        isPlaying = true;
                        Invoke("releaseLock",skater_animation[nextAnim].length);
                        sound_script.play_audio(SkatingSoundHandler.eSkatingSound.OLLIE_FX);
                        animClass = "both";
                        score_script.compute_base_score(myStat);
                        break;
                    case "trick4U":
						m_trickType = eTrickType.trick;
                        myStat = "trick4U";
                        pop = 5;
						if(IsGoingUpRamp() == false) {
							m_trans.Translate(0,120f*Time.deltaTime,0, Space.World);
						}
						nextAnim = "ollie_up";
                        isOkToInterrupt = true;
                        sound_script.play_audio(SkatingSoundHandler.eSkatingSound.OLLIE_FX);
                        animClass = "both";
                        score_script.compute_base_score(myStat);
                        break;
                    case "trick4R":
						m_trickType = eTrickType.trick;
                        myStat = "trick4R";
                        nextAnim = "popshoveit_FS";
                        isOkToInterrupt = false;
                        isPlaying = true;
                        // Pop shove-its release 0.25 s before their clip ends, and releaseLock
                        // scores them again.
                        Invoke("releaseLock", skater_animation[nextAnim].length-0.25f);
                        animClass = "both";
                        score_script.compute_base_score(myStat);
						if ( mySpeed > 0.5f ) {
							pop = Mathf.Max( SkateboardGameplayDatabase.Instance.GlobalMaxOllie, userProfileOllie );
						}
						else {
							pop = 4.5f;
						}
						if( IsGoingUpRamp() == false ) {
							m_trans.Translate( 0f, 90f * Time.deltaTime, 0f, Space.World );

						}
						break;
                    case "trick4L":
						m_trickType = eTrickType.trick;
                        myStat = "trick4L";
                        nextAnim = "popshoveit_BS";
                        isOkToInterrupt = false;
                        isPlaying = true;
                        Invoke("releaseLock", skater_animation[nextAnim].length-0.25f);
                        animClass = "both";
                        score_script.compute_base_score(myStat);
						if ( mySpeed > 0.5f ) {
							pop = Mathf.Max( SkateboardGameplayDatabase.Instance.GlobalMaxOllie, userProfileOllie );
						}
						else {
							pop = 4.5f;
						}
						if( IsGoingUpRamp() == false ) {

							m_trans.Translate( 0f, 90f * Time.deltaTime, 0f, Space.World );
						}
						break;

					case "ollie":
						m_trickType = eTrickType.trick;
						if(IsGoingUpRamp() == false) {
							m_trans.Translate( 0, 72f * Time.deltaTime, 0, Space.World );
						}
						myStat = "ollie";
                        nextAnim = "ollie_up";
                        isOkToInterrupt = true;
                        isPlaying = true;
                        Invoke("releaseLock",skater_animation[nextAnim].length);
                        sound_script.play_audio(SkatingSoundHandler.eSkatingSound.OLLIE_FX);
                        animClass = "both";
                        score_script.compute_base_score(myStat);
                        break;
                    case "land":
						m_trickType = eTrickType.none;
                        myStat = "land";
                        nextAnim = "land";
                        isOkToInterrupt = false;
                        isPlaying = true;
                        Invoke("releaseLock", skater_animation[nextAnim].length*.5f);
                        animClass = "land";
                        break;
                    case "revert":
						m_trickType = eTrickType.none;
                        myStat = "revert";
                        nextAnim = "push_reverse_end";
                        isOkToInterrupt = false;
                        isPlaying = true;
                        Invoke("releaseLock",skater_animation[nextAnim].length);
                        animClass = "land";
                        break;
                    case "bail":
						
						float regBailTime = (1.25f);
						float punchBailTime = (1.3f);
						float punchBailFade = 0;
						
						m_trickType = eTrickType.none;
                        if (myStat != "bail") {
                            myStat = "bail";
							// Punch bail chance: only with a combo above 10000, with a chance in
							// percent of combo/1000, capped at 50. Example: a 25000 combo gives
							// 25% and 50000 or more gives 50%. A punch bail plays bailC at speed 1
							// and releases after 1.5 s; a regular bail plays bailA or bailB,
							// releases after 1.3 s and schedules the blood effect at 40% of the
							// clip.
							if ( score_script.CurrentComboTotal > 10000 && UnityEngine.Random.Range( 0, 100 ) < Mathf.Clamp( (int)( score_script.CurrentComboTotal / 1000f ), 0, 50 ) ) {
								CancelInvoke( "InvokeFadeOutBail" );

								ui_script.bailFadeInOut.SetFadeIn( punchBailFadeTime );
								nextAnim = "bailC";
								mySpeed = 1;
								bailCount = 0;

								regBailTime = 0.5f;
								punchBailFade = 1;
								punchBailTime = punchBailFade + regBailTime;
							}
							else {
								CancelInvoke( "InvokeFadeOutBail" );

								ui_script.bailFadeInOut.SetFadeIn( regularBailFadeTime );

								// Integer Random.Range excludes the upper bound, so this yields 1
								// or 2.
								int bailAnim = UnityEngine.Random.Range( 1, 3 );
								switch (bailAnim) {
									case 1:
										nextAnim = "bailA";
										break;
									case 2:
										nextAnim = "bailB";
										break;
								}
								if ( bloodEnabled ) {
									Invoke( "bloodEffect", skater_animation[nextAnim].length * 0.4f );
								}
							}
                            
                            isMoving = false;
                            isOkToInterrupt = false;
                            isPlaying = true;
							// releaseLock on a bail calls restart, so the bail ends after
							// punchBailTime seconds.
							CancelInvoke( "releaseLock" );
							Invoke( "releaseLock", punchBailTime );
							sound_script.play_audio(SkatingSoundHandler.eSkatingSound.BAIL_FX);
                            animClass = "land";
                            toggle_shadow(false);
                        }
                        // Every accepted bail request blocks input until restart sets the state
                        // back to PLAYING.
                        CONST.GAME_STATE = GameState.RESTARTING;
                        break;
                    case "offbalanceR":
						m_trickType = eTrickType.none;
                        myStat="offbalanceR";
                        nextAnim = "offbalance_right";
                        isOkToInterrupt = false;
                        isPlaying = true;
                        Invoke("releaseLock",skater_animation[nextAnim].length);
                        animClass = "land";
                        break;
                    case "offbalanceL":
						m_trickType = eTrickType.none;
                        myStat="offbalanceL";
                        nextAnim = "offbalance_left";
                        isOkToInterrupt = false;
                        isPlaying = true;
                        Invoke("releaseLock",skater_animation[nextAnim].length);
                        animClass = "land";
                        break;

                    // Manuals and plants cancel any pending release, so they last until input or
                    // landing ends them.
                    case "trickBU":
						m_trickType = eTrickType.manual;
                        myStat = "trickBU";
                        nextAnim = "balance_nose_manual";
                        isBalance = true;
                        animClass = "land";
                        score_script.compute_base_score(myStat);
                        CancelInvoke("releaseLock");
                        break;
                    case "trickBD":
						m_trickType = eTrickType.manual;
						myStat = "trickBD";
                        nextAnim = "balance_manual";
                        isBalance = true;
                        animClass = "land";
                        score_script.compute_base_score(myStat);
                        CancelInvoke("releaseLock");
                        break;
                    case "trickBL":
						m_trickType = eTrickType.plant;
						myStat = "trickBL";
                        nextAnim = "handplant_start";
                        // Plants stop the skater, lock interruption and hide the shadow until the
                        // plant's end animation brings it back.
                        mySpeed = 0;
                        isOkToInterrupt = false;
                        isBalance = true;
                        animClass = "land";
                        toggle_shadow(false);
                        score_script.compute_base_score(myStat);
                        CancelInvoke("releaseLock");
                        break;
                    case "trickBR":
						m_trickType = eTrickType.plant;
                        myStat = "trickBR";
                        nextAnim = "eggplant_start";
                        mySpeed = 0;
                        isOkToInterrupt = false;
                        isBalance = true;
                        animClass = "land";
                        toggle_shadow(false);
                        score_script.compute_base_score(myStat);
                        CancelInvoke("releaseLock");
                        break;

                    case "trickBU_end":
						m_trickType = eTrickType.none;
                        myStat = "trickBU_end";
                        nextAnim = "nose_manual_end";
                        isOkToInterrupt = false;
                        isPlaying = true;
                        Invoke("releaseLock",skater_animation[nextAnim].length);
                        // Also schedules calculate_manual_dist for the same moment as the release.
                        Invoke("calculate_manual_dist",skater_animation[nextAnim].length);
                        isBalance = false;
                        sound_script.play_audio(SkatingSoundHandler.eSkatingSound.LAND_FX);
                        animClass = "land";
                        break;
                    case "trickBD_end":
						m_trickType = eTrickType.none;
                        myStat = "trickBD_end";
                        nextAnim = "manual_end";
                        isOkToInterrupt = false;
                        isPlaying = true;
                        Invoke("releaseLock",skater_animation[nextAnim].length);
                        Invoke("calculate_manual_dist",skater_animation[nextAnim].length);
                        isBalance = false;
                        sound_script.play_audio(SkatingSoundHandler.eSkatingSound.LAND_FX);
                        animClass = "land";
                        break;
                    case "trickBL_end":
						m_trickType = eTrickType.none;
                        myStat = "trickBL_end";
                        nextAnim = "handplant_end";
                        isOkToInterrupt = false;
                        isPlaying = true;
                        Invoke("releaseLock",skater_animation[nextAnim].length);
                        isPlant = false;
                        isBalance = false;
                        plantTrick = "none";
                        sound_script.play_audio(SkatingSoundHandler.eSkatingSound.LAND_FX);
                        Invoke("active_shadow",skater_animation[nextAnim].length);
                        animClass = "land";
                        break;
                    case "trickBR_end":
						m_trickType = eTrickType.none;
                        myStat = "trickBR_end";
                        nextAnim = "eggplant_end";
                        isOkToInterrupt = false;
                        isPlaying = true;
                        Invoke("releaseLock",skater_animation[nextAnim].length);
                        isPlant = false;
                        isBalance = false;
                        plantTrick = "none";
                        sound_script.play_audio(SkatingSoundHandler.eSkatingSound.LAND_FX);
                        Invoke("active_shadow",skater_animation[nextAnim].length);
                        animClass = "land";
                        break;

                    // Grabs have no release timer; releasing the grab button or landing ends them,
                    // and the start time feeds calculate_grab_time.
                    case "trick1U":
						m_trickType = eTrickType.grab;
                        myStat = "trick1U";
                        nextAnim = "grab_rocket_start";
                        isTrick = true;
                        animClass = "both";
                        score_script.compute_base_score(myStat);
						grabStartAt = Time.time;
						hasGrabStarted = true;

						break;
                    case "trick1D":
						m_trickType = eTrickType.grab;
                        myStat = "trick1D";
                        nextAnim = "grab_japan_start";
                        isTrick = true;
                        animClass = "both";
                        score_script.compute_base_score(myStat);
						grabStartAt = Time.time;
						hasGrabStarted = true;
						break;
                    case "trick1L":
						m_trickType = eTrickType.grab;
                        myStat = "trick1L";
                        nextAnim = "grab_judo_start";
                        isTrick = true;
                        animClass = "both";
                        score_script.compute_base_score(myStat);
						grabStartAt = Time.time;
						hasGrabStarted = true;

					break;
                    case "trick1R":
						m_trickType = eTrickType.grab;
                        myStat = "trick1R";
                        nextAnim = "grab_stalefish_start";
                        isTrick = true;
                        animClass = "both";
						score_script.compute_base_score( myStat );
						grabStartAt = Time.time;
						hasGrabStarted = true;
						break;
                    case "trick1":
						m_trickType = eTrickType.grab;
                        myStat = "trick1";
                        nextAnim = "grab_method_start";
                        isTrick = true;
                        animClass = "both";
						score_script.compute_base_score( myStat );
						grabStartAt = Time.time;
						hasGrabStarted = true;
						break;

                    case "trick1U_end":
						m_trickType = eTrickType.none;
                        myStat = "trick1U_end";
                        nextAnim = "rocket_air_end";
                        isOkToInterrupt = true;
                        isTrick = false;
                        Invoke("releaseLock",skater_animation[nextAnim].length);
                        // The grab's duration is measured when the closing clip ends.
                        Invoke("calculate_grab_time",skater_animation[nextAnim].length);
                        animClass = "both";
                        break;
                    case "trick1D_end":
						m_trickType = eTrickType.none;
                        myStat = "trick1D_end";
                        nextAnim = "air_idle2";
                        isOkToInterrupt = true;
                        isTrick = false;
                        Invoke("releaseLock",skater_animation[nextAnim].length);
                        Invoke("calculate_grab_time",skater_animation[nextAnim].length);
                        animClass = "both";
                        break;
                    case "trick1L_end":
						m_trickType = eTrickType.none;
                        myStat = "trick1L_end";
                        nextAnim = "judo_end";
                        isOkToInterrupt = true;
                        isTrick = false;
                        Invoke("releaseLock",skater_animation[nextAnim].length);
                        Invoke("calculate_grab_time",skater_animation[nextAnim].length);
                        animClass = "both";
                        break;
					case "trick1R_end":
						m_trickType = eTrickType.none;
						myStat = "trick1R_end";
						nextAnim = "stalefish_end";
						isOkToInterrupt = true;
						isTrick = false;
						Invoke("releaseLock",skater_animation[nextAnim].length);
                        Invoke("calculate_grab_time",skater_animation[nextAnim].length);
                        animClass = "both";
                        break;
                    case "trick1_end":
						m_trickType = eTrickType.none;
                        myStat = "trick1_end";
                        nextAnim = "method_air_end";
                        isOkToInterrupt = true;
                        isTrick = false;
                        Invoke("releaseLock",skater_animation[nextAnim].length);
                        Invoke("calculate_grab_time",skater_animation[nextAnim].length);
                        animClass = "both";
                        break;
                    case "trick1GU":
						m_trickType = eTrickType.trick;
                        myStat = "trick1GU";
                        nextAnim = "newairwalk";
                        isOkToInterrupt = false;
                        isPlaying = true;
                        Invoke("releaseLock",skater_animation[nextAnim].length);
                        pop = 4;
						m_trans.Translate(0f, 72f*Time.deltaTime, 0f, Space.World);
						sound_script.play_audio(SkatingSoundHandler.eSkatingSound.OLLIE_FX);
                        animClass = "both";
                        score_script.compute_base_score(myStat);
						break;
                    case "trick1GD":
						m_trickType = eTrickType.trick;
                        myStat = "trick1GD";
                        nextAnim = "benihana";
                        isOkToInterrupt = false;
                        isPlaying = true;
                        Invoke("releaseLock",skater_animation[nextAnim].length);
                        pop = 4;
						m_trans.Translate( 0f, 72f * Time.deltaTime, 0f, Space.World );
						sound_script.play_audio(SkatingSoundHandler.eSkatingSound.OLLIE_FX);
                        animClass = "both";
                        score_script.compute_base_score(myStat);
						break;
                    case "trick1GL":
						m_trickType = eTrickType.trick;
                        myStat = "trick1GL";
                        nextAnim = "NoComply";
                        isOkToInterrupt = false;
                        isPlaying = true;
                        Invoke("releaseLock",skater_animation[nextAnim].length);
                        pop = 1.5f;
                        // These ground tricks start with a small pop and add a second upward nudge
                        // through latePop after 0.4–0.5 s; a standing skater is given speed 0.5 so
                        // the trick moves forward.
                        Invoke("latePop",0.4f);
                        if (mySpeed <= 0) {
							mySpeed = 0.5f;
						}
						sound_script.play_audio(SkatingSoundHandler.eSkatingSound.OLLIE_FX);
                        animClass = "both";
                        score_script.compute_base_score(myStat);
						break;
                    case "trick1GR":
						m_trickType = eTrickType.trick;
                        myStat = "trick1GR";
                        nextAnim = "jump_fingerflip";
                        isOkToInterrupt = false;
                        isPlaying = true;
                        Invoke("releaseLock",skater_animation[nextAnim].length);
                        pop = 1.5f;
                        Invoke("latePop",0.5f);
                        if (mySpeed <= 0) {
							mySpeed = 0.5f;
						}
						sound_script.play_audio(SkatingSoundHandler.eSkatingSound.OLLIE_FX);
                        animClass = "both";
                        score_script.compute_base_score(myStat);
						break;
                    case "trick1G":
						m_trickType = eTrickType.trick;
                        myStat = "trick1G";
                        nextAnim = "boneless";
                        isOkToInterrupt = false;
                        isPlaying = true;
                        Invoke("releaseLock",skater_animation[nextAnim].length);
                        pop = 2;
                        Invoke("latePop",.5f);
                        if (mySpeed <= 0) {
							mySpeed = 0.5f;
						}
						
                        animClass = "both";
                        score_script.compute_base_score(myStat);
						break;
                    // Grinds run until input or the rail handler ends them; nose and tail grinds
                    // move the body over the grinding truck and add a spark.
                    case "trick2U":
						m_trickType = eTrickType.grind;
                        myStat = "trick2U";
                        nextAnim = "nose_grind_loop";
                        animClass = "land";
                        score_script.compute_base_score(myStat);
                        add_spark(0);
                        skater_mesh.localPosition = bodyToFrontTrucksOffset;
                        break;
                    case "trick2D":
						m_trickType = eTrickType.grind;
                        myStat = "trick2D";
                        nextAnim = "tail_grind_loop";
                        animClass = "land";
                        score_script.compute_base_score(myStat);
                        add_spark(1);
                        skater_mesh.localPosition = bodyToRearTrucksOffset;
                        break;
                    case "trick2L":
						m_trickType = eTrickType.grind;
                        myStat = "trick2L";
                        nextAnim = "nose_slide_loop";
                        animClass = "land";
                        score_script.compute_base_score(myStat);
                        break;
                    case "trick2R":
						m_trickType = eTrickType.grind;
                        myStat = "trick2R";
                        nextAnim = "tailslide_loop";
                        animClass = "land";
                        score_script.compute_base_score(myStat);
                        break;
                    case "trick2":
						m_trickType = eTrickType.grind;
                        myStat = "trick2";
                        nextAnim = "50-50_loop";
                        animClass = "land";
                        score_script.compute_base_score(myStat);
                        add_spark(1);
                        break;
                    case "trick3U":
						m_trickType = eTrickType.trick;
                        myStat = "trick3U";
                        nextAnim = "kick_nollie_kickflip";
                        isOkToInterrupt = false;
                        isTrick = true;
                        isPlaying = true;
                        // Kick tricks keep isTrick set until releaseLock, and check_landing bails
                        // a landing while isTrick is still set, so how early each release fires
                        // before its clip ends decides how soon a landing is allowed.
                        Invoke("releaseLock",skater_animation[nextAnim].length -0.25f);
                        sound_script.play_audio(SkatingSoundHandler.eSkatingSound.OLLIE_FX);
                        animClass = "both";
                        score_script.compute_base_score(myStat);
                        break;
                    case "trick3D":
						m_trickType = eTrickType.trick;
                        myStat = "trick3D";
                        nextAnim = "kick_impossible";
                        isOkToInterrupt = false;
                        isTrick = true;
                        isPlaying = true;
                        Invoke("releaseLock",skater_animation[nextAnim].length);
                        sound_script.play_audio(SkatingSoundHandler.eSkatingSound.OLLIE_FX);
                        animClass = "both";
                        score_script.compute_base_score(myStat);
                        break;
                    case "trick3L":
						m_trickType = eTrickType.trick;
                        myStat = "trick3L";
                        nextAnim = "kick_heelflip";
                        isOkToInterrupt = false;
                        isTrick = true;
                        isPlaying = true;
                        Invoke("releaseLock",skater_animation[nextAnim].length-0.25f);
                        sound_script.play_audio(SkatingSoundHandler.eSkatingSound.OLLIE_FX);
                        animClass = "both";
                        score_script.compute_base_score(myStat);
                        break;
                    case "trick3R":
						m_trickType = eTrickType.trick;
                        myStat = "trick3R";
                        nextAnim = "kick_nollie_heelflip";
                        isOkToInterrupt = false;
                        isTrick = true;
                        isPlaying = true;
                        Invoke("releaseLock",skater_animation[nextAnim].length-0.25f);
                        sound_script.play_audio(SkatingSoundHandler.eSkatingSound.OLLIE_FX);
                        animClass = "both";
                        score_script.compute_base_score(myStat);
                        break;
                    case "trick3":
						m_trickType = eTrickType.trick;
                        myStat = "trick3";
                        nextAnim = "kick_kickflip";
                        isOkToInterrupt = false;
                        isTrick = true;
                        isPlaying = true;
                        Invoke("releaseLock",skater_animation[nextAnim].length -0.5f);
                        sound_script.play_audio(SkatingSoundHandler.eSkatingSound.OLLIE_FX);
                        animClass = "both";
                        score_script.compute_base_score(myStat);
                        break;
                }            
            }
        }
    }
    
    /// <summary>
    /// Spawns the blood prefab at the neck joint, facing the same way as the camera.
    /// </summary>
    private void bloodEffect () {
        GameObject blood = ((GameObject)Instantiate(Resources.Load("Prefabs/3D/Blood")));
        blood.transform.position = bloodSplatGO.transform.position;
        blood.transform.rotation = m_camSkate.Cam.transform.rotation; 
    }
    
    /// <summary>
    /// When the quality setting enables sparks, spawns one on frontTrucksGO for side 0 and on
    /// rearTrucksGO otherwise; sparkGO keeps only the latest one.
    /// </summary>
    private void add_spark(int side) {
		if ( sparkEnabled ) {
			sparkGO = ((GameObject)Instantiate(Resources.Load("Prefabs/3D/Spark")));
			
			if (side == 0) {
				sparkGO.transform.parent = frontTrucksGO.transform;
				sparkGO.transform.localPosition = Vector3.zero;
				sparkGO.transform.localRotation = Quaternion.Euler(0, 90, 0);
			} else {
				sparkGO.transform.parent = rearTrucksGO.transform;
				sparkGO.transform.localPosition = Vector3.zero;
				sparkGO.transform.localRotation = Quaternion.Euler(0, 90, 0);
			}
		}
    }
    /// <summary>
    /// Detaches the spark before destroying it, since Destroy takes effect only at the end of the
    /// frame.
    /// </summary>
    private void remove_spark() {
        if (sparkGO != null) {
            sparkGO.transform.parent = null;
            Destroy(sparkGO);
        }
    }

    /// <summary>
    /// Called when the skater leaves the ground. From a ground state it ends any manual with credit
    /// and switches to idle_air, zeroing animOverride so that the level-1 request is accepted; a
    /// bailing skater keeps its bail. inAir is always set.
    /// </summary>
    private void check_animation() {
        if (animClass == "land" && myStat != "bail") {
            if (isBalance == true) {
                release_balance_grind("balance", 2);
                score_script.DoTricklistPerfect();
            }
            
            isOkToInterrupt=true;
            animOverride = 0;
            blendFactor = 0.2f;
            sCommand = "idle_air";
            push_command();
        }
        inAir=true;
    }
    
    /// <summary>
    /// The second upward nudge for ground tricks, invoked once from play_animation.
    /// </summary>
    private void latePop() {
        m_trans.Translate(0f, 72f * Time.deltaTime, 0f,Space.World);
        CancelInvoke("latePop");
    }
    /// <summary>
    /// End of a timed animation, called through Invoke. It ends any manual first. A bail restarts
    /// the skater at the spawn, and the round end is left as it is. Anything else clears the trick
    /// and plant flags and returns to idle_air in the air, or to idle on the ground unless
    /// grinding. Pop shove-it states are scored once more here, the right-hand one only when
    /// grounded and with credit.
    /// </summary>
    private void releaseLock() {
        CancelInvoke("releaseLock");
        
        if (isBalance == true) {
            release_balance_grind("balance",2);
        }
        
        switch (myStat) {
            case "bail":
                hold_U = false;
                hold_D = false;
                mySpeed = 0;
                isRestarting = true;
                restart();                
                break;
            case "roundend":
                break;
            default:
                if (myStat == "trick4R" & inAir == false) {
                    score_script.compute_base_score(myStat);
                    score_script.DoTricklistPerfect();
                }
                else if (myStat == "trick4L") {
                    score_script.compute_base_score(myStat);
                }
                isPlaying = false;
                isOkToInterrupt = true;
                isTrick = false;
                isPlant = false;
                animOverride = 0;
                if (inAir == true) {
                    sCommand = "idle_air";
                    push_command();
                } else {
                    if (isGrind == false) {
                        sCommand = "idle";
                        push_command();
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Cross-fades to nextAnim when it changes. During a trick, if the target clip is part-way
    /// through, all clips are stopped first so it restarts from the beginning. Mesh shadows play
    /// the same clip at the same speed.
    /// </summary>
    private void blend_animations() {
        if (nextAnim != prevAnim) {
            prevAnim = nextAnim;
            
            if (this.skater_animation[nextAnim].normalizedTime > 0  && m_trickType == eTrickType.trick) {
                skater_animation.Stop();
            }
            skater_animation[nextAnim].layer = 0;
            skater_animation.CrossFade(nextAnim, blendFactor);

			if ( SkateboardQualitySettings.Instance.GetCurrentQuality().ShadowType.GetValue( CONST.GAME_MODE ) == eShadowType.Mesh ) {
				if( shadow_mesh.GetComponent<Animation>()[nextAnim].normalizedTime > 0 && m_trickType != eTrickType.none ) {
					shadow_mesh.GetComponent<Animation>().Stop();
				}

				shadow_mesh.GetComponent<Animation>()[nextAnim].speed = skater_animation[nextAnim].speed;
				shadow_mesh.GetComponent<Animation>().CrossFade(nextAnim, blendFactor);
			}
        }
    }

	/// <summary>
	/// True on a "ramps_" collider when this object's forward points upward beyond
	/// ForwardUpDotForNoAirInRamps; callers then skip the upward takeoff nudge.
	/// </summary>
	private bool IsGoingUpRamp() {
		Debug.Log( "Vector3.Dot(transform.forward, transform.up)=" + Vector3.Dot(transform.forward, Vector3.up) );
		return colName.Contains( "ramps_" ) && Vector3.Dot( transform.forward, Vector3.up ) > SkateboardGameplayDatabase.Instance.ForwardUpDotForNoAirInRamps;
	}

    /// <summary>
    /// Runs on the first grounded frame after airtime and chooses the outcome: clean land, manual,
    /// off-balance, stance switch or bail. For spins it compares the movement forward with the
    /// render forward: small differences land cleanly, a sketchy band lands off-balance, a middle
    /// band keeps isSpin set so the landing bails, and higher bands switch stance, with or without
    /// off-balance. The bands come from the ANGLE_LOW_SPEED_* constants when mySpeed is at least
    /// BAILING_MIN_SPPED and from ANGLE_SPEED_* otherwise. All air state is cleared afterwards.
    /// </summary>
    private void check_landing(float diff) {
        bool doBail = true;
        if (inAir == true) {
			float angle = Vector3.Angle( m_trans.up, Vector3.up );
			float spinAngle = Vector3.Angle( m_trans.forward, Vector3.up );
			float rotAngle = Vector3.Angle( m_trans.forward, r_trans.forward );
            bool setOffBalance = false;
            if (isSpin == true) {
                // When the board's up is tilted at least BAILLING_ANGLE, the spin flag is cleared,
                // and only a rotation difference above that same angle lands off-balance.
                if(angle >= CONST.BAILLING_ANGLE){
                    if(rotAngle > CONST.BAILLING_ANGLE){
                        isSpin = false;
                        setOffBalance = true;
                    }else{
                        isSpin = false;
                    }
                }else{
                    if(CONST.BAILING_MIN_SPPED <= mySpeed){
                        if(rotAngle <= CONST.ANGLE_LOW_SPEED_SKETCHY){
                            isSpin = false;
                        }else if(rotAngle > CONST.ANGLE_LOW_SPEED_SKETCHY && rotAngle <= CONST.ANGLE_LOW_SPEED_BAIL){
                            isSpin = false;
                            setOffBalance = true;
                        }else if(rotAngle > CONST.ANGLE_LOW_SPEED_BAIL && rotAngle <= CONST.ANGLE_LOW_SPEED_SKETCHY_HIGH){
                            isSpin = true;
                        }else if(rotAngle > CONST.ANGLE_LOW_SPEED_SKETCHY_HIGH && rotAngle <= CONST.ANGLE_LOW_SPEED_STANCE){
                            isSpin = false;
                            setOffBalance = true;
                            switch_stance();
                        }else{
                            isSpin = false;
                            switch_stance();
                        }
                    }else{ 
                        if(rotAngle <= CONST.ANGLE_SPEED_SKETCHY){
                            isSpin = false;  
                        }else if(rotAngle > CONST.ANGLE_SPEED_SKETCHY && rotAngle <= CONST.ANGLE_SPEED_BAIL){
                            isSpin = false;
                            setOffBalance = true;
                        }else if(rotAngle > CONST.ANGLE_SPEED_BAIL && rotAngle <= CONST.ANGLE_SPEED_SKETCHY_HIGH){
                            isSpin = true;
                        }else if(rotAngle > CONST.ANGLE_SPEED_SKETCHY_HIGH && rotAngle <= CONST.ANGLE_SPEED_STANCE){
                            isSpin = false;
                            setOffBalance = true;
                            switch_stance();
                        }else{
                            isSpin = false;
                            switch_stance();
                        }
                    }
                }
            }
            if (myStat != "bail") {
				bool wasRampsVert = false;
				bool doAirplaneBail = false;
				
				// On ramps a kick trick still in progress is forgiven, unless the skater faces
				// downward.
				if ( colName.Contains( "ramps_" ) ) {
					wasRampsVert = true;
					if ( isTrick && !string.IsNullOrEmpty( colName ) ) {
						if ( wasRampsVert ||
							 colName.Contains( "hill_" ) ) {
							if ( myStat.Contains( "trick3" ) ) {
                                isTrick = false;
								if ( wasRampsVert && Vector3.Dot( m_trans.forward, Vector3.up ) < 0 ) {
									isTrick = true;
                                }
                            }
                        }
                    }
                }
                
                // On ramps, with the forward within 75° of world up and any trick type active, no
                // landing command is issued at all.
                if ( wasRampsVert &&
					 spinAngle <= 75 &&
					 m_trickType != eTrickType.none ) {
                    doAirplaneBail = true;
				}
				
                if (doAirplaneBail == false) {
					if ( hasFoundDownRay == true ) {
						Debug.Log ("Force Push Land : ");
						push_land("bail");
					} else if ( ( !isSpin && !isTrick ) || gMode == eGameMode.roundend ) {
						if (setOffBalance == false) {
							if (isGrind == false) {
								if (manualTrick != "none") {
									switch (manualTrick) {
										case "trickBU":
											push_land("balance");
											break;
										case "trickBD":
											push_land("balance");
											break;
									}
								} else {
									push_land("land");
								}
							}
						} else if (doBail) {
							push_land("sketchy");
						}
						toggle_shadow(true);
					} else {
						Debug.Log ("spin : " + isSpin + " Trick: " + isTrick + " mySpeed: " + mySpeed + " rotAngle: " + rotAngle);
						push_land("bail");
					}
				}
            }
            inAir = false;
            isTrick = false;
            isSpin = false;
            spinLock = "none";
            spinPeg = bf_trans;
            spinCount = 0;
            manualTrick = "none";
            plantTrick = "none";
            pop = 0;
        }
    }

	private void FadeInDone() {
	}

	/// <summary>
	/// Issues a landing outcome, first making the current state interruptible so the request is not
	/// dropped. "land" credits the trick list, "balance" starts the armed manual, "sketchy" plays a
	/// random off-balance clip with credit, and "bail" updates the bail count and fails the trick
	/// list.
	/// </summary>
	private void push_land( string whichMode ) {
		isOkToInterrupt = true;
		switch( whichMode ) {
			case "land":
				sCommand = "land";
				push_command();
				score_script.DoTricklistPerfect();
				sound_script.play_audio( SkatingSoundHandler.eSkatingSound.LAND_FX );
				break;
			case "balance":
				sCommand = manualTrick;
				push_command();
				sound_script.play_audio( SkatingSoundHandler.eSkatingSound.LAND_FX );
				break;
			case "sketchy":
				// Random.Range(1, 3) yields 1 or 2.
				int sketchyAnim = UnityEngine.Random.Range( 1, 3 );
				if( sketchyAnim == 1 ) {
					sCommand = "offbalanceR";
					push_command();
					score_script.DoTricklistPerfect();
				}
				else {
					sCommand = "offbalanceL";
					push_command();
					score_script.DoTricklistPerfect();
				}
				sound_script.play_audio( SkatingSoundHandler.eSkatingSound.LAND_FX );
				break;
			case "bail":
				// The first bail stamps its time. Later bails within 6 seconds of that stamp raise
				// the count to at most 3; a bail after 6 seconds resets it to 0 without a new
				// stamp, so the one after that stamps again.
				if( bailCount < 1 ) {
					lastBailTime = Time.time;
					bailCount = 1;
				}
				else {
					float sinceLastBail = Time.time - lastBailTime;
					if( sinceLastBail < 6f ) {
						bailCount = Mathf.Min( bailCount + 1, 3 );
					}
					else {
						bailCount = 0;
					}
				}
				Debug.Log( "Bail point: Push_land: " + lastSurface );
				sCommand = "bail";
				push_command();
				score_script.DoTricklistFail();
				break;
		}
	}
    
    /// <summary>
    /// Probes obstacles around the movement proxy and places sr_trans on what the rays hit. While
    /// grinding it only casts 5 units forward. Otherwise a grounded skater on a near-vertical face
    /// touching a "wall_" collider is made airborne, and a moving skater casts forward to bounce or
    /// bump off steep obstacles and to both sides to be pushed away from steep faces.
    /// lastSurfaceRot records the tilt of the last hit, or identity when nothing was hit.
    /// </summary>
    private void check_terrainHeight() {
        RaycastHit h_hit = new RaycastHit();
        Vector3 trec_hit = Vector3.zero;
        Vector3 rayOrigin;
        Quaternion slerpUp = Quaternion.identity;
        
        if (isGrind == true) {
            rayOrigin = new Vector3(m_trans.position.x, m_trans.position.y+0.1f, m_trans.position.z);
            Debug.DrawRay(rayOrigin, m_trans.forward * 5, Color.green);
            if (Physics.Raycast(rayOrigin, m_trans.forward, out h_hit, 5, SkateboardGameplayDatabase.Instance.CollisionLayerMask)) {
                Vector3 hPoint = h_hit.point;
                Vector3 hNormal = h_hit.normal;
                slerpUp = Quaternion.FromToRotation(Vector3.up,hNormal);
                Quaternion slerpRot = slerpUp * Quaternion.AngleAxis(sr_trans.eulerAngles.y, Vector3.up);
                string colName = h_hit.collider.gameObject.name;
                sr_trans.position = hPoint;
                sr_trans.rotation = slerpRot;
                    
                float diff = Vector3.Angle(m_trans.up, sr_trans.up);
            }
        } else {
            bool isOnWall = false;
            
            /* adjust horizontal surface */ 
            if (inAir==false) {
                // An |dot| below 0.35 means the board's up is more than about 70° from vertical.
                if (Mathf.Abs(Vector3.Dot(m_trans.up, Vector3.up)) < 0.35f) {
                    /* wall found */ 
                    if (Physics.Raycast(new Vector3(m_trans.position.x,m_trans.position.y+0.1f,m_trans.position.z), -m_trans.up, out h_hit, 0.2f, SkateboardGameplayDatabase.Instance.CollisionLayerMask)) {
                        if ((h_hit.transform).name.Contains("wall_")) {
                            inAir = true;
                            pop = 1;
                            isOnWall = true;
                        }
                    }
                }
            }
            if (isOnWall == false && isMoving == true) {
                rayOrigin = new Vector3(m_trans.position.x, m_trans.position.y+0.1f, m_trans.position.z);
                // During switch jumps the ray starts one unit behind the skater.
                if (isSwitchJump == true) {
                    rayOrigin -= m_trans.forward * 1;
                }
                
                Debug.DrawRay(rayOrigin, m_trans.forward * CONST.MOVING_FRONT_RAY, Color.red);
                if (Physics.Raycast(rayOrigin, m_trans.forward, out h_hit, CONST.MOVING_FRONT_RAY, SkateboardGameplayDatabase.Instance.CollisionLayerMask)) {
                    string colName = string.Empty;
                    RaycastHit h_hit2;
                    // A second ray from 8 units higher reads another collider name, which is also
                    // tested for walls below.
                    Vector3 rayOrigin2 = new Vector3(m_trans.position.x, m_trans.position.y+8, m_trans.position.z);
                    Debug.DrawRay(rayOrigin2, m_trans.forward * CONST.MOVING_FRONT_RAY, Color.magenta);
                    if (Physics.Raycast(rayOrigin2, m_trans.forward, out h_hit2, CONST.MOVING_FRONT_RAY, SkateboardGameplayDatabase.Instance.CollisionLayerMask)) {
                        colName = h_hit2.collider.name;
                    }
                    
                    Vector3 hPoint = h_hit.point;
                    Vector3 hNormal = h_hit.normal;
                    slerpUp = Quaternion.FromToRotation(Vector3.up,hNormal);
                    Quaternion slerpRot = slerpUp * Quaternion.AngleAxis(sr_trans.eulerAngles.y, Vector3.up);
                    
                    sr_trans.position = hPoint;
                    sr_trans.rotation = slerpRot;
                    float sr_trans_angle = Vector3.Angle(Vector3.up, sr_trans.up);
                    float diff = Vector3.Angle(m_trans.up, sr_trans.up);
                    // up × normal is a horizontal line along the face. It is flipped to the side
                    // the skater faces, so sideWall_Angle is the approach angle: 0 when moving
                    // along the face and 90 when head-on.
                    Vector3 sideWall_cross = Vector3.Cross(Vector3.up, hNormal);
                    Vector3 sideWall_vec = sideWall_cross;
                    float sideWall_Angle = Vector3.Angle(m_trans.forward, sideWall_cross);
                    
                    float sideWall_dot = Vector3.Dot(m_trans.forward, sideWall_cross);
                    
                    if (sideWall_dot < 0) {
                        sideWall_vec = -sideWall_cross;
                        sideWall_Angle = 180 - sideWall_Angle;
                    }
                    
                    // A wall always turns the skater back; ramp, switch and vert faces are never
                    // bumped here.
                    bool skipBump = false;
                    if (colName.Contains("wall_") || h_hit.transform.name.Contains("wall_")) {
                        if (!inAir && !isPlant) {
                            isOkToPass = false;
                            navMode = "cancelled_bump";
                            fy = 0.8f;
                            rotate_180( false, h_hit.normal );
                            Debug.Log("wall protection!");
                            skipBump = true;
                        }
                    }
                    if (h_hit.transform.name.IndexOf("ramps_") > -1 || h_hit.transform.name.IndexOf("switch_") > -1 || h_hit.transform.name.IndexOf("vert_") > -1) {
                        skipBump = true;
                    }
                    
                    // Steep faces (80° or more) that are not skipped: an approach steeper than
                    // CONST.BUMP_ANGLE bumps the skater back, while a shallow one glances off with
                    // a turn of 1.5 times the approach angle and a bounce animation. Example: a
                    // 10° approach on the left side turns the skater +15°, and on the right side
                    // −15°.
                    if (skipBump == false && sr_trans_angle >= 80 && myStat != "bail") {
						if ( sideWall_Angle > CONST.BUMP_ANGLE ) {
							if ( h_hit.collider != null && h_hit.collider.gameObject != null ) {
								Debug.Log( "Bump......", h_hit.collider.gameObject );
							}
							else {
								Debug.Log( "Bump......" );
							}
							isOkToPass = false;
							navMode = "cancelled_bump";
							fy = 0.8f;
							rotate_180(false, h_hit.normal);
							
							// A bump in the air kills speed; on the ground it locks movement input
							// for CONST.BOUNCE_INPUT_LOCK.
							if(inAir == true){
								mySpeed = 0;
							}else{
	                            isMoveingLock = true;
	                            CancelInvoke("UnlockMoving");
								Invoke( "UnlockMoving", CONST.BOUNCE_INPUT_LOCK );
                            }
						} else {
							bool left = (sideWall_dot < 0);
							float bottomBump = sideWall_Angle * (left ? -1 : 1);
							
							if(left)
								m_trans.Rotate( 0, -1.5f  * bottomBump, 0 );
							else
								m_trans.Rotate( 0, -1.5f  * bottomBump, 0 );
							
							vRot = m_trans.eulerAngles.y;
							
							if(inAir == false){
								sCommand = "bounce";
								
								push_command();
								
								isMoveingLock = true;
								CancelInvoke("UnlockMoving");
								Invoke( "UnlockMoving", CONST.BOUNCE_INPUT_LOCK );
                            }
							
							Debug.Log ("After: " + m_trans.eulerAngles.y);
						}
					}
                }
                // Side rays: a face steeper than 80° within range pushes the skater sideways by
                // 0.4, which resolve_pos decays.
                Debug.DrawRay(rayOrigin, br_trans.forward * CONST.MOVING_LEFT_RAY, Color.blue);
                if (Physics.Raycast(rayOrigin, br_trans.forward, out h_hit, CONST.MOVING_LEFT_RAY, SkateboardGameplayDatabase.Instance.CollisionLayerMask)) {
                    Vector3 hPoint = h_hit.point;
                    hPoint = h_hit.point;
                    Vector3 hNormal = h_hit.normal;
                    slerpUp = Quaternion.FromToRotation(Vector3.up,hNormal);
                    Quaternion slerpRot = slerpUp * Quaternion.AngleAxis(sr_trans.eulerAngles.y, new Vector3(0,1,0));
                    
                    string colName = h_hit.collider.gameObject.name;
                    sr_trans.position = hPoint;
                    sr_trans.rotation = slerpRot;
                    
                    float diff = Vector3.Angle(Vector3.up, sr_trans.up);
                    
                    if (diff > 80) {
                        px = "left";
                        fx = 0.4f;
                    }
                }
                Debug.DrawRay(rayOrigin, bl_trans.forward * CONST.MOVING_RIGHT_RAY, Color.yellow);
                if (Physics.Raycast(rayOrigin, bl_trans.forward, out h_hit, CONST.MOVING_RIGHT_RAY, SkateboardGameplayDatabase.Instance.CollisionLayerMask)) {
                    Vector3 hPoint = h_hit.point;
                    hPoint = h_hit.point;
                    Vector3 hNormal = h_hit.normal;
                    slerpUp = Quaternion.FromToRotation(Vector3.up,hNormal);
                    Quaternion slerpRot = slerpUp * Quaternion.AngleAxis(sr_trans.eulerAngles.y, new Vector3(0,1,0));
                    
                    string colName = h_hit.collider.gameObject.name;
                    sr_trans.position = hPoint;
                    sr_trans.rotation = slerpRot;
                    
                    float diff = Vector3.Angle(Vector3.up, sr_trans.up);
                    if (diff > 80) {
                        px = "right";
                        fx = 0.4f;
                    }
                }
            
            } else if (isOnWall == false && hasFoundDownRay == true) {
                rayOrigin = new Vector3(m_trans.position.x, m_trans.position.y+0.1f, m_trans.position.z);
                Debug.DrawRay(rayOrigin, Vector3.down * RAY_DOWN_DIRECTION, Color.magenta);
                if (Physics.Raycast(rayOrigin, Vector3.down, out h_hit, RAY_DOWN_DIRECTION, SkateboardGameplayDatabase.Instance.CollisionLayerMask)) {
                    Vector3 hPoint = h_hit.point;
                    hPoint = h_hit.point;
                    Vector3 hNormal = h_hit.normal;
                    slerpUp = Quaternion.FromToRotation(Vector3.up,hNormal);
                    Quaternion slerpRot = slerpUp * Quaternion.AngleAxis(sr_trans.eulerAngles.y, new Vector3(0,1,0));
                    
                    sr_trans.position = hPoint;
                    sr_trans.rotation = slerpRot;
                }
            }
        }
        
        lastSurfaceRot = slerpUp;
    }
    
    /// <summary>
    /// Substring test, so any collider name containing "switch" or "vert" anywhere counts.
    /// </summary>
    private bool switch_or_vert(string type) {
        if (type.IndexOf("switch")>-1 || type.IndexOf("vert")>-1) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Normal of the ground below, updated by map_terrain; the bail branch of move_skater_normal
    /// tilts the skater onto it.
    /// </summary>
    Vector3 lastGroundNormal = Vector3.up;
    
	/// <summary>
	/// Length of the fallback down rays in map_terrain and check_terrainHeight.
	/// </summary>
	private float RAY_DOWN_DIRECTION = 37;

    private float bumpY = 0.0f;
    private bool shadowActive = true;
    /// <summary>
    /// Forces a bail in check_landing; map_terrain clears it whenever the forward ray hits.
    /// </summary>
    private bool hasFoundDownRay = false;
	private RaycastHit worldHitSurface = new RaycastHit();
	/// <summary>
	/// Result of the world down ray; false during a bail blocks input in check_can_move.
	/// </summary>
	private bool worldDownRay = false;
    
    /// <summary>
    /// Classifies the surface for this frame. A world down ray records the ground below, and
    /// dropping under levelMinHeight restarts. The main ray runs along the terrain mapper's
    /// forward, plus two crossing rays during switch jumps, and any hit is classified by
    /// check_surface; a safety net prefers a "floor_" directly below when diving nose-down onto it.
    /// Without a hit, a down ray from one unit above finds ordinary ground. It then updates the
    /// switch tracking points, places the ground marker, and bails a skater with nothing under it.
    /// </summary>
    private void map_terrain() {

		RaycastHit h_hit = new RaycastHit();

        bool doBail = false;
		bool justFound = false;

		Vector3 throughVec = t_trans.forward;
		// A horizontal vector built from throughVec's z and x components; during switch jumps,
		// rays of castLength/2 run along it in both directions, each starting castLength/4 away.
		Vector3 todVec = new Vector3( throughVec.z, 0, throughVec.x );
		todVec.Normalize();
		Debug.DrawRay( t_trans.position, throughVec * castLength, Color.cyan );
		Debug.DrawRay( m_trans.position - todVec * ( castLength / 4 ), todVec * ( castLength / 2 ), Color.cyan );
		Vector3 downRay = new Vector3( m_trans.position.x, m_trans.position.y + 0.1f, m_trans.position.z );
		Debug.DrawRay( downRay, Vector3.down * 100, Color.green );
		worldDownRay = Physics.Raycast( downRay, Vector3.down, out worldHitSurface, SkateboardGameplayDatabase.Instance.WorldDownRayMaxDistance, SkateboardGameplayDatabase.Instance.CollisionLayerMask );
		lastGroundNormal = worldHitSurface.normal;
		if( m_trans.position.y < levelMinHeight ) {
			Debug.Log( "levelMinHeight: " + levelMinHeight + " m_trans.position.y: " + m_trans.position.y );
			restart();
		}
		else if( Physics.Raycast( t_trans.position, throughVec, out h_hit, castLength, SkateboardGameplayDatabase.Instance.CollisionLayerMask ) ||
				 ( isSwitchJump && ( Physics.Raycast( m_trans.position - todVec * ( castLength / 4 ), todVec, out h_hit, castLength / 2, SkateboardGameplayDatabase.Instance.CollisionLayerMask ) ||
									 Physics.Raycast( m_trans.position + todVec * ( castLength / 4 ), -todVec, out h_hit, castLength / 2, SkateboardGameplayDatabase.Instance.CollisionLayerMask )
				) )
		) {
			lastGroundNormal = h_hit.normal;
			
			colName = h_hit.collider.gameObject.name;
			hasFoundDownRay = false;
			check_surface( colName, h_hit );
			doBail = true;
			// Safety net conditions: in the air, ground within 7.5 units below, a nearly level
			// mapper direction, forward pointing into that ground and more than about 44° below
			// horizontal, a forward hit that is not a switch, vert or ramp, and a ground collider
			// named "floor_".
			if( inAir && worldDownRay && throughVec.y < 0.005f && Vector3.Distance( worldHitSurface.point, downRay ) < 7.5f && Vector3.Dot( m_trans.forward, worldHitSurface.normal ) < -0.75f && switch_or_vert( h_hit.collider.name ) == false && h_hit.collider.name.Contains( "ramps_" ) == false && worldHitSurface.collider.name.Contains( "floor_" ) && Vector3.Dot( m_trans.forward, Vector3.up ) < -0.7f ) {
				Debug.Log( "SAFETY_NET" );
				lastGroundNormal = worldHitSurface.normal;

				colName = worldHitSurface.collider.gameObject.name;
				check_surface( colName, worldHitSurface );
				doBail = true;
			}
		}
        else {
			downRay = new Vector3( m_trans.position.x, m_trans.position.y + 1, m_trans.position.z );

			Debug.DrawRay( downRay, Vector3.down * RAY_DOWN_DIRECTION, Color.grey );
			if( isGrind == false && Physics.Raycast( downRay, Vector3.down, out h_hit, RAY_DOWN_DIRECTION, SkateboardGameplayDatabase.Instance.CollisionLayerMask ) ) {
				lastGroundNormal = h_hit.normal;
				justFound = true;
                
				// A plain down hit widens the next forward ray to 150 and ends any switch ride.
				castLength = 150;
				
				Debug.Log( "Down ray-> " + h_hit.collider.gameObject.name );
				isOkToCast = true;
				isSwitchJump = false;
				isAlignedToSwitch = false;
				lastSurface = eSurfaceType.normal;
                
				surfaceType = eSurfaceType.normal;

				colName = h_hit.collider.gameObject.name;
				check_surface( colName, h_hit );
            }
        }

		// While casting is off during a switch ride, the ground source follows the switch face, or
		// the skater when the ray missed it. Back on a normal surface during a switch jump, the
		// switch pointer aims at the ground below, and the ride ends once the hit is within 10
		// units.
		if( isOkToCast == false ) {
			switch( lastSurface ) {
				case eSurfaceType.vert:
				case eSurfaceType.switch_t:
					if( doBail && switch_or_vert( colName ) ) {
						sr2_trans.position = h_hit.point;
					}
					else {
						sr2_trans.position = m_trans.position;
					}
					break;
				case eSurfaceType.normal:
					if( isSwitchJump ) {
						switch_ptr.position = m_trans.position;
						switch_ptr.rotation = m_trans.rotation;
						switch_ptr.LookAt( new Vector3( m_trans.position.x, 0, m_trans.position.z ), switch_ptr.up );
						float switchDistance = Vector3.Distance( h_hit.point, m_trans.position );
						if( switchDistance <= 10 ) {
							switch_transition( eSwitchTransitionMode._0 );
						}
					}
					break;
			}
		}
       
		// On normal ground the marker takes the surface position and rotation, except during a
		// bail or while landing is blocked; on vert and switch surfaces it takes only the
		// position.
		switch( surfaceType) {
			case eSurfaceType.normal:
				if( isOkToLand == true && myStat != "bail" ) {
					g_trans.position = sr2_trans.position;
					g_trans.rotation = sr2_trans.rotation;
				}
				break;
			case eSurfaceType.vert:
			case eSurfaceType.switch_t:
				g_trans.position = sr2_trans.position;
				break;
		}

		// Nothing below the skater and no surface found: start a bail, or, once a bail clip is
		// already playing, sink 0.8 per 60 fps frame and level all proxies.
		if( worldDownRay == false && isGrind == false && doBail == false && justFound == false && myStat != "bail" && plantTrick == "none" ) {
			if( !this.skater_animation.IsPlaying( "bailA" ) && !this.skater_animation.IsPlaying( "bailB" ) && !this.skater_animation.IsPlaying( "bailC" ) ) {
				Debug.Log("bail?");
				push_land( "bail" );
			} else {
				m_trans.position = new Vector3(m_trans.position.x, m_trans.position.y - 0.8f * Time.deltaTime * 60, m_trans.position.z);
				sr2_trans.position = m_trans.position;
				g_trans.position = m_trans.position;
				r_trans.position = m_trans.position;
				float eulerY = m_trans.eulerAngles.y;
				float eulerX = 0;
				float eulerZ = 0;
				sr2_trans.eulerAngles = new Vector3(eulerX, eulerY, eulerZ);
				g_trans.eulerAngles = sr2_trans.eulerAngles;
				Debug.Log("Adjusting -> " + m_trans.position);
			}
		}
    }

	/// <summary>
	/// Places sr2_trans on the hit, with its up along the surface normal and the movement yaw, then
	/// acts on the collider name. Tilted switch and vert faces start or continue a switch ride, a
	/// launch off the top, a plant or a bounce. "walls_" and PROXY_COLLISION colliders bail. Other
	/// surfaces reset the ray length, update isOkToLand and, on tilted ramps, enable the switch and
	/// vert colliders.
	/// </summary>
	private void check_surface( string _colName, RaycastHit hitSurface ) {
		Quaternion newRot = Quaternion.FromToRotation( Vector3.up, hitSurface.normal );
		Quaternion slerpRot = newRot * Quaternion.AngleAxis( m_trans.eulerAngles.y, new Vector3( 0, 1, 0 ) );
		sr2_trans.position = hitSurface.point;
		sr2_trans.rotation = slerpRot;
		this.castLength = 50;
		
		float angle = Vector3.Angle( m_trans.up, Vector3.up.normalized );
		if( switch_or_vert( _colName ) && isGrind == false && angle > 5 ) {
			// The collider's centre at the hit height. A hit whose normal does not point away from
			// that centre, or a face the mapper runs into head-on, counts as a ride; otherwise the
			// switch state is cleared and the vert lock set for CONST.VERT_LOCK_TIME.
			Vector3 verticalFacingObjectCenter = new Vector3( hitSurface.collider.transform.position.x, hitSurface.point.y, hitSurface.collider.transform.position.z );

			if ( Vector3.Dot( hitSurface.normal, t_trans.forward ) < -0.5f ||Vector3.Dot( ( verticalFacingObjectCenter - hitSurface.point).normalized, hitSurface.normal ) > -0.1f ) {
				switchAngle = Vector3.Angle( m_trans.forward, switch_ptr.forward );
                float flatAngle = Vector3.Angle( m_trans.forward, Vector3.up );
				
				castLength = 15;
                switch_ptr.position = m_trans.position;
				switch_ptr.rotation = m_trans.rotation;
				// Aims the switch pointer straight down from the skater.
				switch_ptr.LookAt( new Vector3( m_trans.position.x, -100, m_trans.position.z ), switch_ptr.up );
					
				if( isSwitchJump == false ) {
					// Starts outside ±SWITCH_JUMP_ANGLE, so only an up input sets it to 0 and
					// launches off a switch: controller Action1, an axis pushed up within
					// CONST.SWITCH_CONTROLLER_ANGLE, or the UI stick likewise.
					float verticalAngle = CONST.SWITCH_JUMP_ANGLE + 1;
					if( RRInput.Instance.IsInputAvailable() ) { // controller input
						if( RRInput.Instance.GetKey( RRInput.eKey.Action1 ) || ( RRInput.Instance.GetAxis( RRInput.eAxis.Axis1 ) > CONST.SWITCH_CONTROLLER_PRESSURE && Vector2.Angle( Vector2.up, new Vector2( RRInput.Instance.GetAxis( RRInput.eAxis.Axis0 ), RRInput.Instance.GetAxis( RRInput.eAxis.Axis1 ) ) ) < CONST.SWITCH_CONTROLLER_ANGLE ) ) {  
							verticalAngle = 0;
						}
					} else { // ui stick input
						if( ui_script.GetUIStickAxis().y > CONST.SWITCH_CONTROLLER_PRESSURE && Vector2.Angle( Vector2.up, ui_script.GetUIStickAxis() ) < CONST.SWITCH_CONTROLLER_ANGLE ) {  
							verticalAngle = 0;
						}
					}

					if( _colName.IndexOf( "switch" ) > -1
						&& verticalAngle >= -CONST.SWITCH_JUMP_ANGLE
						&& verticalAngle <= CONST.SWITCH_JUMP_ANGLE
						) {
						switch_transition( eSwitchTransitionMode.GoingOutOfSwitch );
						isAlignedToSwitch = false;
					}
					else{
						// Without an up input an armed plant plants, and otherwise the skater
						// starts riding up; a bailing skater is bounced back instead.
						if(myStat != "bail"){
							if (isGrind == false){
								if(plantTrick != "none"){
									switch_transition ( eSwitchTransitionMode.DoPlant );
									toggle_shadow(false);
								}
								else{
									switch_transition ( eSwitchTransitionMode._1 );
									toggle_shadow(false);
									isAlignedToSwitch = true;
								}
							}
						}else{
                            fy = 0.8f;
							rotate_180( false, hitSurface.normal );
						}
					}
				} else {
					// reinforce the vertical ride
					vertRoot.SetActive(true);
				}
				lastSurface = eSurfaceType.switch_t;
			}else{
                this.colName = string.Empty;
                lastSurface = eSurfaceType.normal;
  				isSwitchJump = false;
                clear_switch();
                vertRoot.SetActive(false);
                isVertLocked = true;
				CancelInvoke( "UnlockVertLock" );
				Invoke( "UnlockVertLock", CONST.VERT_LOCK_TIME );
            }
		} else if( _colName.Contains( "walls_" ) ) {
			// Wall faces bail only when the ground below is within 5 units.
			if ( myStat != "bail" && worldHitSurface.distance < 5) {
				push_land( "bail" );
			}
		} else if( _colName.IndexOf( "PROXY_COLLISION" ) > -1 ) {
			if( myStat != "bail" ) {
				if( inAir == true ) {
					push_land( "bail" );
				} else {
					sCommand = "bail";
					push_command();
				}
			}
		} else {
			//no longer in switch or vertical, reset the surface cast distance.
			this.castLength = 150;

			determine_surface_rot();

			// On tilted ramps the switch and vert colliders are enabled unless grinding or within
			// the vert lock; on every other surface they are disabled.
			if( _colName.IndexOf( "ramps_" ) > -1 && angle > 5 && !myStat.Contains("bail") ) {
				wasRamps = true;
				if ( isGrind == false && isVertLocked == false ) {
			        vertRoot.SetActive( true );
                } else {
					vertRoot.SetActive( false );
				}
            } else {
                wasRamps = false;
                vertRoot.SetActive( false );
            }
			
			this.lastSurface = eSurfaceType.normal;
		}
	}
	
	bool wasRamps;
	bool isRestarting = false;

    /// <summary>
    /// Bails on contact with a PROXY_COLLISION trigger: a landing bail in the air, a grind bail
    /// through release_balance_grind on a rail, or a direct bail otherwise. It does nothing during
    /// a bail.
    /// </summary>
    public void player_collision_bail() {
        if(myStat != "bail"){
            Debug.Log("PROXY_COLLISION -> Bail");
            if(inAir == true){
                push_land("bail");
            }else{
                if (IsGrind == true){
                    release_balance_grind("grind",1);
                    score_script.DoTricklistFail();
                }else{
                    sCommand = "bail";
                    push_command();
                }
            }
        }
    }
    
    /// <summary>
    /// Blocks landing on a face steeper than 80° when the skater's up differs from the face by more
    /// than 50°, and allows landing on gentler faces. A steep face the skater is already aligned
    /// with leaves the previous value.
    /// </summary>
    private void determine_surface_rot()
    {
        var flatAngle = Vector3.Angle(Vector3.up, sr2_trans.up);
        if(flatAngle >= 80f)
        {
            float vectAngle = Vector3.Angle(m_trans.up, sr2_trans.up);
            if(vectAngle > 50)
            {
                isOkToLand = false;
            }
        }
        else {
            isOkToLand = true;
        }
    }
    
    /// <summary>
    /// Invoked after the plant end animations to show the shadow again.
    /// </summary>
    private void active_shadow() {
        toggle_shadow(true);
    }

	/// <summary>
	/// Shows or hides the blob or mesh shadow; projector shadows are never toggled and send no
	/// message. During a bail with a plant armed the shadow stays hidden even when asked to show.
	/// During a bail that did not start on a switch, outside a grind, the mesh shadow shows only
	/// the skater. Otherwise mode decides. Mesh shadows are hidden by setting their colour alpha to
	/// 0.
	/// </summary>
	public void toggle_shadow( bool mode ) {
		if ( SkateboardQualitySettings.Instance.GetCurrentQuality().ShadowType.GetValue( CONST.GAME_MODE ) == eShadowType.Projector128
		     || SkateboardQualitySettings.Instance.GetCurrentQuality().ShadowType.GetValue( CONST.GAME_MODE ) == eShadowType.Projector256
		     || SkateboardQualitySettings.Instance.GetCurrentQuality().ShadowType.GetValue( CONST.GAME_MODE ) == eShadowType.Projector512
		     || SkateboardQualitySettings.Instance.GetCurrentQuality().ShadowType.GetValue( CONST.GAME_MODE ) == eShadowType.Projector1024 ) {
			return;
		}
		
		if ( myStat == "bail" && mode == true && plantTrick != "none" ) {
            shadowActive = false;
			if ( SkateboardQualitySettings.Instance.GetCurrentQuality().ShadowType.GetValue( CONST.GAME_MODE ) == eShadowType.Mesh ) {
				sm1.GetComponent<Renderer>().material.SetColor( "_Color", new Color( 1, 1, 1, 0 ) );
				sm2.GetComponent<Renderer>().material.SetColor( "_Color", new Color( 1, 1, 1, 0 ) );
			} else if( SkateboardQualitySettings.Instance.GetCurrentQuality().ShadowType.GetValue( CONST.GAME_MODE ) == eShadowType.Blob ) {
				shadow_mesh.GetComponent<Renderer>().enabled = false;
			}
		} else if ( myStat == "bail" && oldSurfaceType != eSurfaceType.switch_t && isGrind == false ) {
			shadowActive = true;
			if ( SkateboardQualitySettings.Instance.GetCurrentQuality().ShadowType.GetValue( CONST.GAME_MODE ) == eShadowType.Mesh ) {
				sm1.GetComponent<Renderer>().material.SetColor( "_Color", new Color( 1, 1, 1, 1 ) );
				sm2.GetComponent<Renderer>().material.SetColor( "_Color", new Color( 1, 1, 1, 0 ) );
			} else if ( SkateboardQualitySettings.Instance.GetCurrentQuality().ShadowType.GetValue( CONST.GAME_MODE ) == eShadowType.Blob ) {
				shadow_mesh.GetComponent<Renderer>().enabled = false;
			}
		} else if ( mode == true ) {
            shadowActive = true;
			if ( SkateboardQualitySettings.Instance.GetCurrentQuality().ShadowType.GetValue( CONST.GAME_MODE ) == eShadowType.Mesh ) {
				sm1.GetComponent<Renderer>().material.SetColor( "_Color", new Color( 1, 1, 1, 1 ) );
				sm2.GetComponent<Renderer>().material.SetColor( "_Color", new Color( 1, 1, 1, 1 ) );
			} else if ( SkateboardQualitySettings.Instance.GetCurrentQuality().ShadowType.GetValue( CONST.GAME_MODE ) == eShadowType.Blob ) {
				shadow_mesh.GetComponent<Renderer>().enabled = true;
			}
		} else {
			shadowActive = false;
			if ( SkateboardQualitySettings.Instance.GetCurrentQuality().ShadowType.GetValue( CONST.GAME_MODE ) == eShadowType.Mesh ) {
				sm1.GetComponent<Renderer>().material.SetColor( "_Color", new Color( 1, 1, 1, 0 ) );
				sm2.GetComponent<Renderer>().material.SetColor( "_Color", new Color( 1, 1, 1, 0 ) );
			} else if ( SkateboardQualitySettings.Instance.GetCurrentQuality().ShadowType.GetValue( CONST.GAME_MODE ) == eShadowType.Blob ) {
				shadow_mesh.GetComponent<Renderer>().enabled = false;
			}
		}
		
		// Multiplayer message type 5: "5|<level time>:" followed by 1 to show and 0 to hide.
		if(CONST.GAME_MODE == GameMode.MultiPlayer){
			string gameObject = string.Empty;
			gameObject = 5 + "|" + Time.timeSinceLevelLoad + ":";
			gameObject += (mode ? 1 : 0);
			MultiplayerController.INSTANCE.SendPlayerUpdate( gameObject );
		}
    }
    
    /// <summary>
    /// Ends the restart window that restart opens.
    /// </summary>
    private void start_game() {
        isRestarting = false;
    }

	/// <summary>
	/// Returns the skater to the spawn. It opens a restart window that start_game closes after the
	/// air_idle2 clip length, and clears all trick, grind, switch and button state. It places and
	/// orients the four proxies at the spawn (in the tutorial, 5 units below the current task's
	/// spawn when there is one), restores the profile's stance, resets the camera, and sets the
	/// game state back to PLAYING.
	/// </summary>
	public void restart() {
		isRestarting = true;

		score_script.DoTricklistReset();

        // From the second restart on, the rail handler picks a restart point; career mode passes
        // whether the level's secret area was found, and other modes pass true.
        if (isStartingFirstTime == false) {
			if (CONST.GAME_MODE == GameMode.Career) {
				rail_script.find_point(currentProfile.GetLevelProgress(currentProfile.CurrentLevelIndex).isSecretAreaFound);
			} else {
				rail_script.find_point(true);
			}
		}

		CancelInvoke( "releaseLock" );
		bumpCount = 0;
        
        surfaceType = eSurfaceType.normal;

		Invoke( "start_game", skater_animation["air_idle2"].length );

		UIManager.instance.UnlockInput( false );
        
        kickHold = false;
        jumpHold = false;
        grabHold = false;
        animOverride = 0;
        isPlant = false;
        isGrind = false;
        isOkToCast = true;
        isSwitchJump = false;
        isAlignedToSwitch = false;
        lastSurface = eSurfaceType.normal;
        surfaceType = eSurfaceType.normal;
        myStat = "idle";
        toggle_shadow( true );
        
        inAir = false;
        isTrick = false;
        isSpin = false;
        isOkToInterrupt = true;
        
        spinLock = "none";
        spinPeg = bf_trans;
        spinCount = 0;
        manualTrick = "none";
        pop = 0;
        mySpeed = 0;

		if( CONST.GAME_MODE == GameMode.Tutorial ) {
			if( SkateboardTutorialController.Instance.currentTask != null ) {
				if( SkateboardTutorialController.Instance.currentTask.taskSpawn != null ) {
					m_trans.position = new Vector3( SkateboardTutorialController.Instance.currentTask.taskSpawn.transform.position.x,
													 SkateboardTutorialController.Instance.currentTask.taskSpawn.transform.position.y - 5,
													 SkateboardTutorialController.Instance.currentTask.taskSpawn.transform.position.z );
				}
				else {
					m_trans.position = restartPos;
				}
			}
			else {
				m_trans.position = restartPos;
			}
		}
		else {
			m_trans.position = restartPos;
		}

		m_trans.eulerAngles = new Vector3(0, 0, 0);
        r_trans.position = m_trans.position;
        r_trans.rotation = m_trans.rotation;
        g_trans.position = m_trans.position;
        g_trans.rotation = m_trans.rotation;
        sr2_trans.position = m_trans.position;
        sr2_trans.rotation = m_trans.rotation;
        
        sCommand = "idle";
        push_command();
        
        vRot = 0;
        // Goofy profiles ride mirrored: when the stance flag does not match the profile,
        // adjustRotation flips it. The yaw it applies is overwritten below, but the stance switch,
        // vRot and isRevert remain.
        if (currentProfile.CurrentStanceState == StanceType.Goofy && isSwitched == false) {
            m_trans.eulerAngles = new Vector3( m_trans.eulerAngles.x, 180, m_trans.eulerAngles.z );
            adjustRotation();
        } else if (currentProfile.CurrentStanceState == StanceType.Regular && isSwitched == true) {
            m_trans.eulerAngles = new Vector3( m_trans.eulerAngles.x, 180, m_trans.eulerAngles.z );
            adjustRotation();
        }

		if( CONST.GAME_MODE == GameMode.Tutorial ) {
			if( SkateboardTutorialController.Instance.currentTask != null ) {
				if( SkateboardTutorialController.Instance.currentTask.taskSpawn != null ) {
					m_trans.rotation = Quaternion.FromToRotation( m_trans.forward, SkateboardTutorialController.Instance.currentTask.taskSpawn.transform.forward );
				}
				else {
					m_trans.rotation = Quaternion.Euler( 0, restartRot.y, 0 );
				}
			}
			else {
				m_trans.rotation = Quaternion.Euler( 0, restartRot.y, 0 );
			}
		}
		else {
			m_trans.rotation = Quaternion.Euler( 0, restartRot.y, 0 );
        }

		r_trans.rotation = m_trans.rotation;
        g_trans.rotation = m_trans.rotation;
        sr2_trans.rotation = m_trans.rotation;
        
		isStartingFirstTime = false;

		// Clears held actions so that no press carries over the restart.
		button_1 = false;
		button_2 = false;
		button_3 = false;
		button_4 = false;
		
		last_1 = 0;
		last_2 = 0;
		last_3 = 0;
		last_4 = 0;
		
		ui_script.p1 = false;
		ui_script.p2 = false;
		ui_script.p3 = false;
		ui_script.p4 = false;

        ui_script.activeButton = ButtonInput.NotActive;
		
		m_camSkate.Restart();
        
        CONST.GAME_STATE = GameState.PLAYING;
    }
    
    /// <summary>
    /// Turns around, stores the new yaw as vRot, switches stance and marks a revert with the usual
    /// extra −8° turn.
    /// </summary>
    private void adjustRotation() {
        m_trans.Rotate(0,180,0);
        vRot = m_trans.eulerAngles.y;
        switch_stance();
        isRevert = true;
        m_trans.Rotate(0, -8, 0);
    }
    
    /// <summary>
    /// Overwrites the round clock with the values received from the network.
    /// </summary>
    public void sync_server_time(int serverClock, int tsec) {
        tsecs = tsec;
        gTime = serverClock;
    }

	/// <summary>
	/// False when no GameController exists.
	/// </summary>
	private bool IsWaitingForOpponent() {
		return GameController.INSTANCE != null && GameController.INSTANCE.IsWaitingForOpponent();
	}

    /// <summary>
    /// Free mode counts up once per second, to at most 3600 (one hour).
    /// </summary>
    private void update_time_free_mode() {
        if( gPause || IsWaitingForOpponent() ) {
            return;
        }
        gTime = Mathf.Min(gTime + 1, 3600);
        score_script.TimeText = Utils.getFormattedTime(gTime, false);
    }
    /// <summary>
    /// Counts the tutorial task timer down once per second while the current task is being
    /// performed; the last 10 seconds beep and turn the timer red. At zero the task is failed on
    /// every tick until its status changes.
    /// </summary>
    private void update_time_tutorial() {
        if (gPause == true) {
            return;
        } else {
            if(SkateboardTutorialController.Instance.currentTask != null && SkateboardTutorialController.Instance.currentTask.currentStatus == eTaskStatus.PERFORMING)
            {
                if (gTime > 0) {
                    bool dropTime = false;
                    dropTime = true;
                    gTime = Mathf.Max(gTime - 1, 0);
                    if (dropTime == true) {
                        // tsecs wraps: at 0 it is set to 60 and then decremented, so it cycles
                        // from 59 down to 0.
                        if (tsecs <= 0) {
                            tsecs = 60;
                        }
                        tsecs = Mathf.Max(tsecs - 1, 0);
                    }
                    if (gTime <= 10) {
                        sound_script.play_audio(SkatingSoundHandler.eSfxSound.BEEP_FX);
                        score_script.color_timer = new Color(1, 0, 0, 1);
                    } else {
                        score_script.color_timer = new Color(1, 1, 1, 1);
                    }
                    score_script.TimeText = Utils.getFormattedTime(gTime, false);
                } else {
                    SkateboardTutorialController.Instance.currentTask.FailTask();
                }
            }
        }
    }

    /// <summary>
    /// Career and multiplayer countdown, once per second. At zero it moves the game into roundend,
    /// stops itself, clears the non-achievement messages and schedules ForceExit in 10 seconds;
    /// exit_game cancels that call when end_game gets there first.
    /// </summary>
    private void update_time() {
        if( gPause || IsWaitingForOpponent() ) {
            return;
        }
        if(gTime>0) {
            bool dropTime = false;
            dropTime = true;
            gTime = Mathf.Max(gTime - 1, 0);
            if(dropTime) {
                if(tsecs<=0) {
                    tsecs = 60;
                }
                tsecs = Mathf.Max(tsecs - 1, 0);
            }
            if (gTime<=10) {
                sound_script.play_audio(SkatingSoundHandler.eSfxSound.BEEP_FX);
                score_script.color_timer = new Color(1,0,0,1);
            } else {
                score_script.color_timer=new Color(1,1,1,1);
            }
            score_script.TimeText = Utils.getFormattedTime(gTime, false);
        } else {
            CONST.GAME_STATE = GameState.ENDING;
            CancelInvoke("update_time");
            gMode= eGameMode.roundend;
			OnEndGame();
            CancelInvoke( "ForceExit" );
            Invoke( "ForceExit", 10 );
        }
    }

	/// <summary>
	/// Clears all score messages except achievements and lets the GUI react to the round end.
	/// </summary>
	private void OnEndGame() {
		score_script.MessageManager.ClearMessagesExceptType( (int)SkateboardScoringMessage.eMessageTypeBit.achievement );
		ui_script.OnEndGame();
	}

    /// <summary>
    /// Finishes the round. It logs EXP analytics, applies the force-win cheat, computes the career
    /// total, best score and EXP gain, and raises OnCareerPoints. Then it shows a banner ad for the
    /// lite app, ends the game controller, and loads the next scene: congratulations, lite upgrade
    /// or session result.
    /// </summary>
    public void exit_game() {
		CancelInvoke( "ForceExit" );
		ui_script.exit_game();

		// EXP values are reported in units of 10000, rounded: 123456 EXP becomes "12".
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("EXP:IDLE:" + System.Math.Round(currentProfile.ProfileEXP / 10000d, 0) + "_EXP", currentProfile.CurrentCompletedSessions);
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("EXP:LIFETIME" + System.Math.Round(currentProfile.ProfileTotalEXP / 10000d, 0) + "_EXP", currentProfile.CurrentCompletedSessions);
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("EXP:SPENT" + System.Math.Round(currentProfile.ProfileSpentEXP / 10000d, 0) + "_EXP", currentProfile.CurrentCompletedSessions);
		
		float expMultiplier = SkateboardGameplayDatabase.Instance.ExpGainPercentOther;
		if ( CONST.GAME_MODE == GameMode.FreeSkate ) {
			expMultiplier = SkateboardGameplayDatabase.Instance.ExpGainPercentFreeskate;
		}

		if ( CHEATS.INSTANCE != null && CHEATS.INSTANCE.FORCE_WIN ) {
			SkatingScore.TOTAL_SCORE.Data = 10000;

			currentProfile.UnlockedItemCount = 4;
			if ( CONST.APP_TYPE == AppType.lite ) {
				if ( currentProfile.CurrentLevelIndex <= 1 ) {
					currentProfile.HasUnlockedNewTrack = true;
				}
			}
			else {
				currentProfile.HasUnlockedNewTrack = true;
			}

			currentProfile.HasNewScore = true;
			CHEATS.INSTANCE.FORCE_WIN = false;
		}
		SkatingScore.CAREER_TOTAL.Data = currentProfile.CareerPTS + SkatingScore.TOTAL_SCORE.Data;
		SkatingScore.BestScore = SkatingScore.TOTAL_SCORE.Data;

		// EXP gain is the score times expMultiplier, rounded, plus a per-mode minimum; for
		// example, a score of 5000 at 0.1 gives 500 plus the minimum. In multiplayer a local
		// disconnect earns nothing, and private matches double the gain.
		SkatingScore.EXP_GAIN.Data = Mathf.RoundToInt( SkatingScore.TOTAL_SCORE.Data * expMultiplier );
		if ( OnCareerPoints != null ) {
			if( CONST.GAME_MODE == GameMode.MultiPlayer ) {
				if( SkatingScore.MULTIPLAYER_DISCONNECT_TYPE != SkatingScore.eMultiplayerQuitType.LocalDisconnected &&
					SkatingScore.MULTIPLAYER_DISCONNECT_TYPE != SkatingScore.eMultiplayerQuitType.RemoteDisconnected ) {
					OnCareerPoints( SkatingScore.TOTAL_SCORE.Data );
				}
			}
			else {
				OnCareerPoints( SkatingScore.TOTAL_SCORE.Data );
			}
		}
		switch( CONST.GAME_MODE ) {
			case GameMode.Career:
				SkatingScore.EXP_GAIN.Data += SkateboardGameplayDatabase.Instance.MinExpGainCareer;
				break;
			case GameMode.FreeSkate:
				SkatingScore.EXP_GAIN.Data += SkateboardGameplayDatabase.Instance.MinExpGainFreeSkate;
				break;
			case GameMode.MultiPlayer:
				switch( SkatingScore.MULTIPLAYER_DISCONNECT_TYPE ) {
					case SkatingScore.eMultiplayerQuitType.Timeout:
					case SkatingScore.eMultiplayerQuitType.RemoteDisconnected:
						SkatingScore.EXP_GAIN.Data += SkateboardGameplayDatabase.Instance.MinExpGainMultiplayer;
						break;
					case SkatingScore.eMultiplayerQuitType.LocalDisconnected:
						SkatingScore.EXP_GAIN.Data = 0;
						break;
				}
				// Doubled when the local side's connection mode is private, whether this side is
				// host or guest.
				if( ( CONST.SESSION_MODE == eNetworkMode.Server && MultiPlayerUIHandler.HOST_CONNECTION_MODE == eConnectionMode.Private ) ||
					( CONST.SESSION_MODE == eNetworkMode.Client && MultiPlayerUIHandler.GUEST_CONNECTION_MODE == eConnectionMode.Private ) ) {
					SkatingScore.EXP_GAIN.Data *= 2;
				}
				break;
		}

		if ( AreAdsAvailable() ) {
			RRPlugins.GetInstance().MediationController.ShowBannerAd();
		}
        
        GameController.INSTANCE.end_game();

		UIManager.isMultitouchEnabled = false;
		PlayerPrefsExt.SetString( CONST.KEY_GAME_STATE, "ended" );

		// In career, with the congratulations flag set on a full app, the congratulations scene
		// loads instead of the results.
		if ( CONST.GAME_MODE == GameMode.Career && currentProfile.CanShownCongratsScreen ) {
			if ( CONST.APP_VERSION_TYPE == AppType.full || CONST.APP_TYPE == AppType.full ) {
				currentProfile.CanShownCongratsScreen = true;
				RRApplication.LoadScene( CONST.CONGRATS );
				return;
			}
		}

		if ( CONST.APP_TYPE == AppType.lite ) {
			CONST.NEXT_LEVEL = CONST.SESSION_RESULT;
			RRApplication.LoadScene( CONST.UPGRADE_LITE );
		}
		else {
			RRApplication.LoadScene( CONST.SESSION_RESULT );
		}
	}
	
	/// <summary>
	/// True only for the lite app with an implemented mediation controller, and never on the two TV
	/// platforms that RREtcetera reports.
	/// </summary>
	private bool AreAdsAvailable() {
		return CONST.APP_VERSION_TYPE == AppType.lite &&
				RRPlugins.GetInstance() != null &&
				RRPlugins.GetInstance().MediationController != null &&
				RRPlugins.GetInstance().MediationController.IsImplemented() &&
				false == ( RREtcetera.IsAmazonTV() || RREtcetera.IsGoogleTV() );
	}

    /// <summary>
    /// Called every frame during roundend. When the skater is idle, grounded, not grinding and
    /// ready to end, it plays the round-end animation; outside the tutorial it also ends scoring,
    /// plays the end sound, sends the final score in multiplayer and schedules exit_game after 4
    /// seconds. Otherwise it steers toward that state: manuals and plants end, airborne skaters go
    /// to idle_air, and grounded ones to idle.
    /// </summary>
    public void end_game() {
		if ( CONST.GAME_MODE == GameMode.Tutorial ) {
			CONST.GAME_STATE = GameState.ENDING;
			// Round end is not interruptible and myStat stops being "idle", so this branch runs
			// only once.
			if ( myStat == "idle" && inAir == false && isGrind == false ) {
				if ( isReadyToEnd ) {
					if ( SkateboardQualitySettings.Instance.GetCurrentQuality().ShadowType.GetValue( CONST.GAME_MODE ) == eShadowType.Blob ) {
						toggle_shadow( false );
					}
					isExiting = true;
					sCommand = "roundend";
					push_command();
				}
			}
			else if ( isBalance == true ) {
				if ( myStat == "trickBU" ) {
					isOkToInterrupt = true;
					sCommand = "trickBU_end";
					push_command();
				}
				else if ( myStat == "trickBD" ) {
					isOkToInterrupt = true;
					sCommand = "trickBD_end";
					push_command();
				}
				else if ( myStat == "trickBL" ) {
					isOkToInterrupt = true;
					sCommand = "trickBL_end";
					push_command();
				}
				else if ( myStat == "trickBR" ) {
					isOkToInterrupt = true;
					sCommand = "trickBR_end";
					push_command();
				}
				plantTrick = "none";
				manualTrick = "none";
				isBalance = false;
				isPlant = false;
			}
			else if ( inAir == true ) {
				animOverride = 0;
				sCommand = "idle_air";
				push_command();
			}
			else {
				animOverride = 0;
				sCommand = "idle";
				push_command();
			}
		}
		else {
			CONST.GAME_STATE = GameState.ENDING;
			if ( myStat == "idle" && inAir == false && isGrind == false ) {
				if ( isReadyToEnd ) {
					if ( SkateboardQualitySettings.Instance.GetCurrentQuality().ShadowType.GetValue( CONST.GAME_MODE ) == eShadowType.Blob ) {
						toggle_shadow( false );
					}
					isExiting = true;
					score_script.end_game();
					sound_script.play_audio( SkatingSoundHandler.eSfxSound.END_FX );
					if ( CONST.GAME_MODE == GameMode.MultiPlayer ) {
						MultiplayerController.LocalState = MultiplayerController.eMultiplayerState.endgame;
						string s_object = string.Empty;
						// Multiplayer message type 6: "6|<level time>:<total score>:<landed
						// tricks>".
						s_object = 6 + "|" + Time.timeSinceLevelLoad + ":" + SkatingScore.TOTAL_SCORE.Data.ToString() + ":" + SkatingScore.TRICK_LANDED.ToString();
						MultiplayerController.INSTANCE.SendPlayerUpdate( s_object );
					}
					sCommand = "roundend";
					push_command();
					Invoke( "exit_game", 4 );
				}
			}
			else if ( isBalance == true ) {
				if ( myStat == "trickBU" ) {
					isOkToInterrupt = true;
					sCommand = "trickBU_end";
					push_command();
				}
				else if ( myStat == "trickBD" ) {
					isOkToInterrupt = true;
					sCommand = "trickBD_end";
					push_command();
				}
				else if ( myStat == "trickBL" ) {
					isOkToInterrupt = true;
					sCommand = "trickBL_end";
					push_command();
				}
				else if ( myStat == "trickBR" ) {
					isOkToInterrupt = true;
					sCommand = "trickBR_end";
					push_command();
				}
				plantTrick = "none";
				manualTrick = "none";
				isBalance = false;
				isPlant = false;
			}
			else if ( inAir == true ) {
				animOverride = 0;
				sCommand = "idle_air";
				push_command();
			}
			else {
				animOverride = 0;
				sCommand = "idle";
				push_command();
			}
		}
	}

	/// <summary>
	/// Restores the time scale that the disconnect popups set to 0, then leaves the round.
	/// </summary>
	private void ForceExit() {
		Time.timeScale = 1;
		isExiting = true;
		score_script.end_game();
		exit_game();
    }

	private bool connectionLostPopup = false;
	
	private bool localDisconnectPopup = false;
	private bool opponentDisconnect = false;

	/// <summary>
	/// Shows the connection-lost popup once, replacing any open popup, and freezes time; its button
	/// calls ForceExit.
	/// </summary>
	public void OnConnectionLost() {
		if( connectionLostPopup == false ) {
			connectionLostPopup = true;

			if( PopUpController.GetInstance().IsPopupActive() ) {
				PopUpController.GetInstance().HidePopup();
			}

			Time.timeScale = 0;
			PopUpController.GetInstance().ShowSmallInfoPopup( Language.Get( "mm_peer_disconnected_eng" ),
				Language.Get( "mm_connection_lost_text" ),
				this,
				"ForceExit",
				false );
		}
	}

	/// <summary>
	/// Marks the match as locally disconnected, which zeroes its EXP, shows a notice with no exit
	/// action and freezes time; after LOCAL_DISCONNECT_AUTO_CLOSE_TIME seconds of unscaled time,
	/// Update replaces it with the exit popup.
	/// </summary>
	public void OnLocalDisconnect() {
		if( localDisconnectPopup == false ) {
			localDisconnectPopup = true;
			if( PopUpController.GetInstance().IsPopupActive() ) {
				PopUpController.GetInstance().HidePopup();
			}
			SkatingScore.MULTIPLAYER_DISCONNECT_TYPE = SkatingScore.eMultiplayerQuitType.LocalDisconnected;
			
			m_localDisconnectTime = Time.unscaledTime;
			Time.timeScale = 0;
			PopUpController.GetInstance().ShowInfoPopup(
				Language.Get( "mm_disconnect_text" ),
				Language.Get( "mm_disconnect_title" ),
                null,
                null,
				true );
		}
	}

	/// <summary>
	/// Shows the same popup as a lost connection and marks a remote disconnect; does nothing if the
	/// local side is already ending or quitting.
	/// </summary>
	public void OnOpponentDisconnect() {
		if( opponentDisconnect == false ) {
			if( MultiplayerController.LocalState == MultiplayerController.eMultiplayerState.endgame || MultiplayerController.LocalState == MultiplayerController.eMultiplayerState.quitgame ) {
				// Already pending to leave the game, disconnect imminent
				return;
			}
			opponentDisconnect = true;

			if( PopUpController.GetInstance().IsPopupActive() ) {
				PopUpController.GetInstance().HidePopup();
			}

			SkatingScore.MULTIPLAYER_DISCONNECT_TYPE = SkatingScore.eMultiplayerQuitType.RemoteDisconnected;
			
			Time.timeScale = 0;
			PopUpController.GetInstance().ShowSmallInfoPopup(
				Language.Get( "mm_peer_disconnected_eng" ),
				Language.Get( "mm_connection_lost_text" ),
				this,
				"ForceExit",
				false );
		}
	}

	/// <summary>
	/// Stamps the press time and sets the matching GUI flag.
	/// </summary>
	public void apply_button1() {
		last_1 = Time.time;
		ui_script.p1 = true;
	}

	public void apply_button2() {
		last_2 = Time.time;
		ui_script.p2 = true;
	}

	public void apply_button3() {
		last_3 = Time.time;
		ui_script.p3 = true;
	}

	public void apply_button4() {
		last_4 = Time.time;
		ui_script.p4 = true;
	}

	/// <summary>
	/// Ends a grind or balance and stamps the time that CheckGrindButton's cooldown is measured
	/// from. A grind ends with its sound and either code 0, an exit to idle with pop cleared, or
	/// code 1, a bail. A balance ends with code 0, the matching end animation with credit (plants
	/// leave at speed 0.1); code 1, a bail; or code 2, an immediate end with credit and no end
	/// animation.
	/// </summary>
	public void release_balance_grind(string whatState,int releaseCode) {
        lastBalanceReleaseTime = Time.time;
        switch (whatState) {
            case "grind":
                if( rail_script.isSliding ) {
                    sound_script.play_audio( SkatingSoundHandler.eSkatingSound.RAIL_SLIDING_END_FX );
                }
                else {
                    sound_script.play_audio(SkatingSoundHandler.eSkatingSound.RAIL_GRIND_END_FX);
                }
                switch(releaseCode) {
                    case 0: // means we intentionally exited from grind with an ollie
                        isTrick = false;
                        isGrind = false;
                        isOkToInterrupt = true;
                        rail_script.isNode = false;
                        rail_script.isOnSlider = false;
                        rail_script.resetTrick = true;
                        animOverride = 0;
                        sCommand = "idle";
                        push_command(); 
                        pop = 0;
                        remove_spark();
                        break;
                    case 1: // means we bailled from grind
                        Debug.Log ("Bail point: release_balance_grind -> grind ");
                        isOkToInterrupt = true;
                        rail_script.isOnSlider = false;
                        rail_script.resetTrick = true;
                        animOverride = 0;
                        sCommand = "bail";
                        push_command();
                        isGrind = false;
                        pop = 0;
                        remove_spark();
                        break;
                }
                break;
            case "balance":
                switch(releaseCode) {
                    case 0:
                        if (myStat == "trickBU") {
                            isOkToInterrupt = true;
                            sCommand = "trickBU_end";
                            push_command();
                            score_script.DoTricklistPerfect();
                        } else if (myStat == "trickBD") {
                            isOkToInterrupt = true;
                            sCommand = "trickBD_end";
                            push_command();
                            score_script.DoTricklistPerfect();
                        }else if (myStat == "trickBL") {
                            isOkToInterrupt = true;
                            sCommand = "trickBL_end";
                            push_command();
                            mySpeed = 0.1f;
                            score_script.DoTricklistPerfect();
                        } else if (myStat == "trickBR") {
                            isOkToInterrupt = true;
                            sCommand = "trickBR_end";
                            push_command();
                            mySpeed = 0.1f;
                            score_script.DoTricklistPerfect();
                        }
                        break;
                    case 1:
                        Debug.Log ("Bail point: release_balance_grind -> balance ");
                        isBalance = false;
                        isOkToInterrupt = true;
                        sCommand = "bail";
                        push_command();
                        break;
                    case 2:
                        Debug.Log ("balance_hide -> release_balance_grind");
                        isBalance = false;
                        animOverride = 0;
                        isOkToInterrupt = true;
                        score_script.DoTricklistPerfect();
                        break;
                }
                break;
        }
    }

    #region Internal Helper Classes
    
	/// <summary>
	/// Debug helper that logs any move of the tracked transform larger than 0.001 units between two
	/// Track calls.
	/// </summary>
	public class TransformTracker {
		Transform m_trackedTransform;

		Vector3 m_lastPosition = Vector3.zero;

		public TransformTracker( Transform aTrackedTransform ) {
			m_trackedTransform = aTrackedTransform;
			m_lastPosition = aTrackedTransform.position;
		}

		public void Track() {
			float delta = Vector3.Distance( m_trackedTransform.position, m_lastPosition );
			if( delta > 0.001f ) {
				Debug.Log( string.Format( "Position changed by dist:{0} from[{1}] to[{2}] DELTA[{3}]", delta, m_lastPosition, m_trackedTransform.position, ( m_trackedTransform.position - m_lastPosition ).ToString() ) );
			}
			m_lastPosition = m_trackedTransform.position;
		}
	}
	
	#endregion
    
    /// <summary>
    /// Both enter and stay go to TryCollision, so an overlapping PROXY_COLLISION trigger requests a
    /// bail every physics step; player_collision_bail ignores the repeats during a bail.
    /// </summary>
    private void OnTriggerEnter(Collider collider) {
		TryCollision( collider );
    }
    
    private void OnTriggerStay(Collider collider) {
		TryCollision( collider );
    }
    
    /// <summary>
    /// Name of the last collider classified by map_terrain, or empty after leaving a switch; the
    /// pop setter, LateUpdate, IsGoingUpRamp, check_landing and move_skater_normal read it.
    /// </summary>
    private string colName = string.Empty;
    /// <summary>
    /// Acts only on colliders whose parent exists and is not this object, and only on layer-28
    /// objects named exactly "PROXY_COLLISION".
    /// </summary>
    private void TryCollision(Collider collider) {
		if ( collider != null
			 && collider.gameObject != null
			 && collider.transform != null
			 && collider.transform.parent != null
			 && collider.transform.parent != base.transform ) {
			
			// We'll see if the player has collided on the OnPlayerHit layer
			int layer = collider.gameObject.layer;
			
			if( layer == 28 ) {
				if( collider.gameObject.name == "PROXY_COLLISION" ) {
					player_collision_bail();
				}
			}
		}
    }
}
